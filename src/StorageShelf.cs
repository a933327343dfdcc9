/*
 * Wraps a storage shelf element and its box slots. The GameObject constructor reads the
 * ElementObject from the root's inspector and takes its id. Initalize then hides each child under
 * "Boxes", puts that child's first child on the "box" layer with a BoxCollider, and adds a
 * BoxManager. UpdateBoxes packs the assigned orders toward the front of listOfBoxes.
 */
using UnityEngine; 
using System.Collections.Generic;


public class StorageShelf {
	public int xmlId;
	public int id;
	public bool locked;
	public bool full;
	public GameObject refToBoxes;
	public List<GameObject> listOfBoxes;
	public ElementObject refToElement;

	public StorageShelf () {
		listOfBoxes = new List<GameObject> ();
	}
	
	public StorageShelf (GameObject root) {
		refToElement = root.GetComponent<ElementObjectInspector>().element;
		full = false;
		id = refToElement.id;
		listOfBoxes = new List<GameObject>();
		Initalize (root.transform.Find("Boxes").gameObject);
	}

	/// <summary>
	/// First collects the orders in box order while clearing every box, then hands them back one
	/// per box from the start. Example: boxes holding [A, empty, B] end as [A, B, empty]. Boxes
	/// without a BoxManager are skipped in both passes.
	/// </summary>
	public void UpdateBoxes() {
		List<ClothesOrder> orders = new List<ClothesOrder>();
		foreach(GameObject box in listOfBoxes) {

			BoxManager boxManager = box.GetComponent<BoxManager> ();
			if(boxManager != null) {
				ClothesOrder order = boxManager.GetCurrentOrder();
				if(order != null) {
					orders.Add(order);
				}
				boxManager.SetOrder(null);
			}
		}
		foreach(GameObject box in listOfBoxes) {
			BoxManager boxManager = box.GetComponent<BoxManager> ();
			if(boxManager != null && orders.Count > 0) {
				boxManager.SetOrder(orders[0]);
				orders.RemoveAt(0);
			}
		}
	}
	
	/// <summary>
	/// Appends to listOfBoxes without clearing it, so calling this twice lists each box twice.
	/// Every box needs at least one child.
	/// </summary>
	public void Initalize (GameObject rootOfBoxes) {
		refToBoxes = rootOfBoxes;
		foreach (Transform box in rootOfBoxes.transform) {
			box.gameObject.SetActive(false);
			box.GetChild(0).gameObject.layer = LayerMask.NameToLayer("box");
			box.GetChild(0).gameObject.AddComponent<BoxCollider>();
			box.gameObject.AddComponent<BoxManager>();
			listOfBoxes.Add(box.gameObject);
		}
	}
}
