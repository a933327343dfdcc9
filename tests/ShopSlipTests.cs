/*
 * Drives the shop through scripted commands given to Run (press a method on an object, tap an
 * object, wait frames or seconds) and then checks game state through SC and GlobalVariables.
 * TwoRacks is the shared setup for the first two tests, which then act on the racks by their model
 * names Rack_01_1 and Rack_01_2. The skipped-design test uses its own start: it learns one design
 * first, then swaps the first active quest's steps for a single Learn step before the second
 * click.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Racks, show windows and skipped designs, each from the player's taps and buttons.</summary>
public class ShopSlipTests : GameTest
{
	const string Floor = "3DScene/House/Floors/Floor_1/";

	/// <summary>A new game (no rack at the start) with two racks bought, the second moved to a free cell.</summary>
	void TwoRacks()
	{
		Start("House_01", tutorialDone: true);
		Run("wait 5s", "press ScriptsHolder MenuManager ClickedOnCategoryBtn");
		Run(Pick("Racks", "Rack_01"));
		// OkBtnPressed confirms the first rack where it was placed, with no tap on a cell.
		Run("press ScriptsHolder EditElementManager OkBtnPressed", "wait 1s");
		// The second rack is picked from the element list and moved by the tap on Cell_7 before
		// Ok, so the two racks end up on different cells.
		Run("press Canvas/elementScroll/ScrollRect/Holder/Content/Rack_01 ScrollItem OnScrollClick", "wait 1s",
			"tap " + Floor + "Rooms/Room_1/Floor/Cell_7", "tap EditElementButtons/Ok", "wait 1s");
	}

	[Fact]
	public void ARemovedRackLeavesTheRackListAndTheLastOneCannotBeRemoved()
	{
		TwoRacks();
		// The catalogue is opened first so that the tap on a created rack selects it for editing;
		// Remove then deletes Rack_01_1.
		Run("press ScriptsHolder MenuManager ClickedOnCategoryBtn", "wait 1s", "tap " + Floor + "CreatedElements/Rack_01_1", "wait 1s", "tap EditElementButtons/Remove", "wait 1");
		// Single checks that exactly one rack is left and, through its model name, that it is the
		// second rack.
		Assert.Equal("Rack_01_2", SC.storageManager.listOfRacks.Single().refToModel.name);
		Run("tap " + Floor + "CreatedElements/Rack_01_2", "wait 1s");
		// With one rack left, its delete button stays hidden, so the last rack cannot be removed.
		Assert.False(SC.menuManager.editElementDeleteBtn.gameObject.activeSelf);
	}

	[Fact]
	public void AShowWindowBoughtInTheShopWearsWhatARackStillHolds()
	{
		TwoRacks();
		// Both racks stocked with the Summer Dress, as the shop girl stocks them.
		foreach (ElementObject rack in SC.storageManager.listOfRacks)
			rack.refToRackManager.SetOrderToRack(GlobalVariables.dicOfClothOredersByCategories["Dresses"][0], 6);
		// Adds exactly the experience listed for the first level before the show window is bought,
		// as the scene tests do before buying a locked room.
		ExperienceManager.Instance.AddExperience(GlobalVariables.listOfLevels[0].exp, "Test", "Test");
		Run(Pick("FashionWindows", "FashionWindow_01"));
		Run("press ScriptsHolder EditElementManager OkBtnPressed", "wait 1s");
		Transform mannequin = Find(Floor + "CreatedWallElements/FashionWindow_01_1/Model/Mannequin_1").transform;
		// An active DressesReduct child means the mannequin wears a dress taken from the racks'
		// Dresses order.
		Assert.True(mannequin.Find("DressesReduct").gameObject.activeSelf);

		// SellAllClothes only asks for confirmation through a pop-up; the Ok press that follows
		// carries out the sale.
		Run("press " + Floor + "CreatedElements/Rack_01_1 RackManager SellAllClothes", "wait 1", "press ScriptsHolder PopUpManager PopUpClickedOk", "wait 1s");
		Assert.Equal(0, SC.storageManager.listOfRacks[0].refToRackManager.countOfClothes);
		// The other rack still holds six, so the mannequin is dressed again.
		Assert.True(mannequin.Find("DressesReduct").gameObject.activeSelf);
		// The bare MannequinStand stays hidden while the mannequin is dressed.
		Assert.False(mannequin.Find("MannequinStand").gameObject.activeSelf);
	}

	[Fact]
	public void ASkippedDesignAlertsItsNameAndTheQuestItCompletes()
	{
		Start("House_01", tutorialDone: true);
		const string dress = "press Canvas/ordersScrollChangeClothes/ScrollRect/Holder/Content/Order_1 ScrollItem OnScrollClick";
		Run("wait 5s", "press ScriptsHolder HumanManager ClickedOnEditHumanBtn", "wait 1s",
			"press Canvas/ordersCategoryScrollChangeClothes/ScrollRect/Holder/Content/Bella ScrollItem OnCurrentOrderCategoryClickChangeClothes",
			dress, "press ScriptsHolder PopUpManager PopUpClickedOk", "wait 2s");
		// A quest of one step, "Learn 1 Summer Dress".
		SC.questManager.listOfActiveQuests[0].listOfSubQuests = new List<SubQuest> { new SubQuest { typeOfQuest = QuestType.Learn, catToBuyOrderLearn = "Dresses", idToBuyOrderLearn = 1, countToBuyOrderLearn = 1 } };
		Run(dress, "wait 1", "press ScriptsHolder PopUpManager PopUpClickedOk", "wait 1");
		Assert.True(GlobalVariables.dicOfClothOredersByCategories["Dresses"][0].learned);
		Assert.Equal(LanguageManager.Instance.messages[3] + " ", SC.menuManager.textOfAlert.text);
		Run("wait 3s");
		Assert.Equal(LanguageManager.Instance.messages[1] + " Summer Dress", SC.menuManager.textOfAlert.text);
	}
}
