/*
 * A Unity rack component that shows up to one hanger per cloth in a single stored clothes order
 * and sells or removes those clothes. SetOrderToRack copies the order the first time, adds to
 * countOfClothes, and calls UpdateClothes to show and dress the right number of hangers.
 * RemoveCloth takes away one cloth. SellSallClothesFromThisRack sells every cloth at once. Both
 * clear the order when the rack empties and switch the PanelHolder and SellClothes animators to
 * match. SellAllClothes only asks for confirmation through a popup, after recording this rack on
 * the house manager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RackManager : MonoBehaviour {

	/// <summary>
	/// Number of clothes held. It can exceed the number of hangers, because UpdateClothes only
	/// clamps the count it shows.
	/// </summary>
	public int countOfClothes;
	public ClothesOrder currentOrder;
	private List<GameObject> listOfClothes;
	private Dictionary<string, Dictionary<string, GameObject>> dicOfDressParts;
	/// <summary>
	/// Set false by SetOrderToRack and true again when the count drops to zero or the rack is sold
	/// out.
	/// </summary>
	public bool emptyRack = true;
	private Animator sellAllClothesAnimator;
	/// <summary>
	/// UpdateClothes sets this to the first hidden hanger, or to the last hanger when every hanger
	/// is in use.
	/// </summary>
	public GameObject refToLastCloth = null;

	// Use this for initialization
	public void OnEnable () {
		// GetClothesObjects builds the hanger list only while it is null, so enabling the rack
		// again neither hides the hangers nor adds them twice.
		GetClothesObjects ();
		// This map starts empty on every enable.
		this.dicOfDressParts = new Dictionary<string, Dictionary<string, GameObject>>();
		RotateHangers ();
		sellAllClothesAnimator = this.transform.Find ("SellClothes").GetComponent<Animator> ();
	}

	public void ShowPanel (bool showSellClothes) {
		if (countOfClothes == 0) {
			this.transform.Find ("PanelHolder").gameObject.GetComponent<Animator> ().SetTrigger ("Empty");
		} else {
			this.transform.Find ("PanelHolder").gameObject.GetComponent<Animator> ().SetTrigger ("Show");
			if (showSellClothes) {
				sellAllClothesAnimator.SetBool ("Show", false);
			}
		}
	}

	private Dictionary<string, Material> dicOfMats;

	/// <summary>
	/// Creates one material per part type on the first hanger and shares it with every later
	/// hanger, so all hangers use the same five materials, made once per rack.
	/// </summary>
	private void SetMaterials () {
		if (dicOfMats == null) {
			dicOfMats = new Dictionary<string, Material>();
		}

		foreach (Transform child in this.transform.Find("Clothes")) {
			if (dicOfMats.ContainsKey ("DressTop")) {
				child.transform.Find ("TopHolder").gameObject.GetComponent<MeshRenderer> ().sharedMaterial = dicOfMats ["DressTop"];
			} else {
				Material newMaterial = new Material(GlobalVariables.dicOfShaders["ElementShader"]);
				child.transform.Find ("TopHolder").gameObject.GetComponent<MeshRenderer> ().sharedMaterial = newMaterial;
				dicOfMats.Add ("DressTop", newMaterial);
			}
			if (dicOfMats.ContainsKey ("DressBottom")) {
				child.transform.Find ("BottomHolder").gameObject.GetComponent<MeshRenderer> ().sharedMaterial = dicOfMats ["DressBottom"];
			} else {
				Material newMaterial = new Material(GlobalVariables.dicOfShaders["ElementShader"]);
				child.transform.Find ("BottomHolder").gameObject.GetComponent<MeshRenderer> ().sharedMaterial = newMaterial;
				dicOfMats.Add ("DressBottom", newMaterial);
			}
			if (dicOfMats.ContainsKey ("DressBelt")) {
				child.transform.Find ("BeltHolder").gameObject.GetComponent<MeshRenderer> ().sharedMaterial = dicOfMats ["DressBelt"];
			} else {
				Material newMaterial = new Material(GlobalVariables.dicOfShaders["ElementShader"]);
				child.transform.Find ("BeltHolder").gameObject.GetComponent<MeshRenderer> ().sharedMaterial = newMaterial;
				dicOfMats.Add ("DressBelt", newMaterial);
			}
			if (dicOfMats.ContainsKey ("SleeveLeft")) {
				child.transform.Find ("LSleeveHolder").gameObject.GetComponent<MeshRenderer> ().sharedMaterial = dicOfMats ["SleeveLeft"];
			} else {
				Material newMaterial = new Material(GlobalVariables.dicOfShaders["ElementShader"]);
				child.transform.Find ("LSleeveHolder").gameObject.GetComponent<MeshRenderer> ().sharedMaterial = newMaterial;
				dicOfMats.Add ("SleeveLeft", newMaterial);
			}
			if (dicOfMats.ContainsKey ("SleeveRight")) {
				child.transform.Find ("RSleeveHolder").gameObject.GetComponent<MeshRenderer> ().sharedMaterial = dicOfMats ["SleeveRight"];
			} else {
				Material newMaterial = new Material(GlobalVariables.dicOfShaders["ElementShader"]);
				child.transform.Find ("RSleeveHolder").gameObject.GetComponent<MeshRenderer> ().sharedMaterial = newMaterial;
				dicOfMats.Add ("SleeveRight", newMaterial);
			}
		}
	}

	public void SellAllClothes () {
		// Half the item price times the count, e.g. price 10 and 4 clothes gives 20. The same
		// formula is used for the payout in SellSallClothesFromThisRack.
		int priceForClothes = Mathf.RoundToInt (currentOrder.itemSellPrice * countOfClothes / 2);
		SC.houseManager.currentRackForSellingClothes = this;
		SC.popUpManager.ShowPopWithQuestion (13, " " + priceForClothes.ToString (), true, true);

	}

	public void SellSallClothesFromThisRack () {
		Debug.Log ("SELL ALL CLOTHES");
		// A rack with no order or no clothes is left as it is and pays nothing.
		if (currentOrder != null && countOfClothes > 0) {
			int priceForClothes = Mathf.RoundToInt (currentOrder.itemSellPrice * countOfClothes / 2);
			MoneyManager.Instance.AddMoney (priceForClothes, "SellAllClothesFromRack", currentOrder.XML_ID.ToString ());
			SC.particleManager.LerpParticle (this.transform.Find("SellClothes").transform, SC.cameraManager.endHolderForCoins, "Coins", priceForClothes);

			// SellCloth runs once per cloth and gets true only on the last call, e.g. 3 clothes
			// give false, false, true.
			for (int i = 0; i < countOfClothes; i++) {
				if (i < countOfClothes - 1) {
					SC.questManager.SellCloth (currentOrder, false);
				} else {
					SC.questManager.SellCloth (currentOrder, true);
				}
			}

			countOfClothes = 0;
			emptyRack = true;
			// This runs before currentOrder is set to null, because it needs the order being
			// removed.
			RemoveOrderFromShowWindows (currentOrder);
			currentOrder = null;
			// This hides every hanger, including any beyond the clamped count.
			foreach (GameObject clothChild in listOfClothes) {
				clothChild.SetActive (false);
			}
			this.transform.Find ("PanelHolder").gameObject.GetComponent<Animator> ().SetTrigger ("Empty");
			sellAllClothesAnimator.SetBool ("Show", false);
		}
	}

	void RotateHangers () {
		foreach (Transform item in this.transform.Find ("Clothes")) {
			// The integer overload of Random.Range excludes its maximum, so each hanger turns by a
			// whole number of degrees from -5 to 4.
			item.Rotate (Vector3.up, UnityEngine.Random.Range(-5,5));
		}
	}

	/// <summary>
	/// This walks the hierarchy depth first and turns off every MeshRenderer except on objects
	/// named TopHanger, whose children are still visited.
	/// </summary>
	void DisableMeshRenderer(Transform root) {
		MeshRenderer meshRender = root.GetComponent<MeshRenderer>();
		if(meshRender != null && root.name != "TopHanger")
		{
			meshRender.enabled = false;
		}

		foreach(Transform child in root) {
			DisableMeshRenderer(child);
		}
	}

	void GetClothesObjects () {
		if(listOfClothes == null) {
			listOfClothes = new List<GameObject>();
			if (this.transform.Find ("Clothes") != null) {
				foreach (Transform child in this.transform.Find ("Clothes").transform) {
					// Hangers start hidden. UpdateClothes later shows those that are needed.
					child.gameObject.SetActive (false);
					listOfClothes.Add (child.gameObject);
				}
			}
		}
	}

	public void SetOrderToRack (ClothesOrder order, int numOfClothesToSet) {
		
		// Materials are set before the hanger list is read. SetMaterials walks the Clothes
		// children directly, so it does not depend on that list.
		SetMaterials ();
		GetClothesObjects ();

		// A rack keeps its first order. Later calls only add to the count, whatever order they
		// pass.
		if (currentOrder == null) {
			currentOrder = new ClothesOrder ();
			currentOrder.SetValues (order);
		}
		emptyRack = false;
		countOfClothes += numOfClothesToSet;

		UpdateClothes ();
		// The panel only shows once the tutorial is finished, but the SellClothes animator is
		// switched on in every case.
		if (SC.tutorialManager.IsFinished ()) {
			ShowPanel (true);
		}
		sellAllClothesAnimator.SetBool ("Show", true);
	}


	public void UpdateClothes () {

		int count = countOfClothes;
		// This caps the count at the number of hangers, e.g. 7 clothes on 5 hangers shows all 5.
		if (countOfClothes > listOfClothes.Count) {
			count = listOfClothes.Count;
		}
		refToLastCloth = null;
		int i = 0;
		foreach (GameObject clothChild in listOfClothes) {
			// Every hanger is hidden first and only the first count are shown again, so lowering
			// the count hides the surplus.
			clothChild.SetActive (false);
			if (i < count) {
				clothChild.SetActive (true);

				SetDress (clothChild);
			} else {
				if (refToLastCloth == null) {
					refToLastCloth = clothChild;
				}
			}
			i++;
		}
		if (refToLastCloth == null) {
			refToLastCloth = listOfClothes [listOfClothes.Count-1];
		}
	}

	private void SetDress (GameObject clothRoot) {
		// The keys match the part names used in SetMaterials. The holders and the current order go
		// to the house manager, which applies the order to them.
		Dictionary<string, GameObject> clothObjects = new Dictionary<string, GameObject> ();
		clothObjects.Add ("DressTop", clothRoot.transform.Find ("TopHolder").gameObject);
		clothObjects.Add ("DressBottom", clothRoot.transform.Find ("BottomHolder").gameObject);
		clothObjects.Add ("DressBelt", clothRoot.transform.Find ("BeltHolder").gameObject);
		clothObjects.Add ("SleeveLeft", clothRoot.transform.Find ("LSleeveHolder").gameObject);
		clothObjects.Add ("SleeveRight", clothRoot.transform.Find ("RSleeveHolder").gameObject);

		SC.houseManager.SetClothOrderToPartsBacked (clothObjects, currentOrder);
	}

	private void SetDressMaterials () {
		foreach (DressPartDesign partDesign in currentOrder.desingOfParts) {
			foreach (string innerDressRootKey in this.dicOfDressParts.Keys) {
				foreach (GameObject partObj in this.dicOfDressParts [innerDressRootKey].Values) {
					if (partObj.name == partDesign.nameOfModel) {
						string texPath = partDesign.nameOfDiffuseTex;
						MeshRenderer partMesh = partObj.GetComponent<MeshRenderer> ();
						Texture2D tex = Resources.Load ("Orders/Dresses/" + texPath, typeof(Texture2D)) as Texture2D;
						// In Unity, reading .material gives this renderer its own material
						// instance, so the texture change does not reach other renderers that
						// share the material.
						Material tempMat = partMesh.material;
						tempMat.SetTexture ("_Diffuse", tex);
						partMesh.enabled = true;
						partMesh.sharedMaterial = tempMat;
						partObj.SetActive (true);
					}
				}
			}
		}
	}


	public bool RemoveCloth () {
		if (currentOrder != null) {
			int countBefore = countOfClothes;
			// The count drops before the check, so the last removal clears the order and switches
			// the panel to Empty before the hangers are updated.
			countOfClothes -= 1;
			if (countOfClothes <= 0) {
				emptyRack = true;
				currentOrder = null;
				this.transform.Find ("PanelHolder").gameObject.GetComponent<Animator> ().SetTrigger ("Empty");
				sellAllClothesAnimator.SetBool ("Show", false);
			}
			UpdateClothes ();
			// This returns true when there was at least one cloth to remove. Otherwise the count
			// is reset to 0 so it cannot stay negative.
			if (countBefore >= 1) {
				return true;
			} else {
				countOfClothes = 0;
			}
		}
		return false;
	}

	public void RemoveOrderFromShowWindows (ClothesOrder or) {
		Debug.Log ("RemoveOrderFromShowWindows RemoveOrderFromShowWindows RemoveOrderFromShowWindows RemoveOrderFromShowWindows RemoveOrderFromShowWindows RemoveOrderFromShowWindows RemoveOrderFromShowWindows RemoveOrderFromShowWindows");
		foreach (ElementObject showWindow in SC.storageManager.listOfShowWindows) {
			// Each show window's Model child is searched for a FashionWindowManager, and windows
			// without one are skipped.
			FashionWindowManager mngr = showWindow.refToModel.transform.Find ("Model").GetComponent<FashionWindowManager> ();
			if (mngr != null) {
				mngr.RemoveOrder(or);
			}
		}
	}
}
