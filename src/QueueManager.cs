using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Queue manager.
/// </summary>
public class QueueManager : MonoBehaviour {

	public List<GameObject> listOfQueuePositions; //Queue position for humans
	public int countOfPositions = 0;
	public List<CustomerManager> customers; //Customer actually in row
	public bool full = false;

	public float[] debugDistnaces;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake () {
		Initialize();
	}

	/// <summary>
	/// Initialize this instance.
	/// </summary>
	public void Initialize () {
		customers = new List<CustomerManager>();
		listOfQueuePositions = new List<GameObject>();
		
		// Positions are the children of "PositionForHuman" in hierarchy order. Index 0 goes to the
		// customer with the least remaining distance.
		foreach (Transform child in transform.Find("PositionForHuman").transform){
			listOfQueuePositions.Add(child.gameObject);
		}

		countOfPositions = listOfQueuePositions.Count;
	}

	public bool ContainsCustomer(CustomerManager customer)
	{
		if(customers.Contains(customer))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Sets the customer to queue.
	/// </summary>
	/// <returns><c>true</c>, if customer to queue was set, <c>false</c> otherwise.</returns>
	/// <param name="customer">Customer.</param>
	public bool SetCustomerToQueue(CustomerManager customer)
	{
		// Stays true if this call is refused or fills the last spot. It is cleared only when room
		// remains after adding.
		full = true;

		if(customers.Count == listOfQueuePositions.Count)
		{
			return false;
		}

		//Add to list
		customers.Add(customer);

		UpdateCustomersDestinations(false);

		if(customers.Count < listOfQueuePositions.Count)
		{
			full = false;
		}

		return true;
	}

	public void UpdateCustomersDestinations(bool updateAndFirst)
	{
		//ReCalculate distances
		foreach(CustomerManager c in customers)
		{
			c.UpdateRemainingDistance();
		}
		
		//Get customers in order from first and lastest in queue
		List<CustomerManager> tmpManagers = new List<CustomerManager>(customers.OrderBy(c => c.remainingDistance));
		int index = 0;
		//Set target point for first and lastest
		
		foreach(CustomerManager c in tmpManagers)
		{
			if(updateAndFirst) //Update all or only last customer 
			{
				c.SetRefToHumanPos(listOfQueuePositions[index], index);
			} else if(index == 0 && tmpManagers.Count > 1) {
				//Skip first
			} else {
				c.SetRefToHumanPos(listOfQueuePositions[index], index);
			}
			
			c.refToQueueManager = this;
			
			index ++;
		}

		//ReCalculate distances after new targets were set
		foreach(CustomerManager c in customers)
		{
			c.UpdateRemainingDistance();
		}

		tmpManagers = new List<CustomerManager>(customers.OrderBy(c => c.remainingDistance));
		index = 0;

		foreach(CustomerManager c in tmpManagers)
		{
			if(updateAndFirst)
			{
				c.SetRefToHumanPos(listOfQueuePositions[index], index);
			} else if(index == 0 && tmpManagers.Count > 1) {
				//Skip first
			} else {
				c.SetRefToHumanPos(listOfQueuePositions[index], index);
			}

			c.refToQueueManager = this;

			index ++;
		}
	}

	/// <summary>
	/// Determines whether this customer is in row.
	/// </summary>
	/// <returns><c>true</c> if this instance is in row the specified customer; otherwise, <c>false</c>.</returns>
	/// <param name="customer">Customer.</param>
	public bool IsCustomerInRow(CustomerManager customer)
	{
		bool contains = false;

		foreach(CustomerManager c in customers)
		{
			// Customers are matched by transform name, so two with the same name count as one.
			if(c.transform.name == customer.transform.name)
			{
				contains = true;
			}
		}

		return contains;
	}

	/// <summary>
	/// Removes the customer from queue.
	/// </summary>
	/// <param name="customer">Customer.</param>
	public void RemoveCustomerFromQueue(CustomerManager customer)
	{
		int index = 0;
		int answerIndex = -1;

		foreach(CustomerManager c in customers)
		{
			if(c.transform.name == customer.transform.name)
			{
				answerIndex = index;
			}
			index ++;
		}

		//Open last position
		full = false;
		
		if(answerIndex != -1)
		{
			// The leaving customer is released first. Then everyone left, the front included,
			// moves up a position.
			customers[answerIndex].EnableRefToHumanPos(true);
			
			//Remove from list
			customers.RemoveAt(answerIndex);
			
			//Move all to next position
			UpdateCustomersDestinations(true);
		}
	}
}
