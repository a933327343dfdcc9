/*
 * Each test sets up its case before Start is called: a catalogue with an edited build time, a
 * PlayerPrefs.txt written into saveDir, or a save rewritten through StartWithStockedRack's
 * callback. After the start, scripted commands drive the game, and then one result is checked: a
 * build time, a refused purchase, the sales made while the shop was closed, the avatar's walking,
 * or the tutorial's end. The loops that wait frame by frame stop at a frame cap, so a case that
 * never happens fails its assertion instead of hanging the test.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Slips in the game's code that gave wrong results (issue 10, items 8 to 13).</summary>
public class ShopSlipTests2 : GameTest
{
	const string Floor = "3DScene/House/Floors/Floor_1/";
	/// <summary>
	/// Four commands joined by newlines; Lines splits them back into the separate commands that Run
	/// takes.
	/// </summary>
	const string BuyRack =
		"press ScriptsHolder MenuManager ClickedOnCategoryBtn\n" +
		"press Canvas/elementCategoryScroll/ScrollRect/Holder/Content/Racks ScrollItem OnCurrentElementCategoryClick Racks\n" +
		"press Canvas/elementScroll/ScrollRect/Holder/Content/Rack_01 ScrollItem OnScrollClick\n" +
		"press ScriptsHolder EditElementManager OkBtnPressed";

	static string[] Lines(string s) { return s.Split('\n'); }

	[Fact]
	public void AnElementIsBuildingForItsSetTime()
	{
		// Rack_01 built in 20 s in a copy of the catalogue; after 1 s it is still building.
		BuildRackIn20s();
		Start("House_01", tutorialDone: true);
		Run("wait 5s");
		Run(Lines(BuyRack));
		Run("wait 1s");
		ElementObject rack = GlobalVariables.house.listOfFloors[0].listOfElements.Single(e => e.category == "Racks");
		Assert.False(rack.finishCreation);
		// The ProgBar child is shown only while the rack is still being built.
		Assert.True(Find(Floor + "CreatedElements/Rack_01_1/ProgBar").activeSelf);
		// Twenty-one seconds after the purchase, past the 20 s build time, the rack has finished.
		Run("wait 20s");
		Assert.True(rack.finishCreation);
	}

	[Fact]
	public void AFloorTileTooDearIsNotLaid()
	{
		// saveDir may not exist yet in a fresh test; CreateDirectory does nothing if it already
		// exists.
		Directory.CreateDirectory(saveDir);
		// Tile 2 costs 50.
		File.WriteAllText(Path.Combine(saveDir, "PlayerPrefs.txt"), "Money=i:30\n");
		Start("House_01", tutorialDone: true);
		Run("wait 5s", "press ScriptsHolder MenuManager ClickedOnCategoryBtn",
			"press Canvas/elementCategoryScroll/ScrollRect/Holder/Content/Floors ScrollItem OnCurrentElementCategoryClick Floors",
			"press Canvas/elementScroll/ScrollRect/Holder/Content/Floors_2 ScrollItem OnScrollClick", "wait 1",
			"press ScriptsHolder PopUpManager PopUpClickedOk", "wait 2", "tap " + Floor + "Rooms/Room_1/Floor/Cell_5", "wait 1");
		Assert.Equal(30, MoneyManager.Instance.Money);
		// Instead of the tile being laid, the money transfer menu opens, material editing is
		// switched off, and no floor cell carries material 2.
		Assert.True(SC.menuManager.transferMoneyMenu.gameObject.activeSelf);
		Assert.False(SC.houseManager.editMaterial);
		Assert.DoesNotContain(GlobalVariables.house.mainRoom.listOfFloorCellsForRoom, c => c.currentMatID == 2);
	}

	[Fact]
	public void ClothesSellWhileTheShopIsClosedAtTheLevelsRate()
	{
		// Six of order 1 (sell price 12) on the rack, the shop closed four minutes ago at level 2
		// (1.5 sold a minute).
		StartWithStockedRack(6, xml =>
		{
			PlayerPrefs.SetInt("Level", 2);
			// Moves every saved time stamp four minutes back: at 1.5 sales a minute that makes 4 ×
			// 1.5 = 6 sales, exactly the rack's six, so the rack empties and the tills hold 6 × 12
			// = 72 coins.
			return Regex.Replace(xml, "saved=\"[^\"]*\"", "saved=\"" + DateTime.Now.AddMinutes(-4) + "\"");
		});
		Run("wait 1s");
		Assert.Equal(0, SC.storageManager.listOfRacks.Single().refToRackManager.countOfClothes);
		Assert.Equal(6 * 12, SC.storageManager.listOfCashRegisters.Sum(r => r.amountOfCash));
	}

	[Fact]
	public void TheAvatarWalksToATappedCell()
	{
		const string cell = Floor + "Rooms/Room_1/Floor/Cell_0";
		Start("House_01", tutorialDone: true);
		// The tap on Cell_0 sends the avatar walking there; 12 s at 0.7 units a second covers
		// about 8.4 units, so she ends within 4 units of the cell.
		Run("wait 5s", "tap " + cell, "wait 12s");
		// About 11 units away at 0.7 a second; she turns to a till only after standing there.
		Assert.InRange(Vector3.Distance(SC.humanManager.human.transform.position, Find(cell).transform.position), 0, 4);
	}

	[Fact]
	public void AfterCarryingClothesToARackTheAvatarHeadsToATillHalfASecondLater()
	{
		// An arrived order of Summer Dresses in storage slot 0.
		StartWithStockedRack(0, s => s.Replace("<Ordered />", "<Ordered><OrderedCloth xmlID=\"1\" category=\"Dresses\" slotId=\"0\" ordered=\"" + DateTime.Now.AddHours(-1) + "\" /></Ordered>"));
		HumanManager avatar = SC.humanManager;
		// The entry's name contains a space, so the object path is quoted; tapping the rack
		// afterwards sends the avatar to carry the order there.
		Run("wait 5s", "press ScriptsHolder ScrollManger RefreshOrderedClothesScroll", "press ScriptsHolder MenuManager OpenOrderedClothesScroll true",
			"press \"Canvas/orderedClothesScroll/ScrollRect/Holder/Content/Summer Dress_0\" ScrollItem OnScrollClick",
			"tap " + Floor + "CreatedElements/" + SC.storageManager.listOfRacks.Single().refToModel.name);
		Assert.True(avatar.settingOrder);
		// Polls for at most 120 × 30 = 3600 frames, 120 s at 30 frames a second, while she is
		// still carrying the order.
		for (int i = 0; i < 120 * 30 && avatar.settingOrder; i++) Run("wait 1");
		Assert.Equal(6, SC.storageManager.listOfRacks.Single().refToRackManager.countOfClothes);
		Vector3 at = avatar.human.transform.position;
		int frames = 0;
		// Counts the frames until she has moved more than 0.05 units from where she stopped, up to
		// 90 frames; 30 frames is the half second in the test's name.
		for (; frames < 90 && Vector3.Distance(avatar.human.transform.position, at) < 0.05f; frames++) Run("wait 1");
		Assert.InRange(frames, 1, 30);
	}

	[Fact]
	public void SkippingTheEndMessageFinishesTheTutorialOnce()
	{
		Directory.CreateDirectory(saveDir);
		// The save starts the tutorial at its CollectMoney step.
		File.WriteAllText(Path.Combine(saveDir, "PlayerPrefs.txt"), "tutorial=s:CollectMoney\n");
		Start("House_01");
		// Tapping the till's money collects it and moves the tutorial on to the end message.
		Run("wait 5s", "tap " + Floor + "CreatedElements/CashRegister_01_1/Money", "wait 3s");
		Assert.Equal(TutorialState.ShowEndMessage, SC.tutorialManager.ReturnCurrentState());
		// The end message skipped, then the catalogue opened: the side buttons stay hidden.
		Run("press ScriptsHolder TutorialManager SkipWaiting", "press ScriptsHolder MenuManager ClickedOnCategoryBtn", "wait 7s");
		Assert.True(SC.menuManager.elementCategoryScroll.GetComponent<Animator>().GetBool("Open"));
		// The catalogue is open while the side buttons stay closed, although the end message was
		// skipped.
		Assert.False(SC.menuManager.sideBtnsAnimator.GetBool("Open"));
	}
}
