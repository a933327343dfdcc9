/*
 * Spawns textured cars on routes taken from a shared pool. Start groups textures by name prefix
 * and queues numberOfCars spawns. Each spawn waits, clones a random prefab, gives it a random
 * texture from that prefab's group, and takes a random route out of listOfPaths until ReturnPath
 * puts it back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarsManager : MonoBehaviour
{
    public List<GameObject> refToCars;
    public List<GameObject> listOfPaths;
    public List<Texture2D> listOfTextures;

    Dictionary<string, List<Texture2D>> dicOfTextures;

    public int numberOfCars;
    public GameObject holderForCars;

    void Start()
    {
        dicOfTextures = new Dictionary<string, List<Texture2D>>();

        foreach (Texture2D texture in listOfTextures)
        {
            // The text before the first '_' must equal a car prefab's name, or the lookup in
            // GenerateCarAfterSec fails.
            string[] arName = texture.name.Split('_');

            if (dicOfTextures.ContainsKey(arName[0]))
                dicOfTextures[arName[0]].Add(texture);
            else
                dicOfTextures.Add(arName[0], new List<Texture2D>() { texture });
        }

        for (int i = 0; i < numberOfCars; i++)
        {
            GenerateCar();
        }
    }
    
    public void GenerateCar()
    {
        // The int overload of Random.Range excludes its maximum, so the delay is 5 to 14 whole
        // seconds.
        StartCoroutine(GenerateCarAfterSec(UnityEngine.Random.Range(5, 15)));
    }

    IEnumerator GenerateCarAfterSec(float sec)
    {
        yield return new WaitForSeconds(sec);

        GameObject originalCar = refToCars[UnityEngine.Random.Range(0, refToCars.Count)];

        // The name is read from the prefab because the clone's name gets a "(Clone)" suffix and
        // would miss the texture key.
        string carName = originalCar.name;

        GameObject car = Instantiate(originalCar);

        Material m = car.transform.GetChild(0).GetComponent<MeshRenderer>().material;

        m.SetTexture("_MainTex", dicOfTextures[carName][UnityEngine.Random.Range(0, dicOfTextures[carName].Count)]);

        CarManager carManager = car.gameObject.AddComponent<CarManager>();

        int idOfPath = UnityEngine.Random.Range(0, listOfPaths.Count);

        carManager.SetPath(listOfPaths[idOfPath]);

        // Removing the route keeps another car from being placed on it while this one drives it.
        listOfPaths.RemoveAt(idOfPath);

        car.transform.SetParent(holderForCars.transform);
    }

    public void ReturnPath(GameObject path)
    {
        listOfPaths.Add(path);
    }
}
