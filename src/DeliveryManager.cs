/*
 * Queues clothes orders and sends one delivery truck with a driver for each. Update starts
 * CreateTruck while orders are queued, no truck is being created and GetFreeFinishSpace finds a
 * parking slot. CreateTruckAndDriver clones the template truck and driver, links them, claims a
 * slot in freeSpaces and records both; SetFreeSpace and RemoveCreated are the release side.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DeliveryManager : MonoBehaviour {

	public TruckManager truck;
	public DriverManager driver;
	
	public GameObject startPosition;	
	public bool[] freeSpaces;
	public GameObject[] finishPositions;
	public GameObject endPosition;	
	
	public List<TruckManager> createdTrucks;
	public List<DriverManager> createdDrivers;

	private List<ClothesOrder> ordersToDeliver;

	/// <summary>
	/// Guards against starting another CreateTruck before the current one finishes.
	/// </summary>
	private bool createTruckAndDriver = true;
	
	
	public int indexForIds;

	void Start()
	{
		ordersToDeliver = new List<ClothesOrder>();
		createdDrivers = new List<DriverManager>();
		createdTrucks = new List<TruckManager>();

		freeSpaces = new bool[finishPositions.Length];
		for(int i = 0;  i < freeSpaces.Length; i ++){
			freeSpaces[i] = true;
		}
	}	
	
	void Update()
	{
		if(ordersToDeliver !=  null && createTruckAndDriver && ordersToDeliver.Count != 0 && GetFreeFinishSpace() != -1)
			StartCoroutine(CreateTruck());
	}  
	
	IEnumerator CreateTruck()
	{
		createTruckAndDriver = false;
		yield return new WaitForSeconds(0.5f);
		CreateTruckAndDriver();
		
		// The head is removed only after CreateTruckAndDriver has read ordersToDeliver[0] for its
		// box material.
		ordersToDeliver.RemoveAt(0);
		createTruckAndDriver = true;
	}

	
	public void SetOrderToDeliver(ClothesOrder order){
		ordersToDeliver.Add(order);
	}	
	
	public void CreateTruckAndDriver()
	{
		GameObject newTruck = Instantiate(truck.gameObject);
		newTruck.transform.SetParent(truck.transform.parent);
		newTruck.transform.localRotation = truck.transform.localRotation;
		newTruck.transform.localScale = new Vector3(1, 1, 1);
		newTruck.SetActive(true);
		newTruck.transform.position = startPosition.transform.position;		
		
		TruckManager newTruckManager = newTruck.GetComponent<TruckManager>();			
		
		// SET BOX MATERIAL      

		int bigBoxMaterialNum = ordersToDeliver[0].idOfStore;

		// The order's store id picks the main box material; the other boxes get random ones.
		newTruck.transform.Find("Box").Find("Mesh").GetComponent<MeshRenderer>().sharedMaterial  = SC.storageManager.listOfBoxMaterials[bigBoxMaterialNum];

		foreach(Transform tmpBox in newTruck.transform.Find("Boxes").transform)
		{
			tmpBox.GetComponent<MeshRenderer>().sharedMaterial = SC.storageManager.listOfBoxMaterials[Random.Range(0, SC.storageManager.listOfBoxMaterials.Count)];
		}
				
		// CREATE DRIVER AND SET HIM TO THE CAR
		GameObject newDriver = Instantiate(driver.gameObject);					
		newDriver.transform.SetParent(driver.transform.parent);
		newDriver.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		newDriver.SetActive(true);			
		newDriver.transform.position = startPosition.transform.position;						
		
		DriverManager newDriverManager = newDriver.GetComponent<DriverManager>();
		newDriverManager.truck = newTruckManager;	
		newDriverManager.obstacle = newTruckManager.transform.Find ("Truck").GetComponent<UnityEngine.AI.NavMeshObstacle> ();
		// The truck's obstacle starts disabled and is handed to the driver.
		newDriverManager.obstacle.enabled = false;
		Debug.Log("NEW TRUCK " + newTruck.name);
		newDriverManager.getBoxObject = newTruck.transform.Find("Box").gameObject;
			
		int index = GetFreeFinishSpace();
		// Marked taken before the truck is sent, so the next Update sees fewer free slots.
		freeSpaces[index] = false;
			
		newTruckManager.SetDriver(newDriverManager);
		newTruckManager.SetFinishPosition(finishPositions[index], index);
			
		createdDrivers.Add(newDriverManager);
		createdTrucks.Add(newTruckManager);		

	}
	
	
	public void RemoveCreated(TruckManager truck, DriverManager driver)
	{		
		int indexOfRemove = -1;
		
		for(int i = 0; i< createdTrucks.Count; i++)
		{
			if(truck.id == createdTrucks[i].id)
			{
				indexOfRemove = i;
			}
		}
		
		createdTrucks.RemoveAt(indexOfRemove);	
		
		for(int i = 0; i< createdDrivers.Count; i++)
		{
			if(truck.id == createdDrivers[i].id)
			{
				indexOfRemove = i;
			}
		}        
		
		createdDrivers.RemoveAt(indexOfRemove);
	}
	
	public int GetFreeFinishSpace()
	{
		int result = -1;
		
		// Scans from the last slot down and stops at the first taken one, returning the lowest
		// index of the free run at the end; e.g. [true,false,true,true] gives 2, and a taken last
		// slot gives -1.
		for(int i = finishPositions.Length-1; i >= 0; i--){
			
			if(freeSpaces[i])
				result = i;	
			else
				break;			
		}
		
		return result;
	}
	
	public void SetFreeSpace(int index)
	{
		freeSpaces[index] = true;
	}
}
