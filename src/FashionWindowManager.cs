/*
 * Dresses the mannequins of a shop window. Start collects each child whose name contains
 * "Mannequin", along with its dressed model and its bare stand, and then calls UpdateManaquins. In
 * the "MaterialGenerator" scene every mannequin gets the first Dresses order. Elsewhere each
 * mannequin gets the current order of a random rack that holds clothes, or shows its bare stand
 * when no rack does. SetOrder records the order, collects the dress part objects and lets the
 * house manager apply the order to them. RemoveOrder clears mannequins that show an order with the
 * same XML_ID, then waits for the storage manager to finish selling before filling them again.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine.UI;

public class FashionWindowManager : MonoBehaviour
{

	/// <summary>
	/// Mannequin names in child order; every other dictionary is keyed by these names.
	/// </summary>
	private List<string> listOfNamesOfManequin;
	private Dictionary<string,GameObject> refToEmptyDressMannequin;
	private Dictionary<string,GameObject> refToDressMannequin;
	/// <summary>
	/// Maps a mannequin to its index in currentDressOrders. Removed orders are set to null rather
	/// than deleted, so the indices held for other mannequins stay valid.
	/// </summary>
	private Dictionary<string,int> ordersByManequin;
	private List<ClothesOrder> currentDressOrders;
    private Dictionary<string, Dictionary<string, GameObject>> dicOfDressParts;
	/// <summary>
	/// Skin material taken from the first mannequin's Head; SetOrder uses it as the second material
	/// for dress bottoms with two submeshes.
	/// </summary>
	private Material originalSkin;

	void Start ()
    {
		currentDressOrders = new List<ClothesOrder>();
        dicOfDressParts = new Dictionary<string, Dictionary<string, GameObject>>();
		
		listOfNamesOfManequin = new List<string>();
		refToDressMannequin = new Dictionary<string,GameObject>();
        refToEmptyDressMannequin = new Dictionary<string,GameObject>();
        ordersByManequin = new Dictionary<string, int>();
		
		foreach(Transform t in transform)
		{
            if (t.name.Contains("Mannequin"))
            {
                string mannequinName = t.name;
                listOfNamesOfManequin.Add(mannequinName);

                refToDressMannequin.Add(mannequinName, t.Find("DressesReduct").gameObject);
                refToEmptyDressMannequin.Add(mannequinName, t.Find("MannequinStand").gameObject);
				
				if( originalSkin == null)
				{
				originalSkin = t.Find("DressesReduct").Find("Head").GetComponent<SkinnedMeshRenderer>().sharedMaterial;
				}
            }
		}

        UpdateManaquins();
    }
	
    public void UpdateManaquins()
    {
		if(Application.loadedLevelName == "MaterialGenerator")
		{
			foreach(string nameOfManequine in listOfNamesOfManequin)
            {
				// Assumes a "Dresses" category that has at least one order.
				ClothesOrder order = GlobalVariables.dicOfClothOredersByCategories["Dresses"][0];
				SetOrder(order,nameOfManequine);
			}
		}
		else
		{
			List<ElementObject> hangers = new List<ElementObject>();

            foreach (ElementObject rack in SC.storageManager.listOfRacks)
            {
                // Only racks holding at least one item of clothing can supply an order.
                if (rack.refToRackManager.countOfClothes > 0)
                {
                    hangers.Add(rack);
                }
            }
			
            if (hangers.Count > 0)
            {
                foreach (string nameOfManequine in listOfNamesOfManequin)
                {
                    // The integer Random.Range excludes its maximum, so with 3 racks it picks
                    // index 0, 1 or 2; several mannequins may get the same rack.
                    ClothesOrder order = hangers[UnityEngine.Random.Range(0, hangers.Count)].refToRackManager.currentOrder;
                    SetOrder(order, nameOfManequine);
                }
            }
            else
            {
                foreach (string nameOfManequine in listOfNamesOfManequin)
                {
                    refToEmptyDressMannequin[nameOfManequine].SetActive(true);
                    refToDressMannequin[nameOfManequine].SetActive(false);
                }
            }
		}
    }
	
	public void SetOrder(ClothesOrder or, string nameOfManequin)
	{
        // A mannequin that already has an order is left as it is, so a new order only shows after
        // RemoveOrder has cleared it.
        if (!ordersByManequin.ContainsKey(nameOfManequin))
        {
            refToDressMannequin[nameOfManequin].SetActive(true);
            refToEmptyDressMannequin[nameOfManequin].SetActive(false);
            currentDressOrders.Add(or);
            // Count - 1 is the index of the order just added; for example, the third order stored
            // gets index 2.
            ordersByManequin.Add(nameOfManequin, currentDressOrders.Count - 1);

            // GetDressParts reads the order through ordersByManequin, so it must run after the two
            // lines above.
            GetDressParts(nameOfManequin);

            foreach (GameObject dressPart in dicOfDressParts[nameOfManequin].Values)
            {
                dressPart.SetActive(true);
            }

            SC.houseManager.SetClothOrderToParts(dicOfDressParts[nameOfManequin], or); 
			// Assumes every order has a DressBottom part. A single-submesh bottom keeps only its
			// first material; otherwise the first material is paired with the skin material for
			// the second submesh.
			if(dicOfDressParts[nameOfManequin]["DressBottom"].GetComponent<SkinnedMeshRenderer>().sharedMesh.subMeshCount == 1)
			{
				Material[] allMats = dicOfDressParts[nameOfManequin]["DressBottom"].GetComponent<SkinnedMeshRenderer>().sharedMaterials;
				Material[] newMats = new Material[1];
				newMats[0] = allMats[0];
				
				dicOfDressParts[nameOfManequin]["DressBottom"].GetComponent<SkinnedMeshRenderer>().sharedMaterials = newMats;
			}
			else
			{
				Material[] allMats = dicOfDressParts[nameOfManequin]["DressBottom"].GetComponent<SkinnedMeshRenderer>().sharedMaterials;
				
				Material[] newMats = new Material[2];
					newMats[0] = allMats[0];
					newMats[1] = originalSkin;
				
				dicOfDressParts[nameOfManequin]["DressBottom"].GetComponent<SkinnedMeshRenderer>().sharedMaterials = newMats;
			}
			// Restarts the current animation state at a random point so the mannequins do not move
			// in step; a value of 0.5 starts it halfway through.
			int stateHash = refToDressMannequin[nameOfManequin].GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).fullPathHash;
            
            
			float randomNormalizedTime = UnityEngine.Random.Range(0.0f,1.0f);
            
            Debug.Log("NORMALIZED TIME " + randomNormalizedTime);
			refToDressMannequin[nameOfManequin].GetComponent<Animator>().Play(stateHash, 0, randomNormalizedTime);
		
		}
	}
	
    private void RemoveOrder(string nameOfManequine, ClothesOrder or)
    {
        // A mannequin is cleared only if it has an order whose XML_ID matches the order being
        // removed.
        if (ordersByManequin.ContainsKey(nameOfManequine) &&
            currentDressOrders[ordersByManequin[nameOfManequine]].XML_ID == or.XML_ID)
        {
            refToDressMannequin[nameOfManequine].SetActive(false);
            refToEmptyDressMannequin[nameOfManequine].SetActive(true);
            currentDressOrders[(ordersByManequin[nameOfManequine])] = null;
            ordersByManequin.Remove(nameOfManequine);

            foreach (GameObject dressPart in dicOfDressParts[nameOfManequine].Values)
            {
                dressPart.SetActive(false);
            }

        }
        // Runs on every call, whether or not a mannequin matched, so RemoveOrder(ClothesOrder)
        // queues one refill per mannequin.
        StartCoroutine(WaitToFinishSelling());
    }
    IEnumerator WaitToFinishSelling()
    {
        // Polls once per frame until the storage manager reports that selling has finished.
        while (!SC.storageManager.finishSelling)
        {
            yield return null;
        }
        UpdateManaquins();
    }
    public void RemoveOrder(ClothesOrder or)
    {
        foreach (string nameOfManequine in listOfNamesOfManequin)
        {
            RemoveOrder(nameOfManequine, or);
        }
    }
    /// <summary>
    /// Maps each part type of the order to its child object, with "SleeveLeft" and "SleeveRight"
    /// mapped to the "LeftSleeve" and "RightSleeve" children. Types that are not listed are
    /// skipped, and Dictionary.Add throws if a part type appears twice.
    /// </summary>
    public void GetDressParts(string nameOfManequin)
    {
        ClothesOrder currentClothes = currentDressOrders[ordersByManequin[nameOfManequin]];

        GameObject currentDress = refToDressMannequin[nameOfManequin];
        Dictionary<string, GameObject> dicOfParts = new Dictionary<string, GameObject>();
        foreach (DressPartDesign part in currentClothes.desingOfParts)
        {
            switch (part.typeOfDress)
            {
                case "DressTop":
                    {
                        dicOfParts.Add(part.typeOfDress, currentDress.transform.Find("DressTop").gameObject);
                        break;
                    }
                case "DressBottom":
                    {
                        dicOfParts.Add(part.typeOfDress, currentDress.transform.Find("DressBottom").gameObject);
                        break;
                    }
                case "DressBelt":
                    {
                        dicOfParts.Add(part.typeOfDress, currentDress.transform.Find("DressBelt").gameObject);
                        break;
                    }
                case "SleeveLeft":
                    {
                        dicOfParts.Add(part.typeOfDress, currentDress.transform.Find("LeftSleeve").gameObject);
                        break;
                    }
                case "SleeveRight":
                    {
                        dicOfParts.Add(part.typeOfDress, currentDress.transform.Find("RightSleeve").gameObject);
                        break;
                    }

            }
        }
        // Both hands are always added, whatever parts the order has.
        dicOfParts.Add("RHand", currentDress.transform.Find("RHand").gameObject);
        dicOfParts.Add("LHand", currentDress.transform.Find("LHand").gameObject);

        // Any earlier parts map for this mannequin is replaced.
        if (dicOfDressParts.ContainsKey(nameOfManequin))
        {
            dicOfDressParts.Remove(nameOfManequin);
        }
        dicOfDressParts.Add(nameOfManequin, dicOfParts);
        
	}
	private void SetDressMaterials(string nameOfManequine)
	{
        ClothesOrder currentClothes = currentDressOrders[ordersByManequin[nameOfManequine]];
		foreach(DressPartDesign desc in currentClothes.desingOfParts)
		{
			foreach(string baseType in dicOfDressParts[nameOfManequine].Keys)
            {
				if(baseType == desc.typeOfDress)
                {
					// For example, XML_ID 7 in category Dresses with part DressTop gives the name
					// "7_Dresses_DressTop", loaded from Resources under "Orders/Dresses/".
					string fileName = currentClothes.XML_ID + "_" +currentClothes.category+"_" + baseType; 

					GameObject dress = dicOfDressParts[nameOfManequine][baseType];
					SkinnedMeshRenderer smr = dress.GetComponent<SkinnedMeshRenderer>();
					Texture2D texture =  Resources.Load("Orders/Dresses/" + fileName, typeof(Texture2D)) as Texture2D;
					// Reading material gives this renderer its own instance, so the new texture
					// does not change other renderers that shared the original material.
					Material newMat = smr.material;
					newMat.SetTexture("_Diffuse", texture);

					smr.sharedMaterial = newMat;
					dress.SetActive(true);
				}
			}
		}
	}
}
