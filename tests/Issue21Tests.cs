using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Shoppers, the delivery driver, racks and storage (issue 21).</summary>
public class Issue21Tests : GameTest
{
	const string Floor = "3DScene/House/Floors/Floor_1/";

	[Fact]
	public void AShopperPassesAnEmptyRackAndLeavesAFullTillWearingClothes()
	{
		// Two racks, the second moved to a free cell and stocked with Summer Dresses.
		Start("House_01", tutorialDone: true);
		Run("wait 5s", "press ScriptsHolder MenuManager ClickedOnCategoryBtn",
			"press Canvas/elementCategoryScroll/ScrollRect/Holder/Content/Racks ScrollItem OnCurrentElementCategoryClick Racks",
			"press Canvas/elementScroll/ScrollRect/Holder/Content/Rack_01 ScrollItem OnScrollClick", "wait 1s",
			"press ScriptsHolder EditElementManager OkBtnPressed", "wait 1s",
			"press Canvas/elementScroll/ScrollRect/Holder/Content/Rack_01 ScrollItem OnScrollClick", "wait 1s",
			"tap " + Floor + "Rooms/Room_1/Floor/Cell_7", "tap EditElementButtons/Ok", "wait 1s");
		ElementObject empty = SC.storageManager.listOfRacks[0], stocked = SC.storageManager.listOfRacks[1];
		stocked.refToRackManager.SetOrderToRack(GlobalVariables.dicOfClothOredersByCategories["Dresses"][0], 6);
		for (int i = 0; i < 30 * 30 && SC.customersManger.createdCustomers.Count == 0; i++) Run("wait 1");
		CustomerManager shopper = SC.customersManger.createdCustomers[0].GetComponent<CustomerManager>();

		// The route: the empty rack, then the stocked one to buy from; the shopper stands at the first.
		shopper.listOfHouseElements = new List<ElementObject> { stocked };
		shopper.buyOnItem = 2;
		shopper.goToElement = empty;
		shopper.moveToPos = shopper.transform.position;
		shopper.moveCustomerToObj = true;
		Run("wait 1s");
		Assert.Same(stocked, shopper.goToElement);

		// Wearing store clothes at a till whose queue has no free place: she goes on elsewhere.
		ElementObject till = SC.storageManager.listOfCashRegisters[0];
		till.refToQueueManager.listOfQueuePositions.Clear();
		shopper.clothesOnCustomer = true;
		shopper.listOfHouseElements.Clear();
		shopper.goToElement = till;
		shopper.moveToPos = shopper.transform.position;
		shopper.moveCustomerToObj = true;
		Run("wait 1s");
		Assert.NotSame(till, shopper.goToElement);
	}

	[Fact]
	public void AnOrderForAnIdleDriverAndARackSoldOffAndAnOldDesign()
	{
		StartWithStockedRack(4);
		ElementObject rack = SC.storageManager.listOfRacks.Single(), till = SC.storageManager.listOfCashRegisters[0];
		ClothesOrder dress = GlobalVariables.dicOfClothOredersByCategories["Dresses"][0];

		// An order handed to a driver not yet out: activating it walks it to the first stop.
		DriverManager driver = UnityEngine.Object.Instantiate(SC.deliverManager.driver.gameObject).GetComponent<DriverManager>();
		driver.SetOrderEndElement(dress, rack, till);
		Assert.Equal(till.refToModel.transform.position, driver.moveToPos);
		UnityEngine.Object.Destroy(driver.gameObject);

		// Selling all its clothes leaves the rack empty.
		Run("press " + Floor + "CreatedElements/" + rack.refToModel.name + " RackManager SellAllClothes", "wait 1", "press ScriptsHolder PopUpManager PopUpClickedOk", "wait 1");
		Assert.Equal(0, rack.refToRackManager.countOfClothes);
		Assert.True(rack.refToRackManager.emptyRack);

		// A design whose time ran out an hour ago is learned once stored.
		ClothesOrder design = new ClothesOrder();
		design.SetValues(dress);
		design.startLearning = DateTime.Now.AddHours(-1);
		SC.storageManager.AddLearningClothes(design, false);
		Assert.True(design.learned);
	}
}
