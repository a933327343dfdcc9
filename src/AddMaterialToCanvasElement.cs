/*
 * Assigns one material to every UI Image under a root: Optimize collects the root and all of its
 * descendants depth-first into a list, then sets the material on each collected element that has
 * an Image component.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class AddMaterialToCanvasElement : MonoBehaviour {

    public Transform rootOfObjForOptimization;
    public Dictionary<int, Transform> dicOfFinishedObjects;
    public Material material;

    public void Optimize()
    {
        dicOfFinishedObjects = new Dictionary<int, Transform>();
        List<Transform> tmpList = new List<Transform>();
        GetChildElements(rootOfObjForOptimization, tmpList);
        AddMaterial(tmpList);
    }

    void GetChildElements(Transform root, List<Transform> tmpList)
    {
        // The root is added before its children, so it gets the material too.
        tmpList.Add(root);
        foreach (Transform r in root.transform)
        {
            GetChildElements(r, tmpList);
        }
    }

    void AddMaterial(List<Transform> list)
    {
        foreach (Transform element in list)
        {
            Image image = element.GetComponent<Image>();
            if (image != null)
            {
                image.material = material;
            }
        }
    }
}
