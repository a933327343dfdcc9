/*
 * Shows a box for one clothes order, or hides it when the order is null. A click goes straight to
 * the material manager, and half a second later the order is passed to the scroll manager.
 */
using UnityEngine;
using System.Collections;

public class BoxManager : MonoBehaviour {

	private ClothesOrder currentOrder;
	private bool wait;

	public void SetOrder(ClothesOrder order)
	{
		if (order != null) {

			gameObject.SetActive(true);
			GameObject mesh = transform.Find ("Mesh").gameObject;
			mesh.GetComponent<MeshRenderer>().sharedMaterial = SC.storageManager.listOfBoxMaterials[order.idOfStore];
			mesh.GetComponent<BoxCollider>().enabled = true ;
			
		} else {

			GameObject mesh = transform.Find ("Mesh").gameObject;
			mesh.GetComponent<BoxCollider>().enabled = false ;
			gameObject.SetActive(false);

		}
		
		currentOrder = order;
		
	}

	public ClothesOrder GetCurrentOrder()
	{
		return currentOrder;
	}

	public void ClickedOnBox()
	{
		if (!wait) {
			Debug.Log ("ClickedOnBox");

			SC.materialManager.ClickedOnElement (gameObject);
			StartCoroutine (StartLearping ());
		}

	}

	private IEnumerator StartLearping()
	{
		// While set, this flag ignores further clicks, so one order is not sent twice during the
		// delay.
		wait = true;
		yield return new WaitForSeconds (0.5f);
		SC.scrollManger.ClickedOnOrderedClothes (currentOrder);
		wait = false;
	}


}
