/*
 * Spawns shoppers into the shop and tracks both them and the placed furniture they can use. Update
 * starts the CreateCustomer coroutine whenever the shop is below capacity, at least one customer
 * element exists and the tutorial is finished; the waiting flag keeps only one spawn pending at a
 * time. SetElementToListsForCustomers and RemoveHouseElement keep the per-kind element lists in
 * step with the house, and a removal also redirects any customer heading to that element. The
 * queries and ShowMessage are called by individual customers, which all live in createdCustomers
 * until RemoveCreatedCustomers drops them by name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CustomersManager : MonoBehaviour {
										
	/// <summary>
	/// Suffix for spawned names; incremented per spawn so each name stays unique, which
	/// RemoveCreatedCustomers relies on.
	/// </summary>
	private int idOfCostumer;

	public GameObject[] customersPrefabs;

	public GameObject refToSpawn;
	public Transform holderForCostumers;

	public List<GameObject> createdCustomers;

	public float durationBetwenCreation;

	public int maxCustomersInButique;
	public int maxVisitingPlaces;

	private bool waiting;
	
	public List<ElementObject> listOfCashRegisters;
	public List<ElementObject> listOfElementsForCustomers;
	public List<ElementObject> listOfDressingRooms;
	public List<ElementObject> listOfMirrors;

	private int countOfJammedMesages;
	private int countOfNoMirrorMesage;
	private int countOfNoCashRegister;
	private int countOfNoDressingRoom;
	private int countOfEmptyMesages;

	/// <summary>
	/// A complaint alert appears only once per this many complaints of one kind.
	/// </summary>
	private int messageAfterNumOfComplaint = 10;

	void Awake()
	{
		listOfCashRegisters = new List<ElementObject>();
		listOfMirrors = new List<ElementObject>();
		listOfDressingRooms = new List<ElementObject>();
		listOfElementsForCustomers = new List<ElementObject>();

		createdCustomers = new List<GameObject>();
	}


	public bool IsCustomerHasRefToHumanPos(GameObject tmpRefToHumanPos){
		bool result = false;
		foreach(GameObject customer in createdCustomers){
			CustomerManager tmpManager = customer.GetComponent<CustomerManager>();

			// Compares instance IDs and keeps scanning after a hit, so the result is true if any
			// customer holds that object.
			if(tmpManager != null && tmpManager.refToHumanPos != null && tmpManager.refToHumanPos.GetInstanceID() == tmpRefToHumanPos.GetInstanceID()){
				result = true;

			}
		}

		return result;
	}

	void Update () {

		// Capacity counts createdCustomers, so a slot frees only after RemoveCreatedCustomers; the
		// float Random.Range gives a delay between 2 and durationBetwenCreation seconds.
		if(createdCustomers.Count < maxCustomersInButique && listOfElementsForCustomers != null && listOfElementsForCustomers.Count > 0 && !waiting && SC.tutorialManager.IsFinished())
			StartCoroutine(CreateCustomer(Random.Range(2, durationBetwenCreation)));

	}

	// sort the element into the lists used by customers
	public void SetElementToListsForCustomers(ElementObject el)
	{		
		
		// The flags are independent, so one element can land in several lists; only the
		// customer-element list rejects duplicate ids.
		if(el.elementForCustomer)
			SetHouseElementForCustomer(el);
		
		if(el.dressingRoom)
			listOfDressingRooms.Add(el);
		
		if(el.mirror)
			listOfMirrors.Add(el);
		
		if(el.cashRegister)
			listOfCashRegisters.Add(el);
		
	}

	// remove if element was deleted
	public void RemoveHouseElement(ElementObject houseElement)
	{
		if(houseElement.storageShelf)
			RemoveElementFromList(houseElement, SC.storageManager.listOfStorageShelves);
		if(houseElement.cashRegister)
		{
			RemoveElementFromList(houseElement, listOfCashRegisters);
			RemoveElementFromList(houseElement, SC.storageManager.listOfCashRegisters);
		}
		if(houseElement.dressingRoom)
			RemoveElementFromList(houseElement, listOfDressingRooms);
		if(houseElement.elementForCustomer)
			RemoveElementFromList(houseElement, listOfElementsForCustomers);
		if(houseElement.mirror)
			RemoveElementFromList(houseElement, listOfMirrors);
			
		// Runs after the lists are updated, so redirected customers cannot pick the deleted
		// element again.
		PreventCustomerToGoToDeletedElement(houseElement.id);
	}	

	void RemoveElementFromList(ElementObject elForCustomer, List<ElementObject> refToList)
	{
		// Keeps the last index whose id matches and removes just that one entry.
		int indexOfRemove = -1;
		
		for(int i = 0; i< refToList.Count; i++)
		{
			if(elForCustomer.id == refToList[i].id)
			{
				indexOfRemove = i;
			}
		}
		
		if(indexOfRemove != -1)
			refToList.RemoveAt(indexOfRemove);
	}

	void RemoveElementFromList(ElementObject elForCustomer, List<StorageShelf> refToList)
	{
		int indexOfRemove = -1;

		for(int i = 0; i< refToList.Count; i++)
		{
			// Shelves are matched through their underlying element's id.
			if(elForCustomer.id == refToList[i].refToElement.id)
			{
				indexOfRemove = i;
			}
		}

		if(indexOfRemove != -1)
			refToList.RemoveAt(indexOfRemove);
	}


	void PreventCustomerToGoToDeletedElement(int idToRemove)
	{
		foreach(GameObject customer in createdCustomers){
			CustomerManager tmpCustomer = customer.GetComponent<CustomerManager>();
			if(tmpCustomer.goToElement != null && tmpCustomer.goToElement.id == idToRemove)
			{
				// A customer already holding clothes is sent towards a dressing room; otherwise it
				// is reset before choosing its next element.
				if(tmpCustomer.clothesOnCustomer)
					tmpCustomer.SetDressingRoom();
				else
					tmpCustomer.ResetCustomer();
				
				tmpCustomer.LookNextElement();
			}

			// Walks backwards so RemoveAt does not shift unvisited entries.
			for(int i = tmpCustomer.listOfHouseElements.Count-1; i>= 0; i--)
				if(tmpCustomer.listOfHouseElements[i].id == idToRemove)
				   tmpCustomer.listOfHouseElements.RemoveAt(i);
		}

	}

	public ElementObject GetEmptyCashRegister()
	{
		ElementObject result = null;

		// Returns the last register in the list, or null when there are none; occupancy is not
		// checked here.
		foreach(ElementObject houseEl in listOfCashRegisters)
		{
			result = houseEl;
		}

		return result;
	}

	public void SetHouseElementForCustomer(ElementObject el)
	{
		bool elementNotAdded = false;	

		foreach(ElementObject houseEl in listOfElementsForCustomers)
		{
			if(el.id == houseEl.id)
				elementNotAdded = true;
		}

		if(!elementNotAdded)
			listOfElementsForCustomers.Add(el);
	}	

	public int CountOfCustomerWaitingOnEl(ElementObject el)
	{
		int count = 0;
		foreach(GameObject customer in createdCustomers){
			// Counts customers whose waitOnElement is this same element reference.
			if(customer.GetComponent<CustomerManager>() != null && customer.GetComponent<CustomerManager>().waitOnElement != null && customer.GetComponent<CustomerManager>().waitOnElement == el)
				count++;
		}


		return count;

	}

	public bool IsCustomerHaveClothes(ClothesOrder order, CustomerManager exceptCustomer){
		bool result = false;

		foreach(GameObject customer in createdCustomers){
			CustomerManager cm = customer.GetComponent<CustomerManager>();
			// exceptCustomer lets the caller skip itself when asking whether another customer
			// already claimed this order.
			if(cm != null && cm != exceptCustomer && cm.buyFromOrder != null && cm.buyFromOrder.id == order.id){
				result = true;
				break;
			}
		}

		return result;
	}		

	/// <summary>
	/// Returns the customer's position among those waiting on el, in creation order, or -1 if it is
	/// not waiting there; e.g. the second creator-ordered waiter gets 1.
	/// </summary>
	public int IndexOfCustomerThatWait(CustomerManager cutomer, ElementObject el)
	{
		List<CustomerManager> customersThatWait = new List<CustomerManager>();

		foreach(GameObject customer in createdCustomers){
			if(customer.GetComponent<CustomerManager>() != null && customer.GetComponent<CustomerManager>().waitOnElement != null && customer.GetComponent<CustomerManager>().waitOnElement == el){
				customersThatWait.Add(customer.GetComponent<CustomerManager>());
			}
		}

		return customersThatWait.IndexOf(cutomer);
	}

	public void ShowMessage(string typeOfMessage)
	{
		// Each kind has its own counter; the tenth complaint shows that kind's alert and restarts
		// the count, and unknown kinds are ignored.
		switch (typeOfMessage)
		{
			case "Mirror":
				countOfNoMirrorMesage++;
				if(countOfNoMirrorMesage >= messageAfterNumOfComplaint){
					SC.menuManager.ShowAlertWithMessage(4);
					countOfNoMirrorMesage = 0;
				}
				break;
			
			case "DressingRoom":
				countOfNoDressingRoom++;
				if(countOfNoDressingRoom >= messageAfterNumOfComplaint){
					SC.menuManager.ShowAlertWithMessage(6);
					countOfNoDressingRoom = 0;
				}
				break;
				
			case "CashRegister":
				countOfNoCashRegister++;
				if(countOfNoCashRegister >= messageAfterNumOfComplaint){
					SC.menuManager.ShowAlertWithMessage(5);
					countOfNoCashRegister = 0;
				}
				break;
				
			case "Jammed":
				countOfJammedMesages++;
				if(countOfJammedMesages >= messageAfterNumOfComplaint){
					SC.menuManager.ShowAlertWithMessage(7);
					countOfJammedMesages = 0;
				}
				break;
				
			case "Empty":
				countOfEmptyMesages++;
				if(countOfEmptyMesages >= messageAfterNumOfComplaint){
					SC.menuManager.ShowAlertWithMessage(8);
					countOfEmptyMesages = 0;
				}
				break;				
		}
	}

	IEnumerator CreateCustomer(float time)
	{
		waiting = true;
		yield return new WaitForSeconds(time);

		GameObject newCustomer = Instantiate(customersPrefabs[Random.Range(0, customersPrefabs.Length)]);
		
		List<ElementObject> listOfDoors = new List<ElementObject>();
		// Only wall elements of the first floor with category "Doors" serve as entrances; with
		// none, the fixed refToSpawn point is used.
		foreach(ElementObject el in GlobalVariables.house.listOfFloors[0].listOfWallElements)
		{
			if(el.category == "Doors"){
				listOfDoors.Add(el);
			}
		}
		
		int index = Random.Range(0, listOfDoors.Count);
		if(listOfDoors.Count > 0)
			newCustomer.transform.position = listOfDoors[index].refToModel.transform.Find("StartPos").transform.position; 
		else		
			newCustomer.transform.position = refToSpawn.transform.position;
		
		// Instantiate appends "(Clone)"; stripping it and adding the counter turns e.g.
		// "Shopper(Clone)" into "Shopper_3".
		newCustomer.name = newCustomer.name.Remove(newCustomer.name.Length-"(Clone)".Length,"(Clone)".Length);
		newCustomer.name = newCustomer.name + "_" + idOfCostumer;
		
		idOfCostumer++;
		
	 	newCustomer.transform.SetParent (holderForCostumers, true);
		newCustomer.transform.localScale =  new Vector3(0.8f, 0.8f, 0.8f);

		createdCustomers.Add(newCustomer);
		newCustomer.SetActive(true);
		// Registered and activated before CreateCustomer so the customer is already counted while
		// it initialises.
		newCustomer.GetComponent<CustomerManager>().CreateCustomer();
		
		// Cleared only after the spawn finishes, letting Update schedule the next one.
		waiting = false;
	}	

	public void RemoveCreatedCustomers(string nameOfCustomer)
	{
		for(int i = createdCustomers.Count-1; i >= 0; i--){
			if(createdCustomers[i].name == nameOfCustomer){
				createdCustomers.RemoveAt(i);
			}
		}
	}
	
}
