using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The shop scene as src looks it up: menus that close, walls that face out, elements that can be
/// bought, shared room materials, queues, the scene's small scripts, the avatar, ad tiles, a click's mouse-up.</summary>
public class ShopSceneTests : GameTest
{
	const string Floor = "3DScene/House/Floors/Floor_1/";
	const string Catalogue = "press ScriptsHolder MenuManager ClickedOnCategoryBtn";

	static string Category(string c) { return "press Canvas/elementCategoryScroll/ScrollRect/Holder/Content/" + c + " ScrollItem OnCurrentElementCategoryClick " + c; }
	static string Item(string name) { return "press Canvas/elementScroll/ScrollRect/Holder/Content/" + name + " ScrollItem OnScrollClick"; }
	static string[] OpenMenus() { return UnityEngine.Object.FindObjectsOfType<Menu>().Where(m => m.IsOpen).Select(m => m.name).ToArray(); }

	/// <summary>Starts with the tutorial done and the first daily reward collected (its menu closed).</summary>
	void StartShop()
	{
		Start("House_01", tutorialDone: true);
		Run("wait 5s", "press Canvas/dailyRewardMenu DailyRewardManager CollectReward", "wait 3s");
	}

	[Fact]
	public void EscapeClosesEachOpenMenuInTurnThenReachesTheExit()
	{
		StartShop();
		Assert.Equal(new[] { "InGameMenu", "OnTopMenu" }, OpenMenus());
		// A pop-up: the locked room's door asks for its level.
		Run("tap " + Floor + "Rooms/Room_2/UnlockRoom_1", "wait 1s");
		Assert.True(SC.menuManager.infoPopUpBoss.gameObject.activeSelf);
		Run("key Escape", "wait 1s");
		Assert.False(SC.menuManager.infoPopUpBoss.gameObject.activeSelf);

		ExperienceManager.Instance.AddExperience(GlobalVariables.listOfLevels[0].exp, "Test", "Test");
		Run("wait 2s", "press ScriptsHolder MenuManager ShowMenuOnTop Canvas/settingsMenu", "press ScriptsHolder MenuManager ShowMenuOnTop Canvas/questMenu",
			"press ScriptsHolder HumanManager ClickedOnEditHumanBtn", "wait 1s");
		Assert.Equal(new[] { "InGameMenu", "OnTopMenu", "LevelUpMenu", "questMenu", "changeClothes", "settingsMenu" }, OpenMenus());
		ZenvirixCMS.Instance.startedActions.Clear();
		foreach (string menu in new[] { "changeClothes", "questMenu", "settingsMenu", "LevelUpMenu" })
		{
			Run("key Escape", "wait 1s");
			Assert.DoesNotContain(menu, OpenMenus());
			Assert.False(Find("Canvas/" + menu).activeSelf);
			Assert.Empty(ZenvirixCMS.Instance.startedActions);
		}
		Assert.Equal(new[] { "InGameMenu", "OnTopMenu" }, OpenMenus());
		Assert.False(SC.humanManager.editHuman);
		Run("key Escape", "wait 1");
		Assert.Equal(new[] { "Exit" }, ZenvirixCMS.Instance.startedActions);
	}

	[Fact]
	public void AMenuReopenedWhileClosingStaysOpenAndOneClosedWhileOpeningFreesTheShop()
	{
		StartShop();
		Run("press ScriptsHolder MenuManager ShowMenu Canvas/questMenu", "wait 1s", "press ScriptsHolder MenuManager ShowMenu Canvas/InGameMenu",
			"press ScriptsHolder MenuManager ShowMenu Canvas/questMenu", "wait 1s");
		Assert.Contains("questMenu", OpenMenus());
		Assert.True(Find("Canvas/questMenu").activeSelf);
		Run("key Escape", "wait 1s");
		Assert.False(Find("Canvas/questMenu").activeSelf);
		// Closed two frames into its opening clip, which locks the GUI while it plays.
		Run("press ScriptsHolder MenuManager ShowMenuOnTop Canvas/questMenu", "wait 2", "key Escape", "wait 1s");
		Assert.False(Find("Canvas/questMenu").activeSelf);
		Assert.False(GlobalVariables.clickedOnGUI);
	}

	static bool Shown(int wall) { return Find(Floor + "Walls/Wall_" + wall + "/WallCell_1/wallCell").activeSelf; }

	[Fact]
	public void TheFarWallsShowAndTheNearOnesHide()
	{
		StartShop();
		// The camera looks north: the north wall (Wall_2) is the far one, the south wall (Wall_0) the near one.
		Assert.Equal(new[] { false, false, true, false }, Enumerable.Range(0, 4).Select(Shown).ToArray());
		// Turned to look south-west from the north-east: the south and west walls are far.
		Run("touch2 440 360 840 360 640 560 640 160 20", "touch2 440 360 840 360 640 560 640 160 20", "wait 1s");
		Vector3 forward = SC.cameraManager.mainCamera.transform.forward;
		Assert.True(forward.x < -0.3f && forward.z < -0.3f, forward.ToString());
		Assert.Equal(new[] { true, false, false, true }, Enumerable.Range(0, 4).Select(Shown).ToArray());
	}

	[Fact]
	public void AWindowOnTheRemovedWallMovesOntoTheBoughtRoomsWall()
	{
		// A window moved, by a tap on the floor beside it, onto the east wall (Wall_1), which buying Room_2 removes.
		StartShop();
		Run(Catalogue, Category("Windows"), Item("Window_01"), "wait 1s", "tap " + Floor + "Rooms/Room_1/Floor/Cell_13", "wait 1s", "tap EditElementButtons/Ok", "wait 1s");
		ElementObject window = GlobalVariables.house.listOfFloors[0].listOfWallElements.Single();
		Assert.Equal(new Vector3(35, 0, 10), window.refToModel.transform.position);
		Assert.Equal(90, window.GetCorrectRotation());
		Run("key Escape", "wait 2s");
		Assert.False(SC.cameraManager.lookFromTop);

		ExperienceManager.Instance.AddExperience(GlobalVariables.listOfLevels[0].exp, "Test", "Test");
		Run("wait 2s", "tap " + Floor + "Rooms/Room_2/UnlockRoom_1", "wait 1", "press ScriptsHolder PopUpManager PopUpClickedOk", "wait 1");
		Assert.True(GlobalVariables.house.listOfFloors[0].listOfRooms[1].unlocked);
		Assert.Equal(new Vector3(75, 0, 10), window.refToModel.transform.position);
		// The bought room's far (north) wall shows, its near (south) one hides.
		Assert.True(Find(Floor + "Walls/Wall_6/WallCell_1/wallCell").activeSelf);
		Assert.False(Find(Floor + "Walls/Wall_4/WallCell_1/wallCell").activeSelf);
	}

	[Fact]
	public void ADressingRoomAndAMirrorAreBoughtAndPlacedAndTheQuestCompletes()
	{
		StartShop();
		Quest quest = SC.questManager.listOfActiveQuests.Single(q => q.listOfSubQuests.Any(s => s.nameOfItem == "DressingRoom_01"));
		Run(Catalogue, Category("DressingRooms"), Item("DressingRoom_01"), "wait 1s", "tap EditElementButtons/Ok", "wait 2s",
			Catalogue, Category("Mirrors"), Item("Mirror_01"), "wait 1s", "tap " + Floor + "Rooms/Room_1/Floor/Cell_13", "wait 1s", "tap EditElementButtons/Ok", "wait 2s");
		var elements = GlobalVariables.house.listOfFloors[0].listOfElements;
		Assert.Equal(new Vector3(10, 0, 10), elements.Single(e => e.category == "DressingRooms").refToModel.transform.position);
		Assert.Equal(new Vector3(30, 0, 10), elements.Single(e => e.category == "Mirrors").refToModel.transform.position);
		Assert.All(elements, e => Assert.True(e.finishCreation));
		Assert.Single(SC.customersManger.listOfDressingRooms);
		Assert.Single(SC.customersManger.listOfMirrors);
		Assert.Equal(GlobalVariables.startMoney + 100 - 200 - 150, MoneyManager.Instance.Money);
		Assert.True(quest.finished);
	}

	[Fact]
	public void PaintingRecoloursEveryWallOfTheRoom()
	{
		StartShop();
		Room room = GlobalVariables.house.mainRoom;
		Run(Catalogue, Category("Walls"), Item("Walls_2"), "wait 1", "press ScriptsHolder PopUpManager PopUpClickedOk", "wait 2",
			"press ScriptsHolder PopUpManager PopUpClickedOk", "wait 1");
		Assert.Equal(2, room.currentWallMat);
		Color paint = GlobalVariables.dicOfWallMaterials[2].mainColor;
		var cells = Enumerable.Range(0, 4).SelectMany(w => Find(Floor + "Walls/Wall_" + w).transform.Cast<Transform>()).ToList();
		Assert.Equal(16, cells.Count);
		Assert.All(cells, c => Assert.Equal(paint, c.Find("wallCell").GetComponent<MeshRenderer>().sharedMaterials[1].color));
		// The floor cells share the room's floor colour.
		Color floor = GlobalVariables.dicOfFloorMaterials[room.startFloorMat].mainColor;
		Assert.All(room.listOfFloorCellsForRoom, c => Assert.Equal(floor, c.refToModel.GetComponent<MeshRenderer>().sharedMaterials[1].color));
	}

	[Fact]
	public void TwoShoppersQueueAtOneRegister()
	{
		// The register keeps its first shopper ten minutes, so the next one to pay comes while she is there.
		string catalogue = Path.Combine(dataDir, "Resources", "XML", "HouseElements.xml");
		File.WriteAllText(catalogue, Regex.Replace(File.ReadAllText(catalogue), "(name=\"CashRegister_01\"[^>]*wait=\")\\d+", "${1}600"));
		// The register turned to face into the shop, its queue on the floor.
		StartWithStockedRack(30, save => Regex.Replace(save, "(category=\"CashRegisters\"[^>]*rotation=\")0(\"[^>]*>\\s*<Position x=\"30\" y=\"0\" z=\")30", "${1}180${2}20"));
		Assert.Equal(new Vector3(30, 0, 10), Find(Floor + "CreatedElements/CashRegister_01_1/PositionForHuman/Position_1").transform.position);
		var queue = Find(Floor + "CreatedElements/CashRegister_01_1").GetComponent<QueueManager>();
		for (int t = 0; t < 900 && queue.customers.Count < 2; t++) Run("wait 1s");
		Assert.Equal(2, queue.customers.Count);
		Run("wait 1s");
		// Each at her own place in the queue.
		Assert.Equal(new[] { "Position_1", "Position_2" }, queue.customers.Select(c => c.refToHumanPos.name).OrderBy(n => n).ToArray());
	}

	[Fact]
	public void TheFpsTextTheLabelAndTheBuildingsReact()
	{
		StartShop();
		Text fps = Find("Canvas/FPS").GetComponent<Text>();
		Assert.Equal("30.00 ", fps.text);
		Assert.Equal(Color.green, fps.color);

		// The till's label faces the camera, and turns with it.
		Transform label = Find(Floor + "CreatedElements/CashRegister_01_1/Money/Label").transform;
		Transform camera = SC.cameraManager.mainCamera.transform;
		Assert.InRange(Vector3.Angle(label.forward, camera.position - label.position), 0f, 1f);

		// Buildings west and north of the shop: the north one hides once the camera, turned, looks across it.
		MeshRenderer west = Find("Buildings/Building_1").GetComponent<MeshRenderer>(), north = Find("Buildings/Building_2").GetComponent<MeshRenderer>();
		Assert.True(west.enabled && north.enabled);
		Run("touch2 440 360 840 360 640 560 640 160 20", "touch2 440 360 840 360 640 560 640 160 20", "wait 1s");
		Assert.True(west.enabled);
		Assert.False(north.enabled);
		Assert.InRange(Vector3.Angle(label.forward, camera.position - label.position), 0f, 1f);
		Run("touch2 440 360 840 360 640 560 640 160 20", "touch2 440 360 840 360 640 560 640 160 20", "wait 1s");
		Assert.False(west.enabled);
		Assert.True(north.enabled);
	}

	[Fact]
	public void TheDoorOpensForAShopperAndShuts()
	{
		// An entrance door on the street side, then a stocked rack for shoppers to come for.
		StartWithStockedRack(10, null, Catalogue, Category("Doors"), Item("Door_01"), "press ScriptsHolder EditElementManager OkBtnPressed", "wait 1s");
		Transform door = GlobalVariables.house.listOfFloors[0].listOfWallElements.Single().refToModel.transform;
		Assert.Equal(new Vector3(10, 0, -5), door.position);
		Animator leaf = door.Find("Model/door").GetComponent<Animator>();
		int frames = 0;
		while (!leaf.GetBool("Outside") && frames++ < 30 * 30) Run("wait 1");
		Assert.True(SC.humanManager.slow);
		// The shopper came from outside, where the door's StartPos is.
		GameObject shopper = SC.customersManger.createdCustomers.First(c => c != null);
		Assert.InRange(shopper.transform.position.z, -16f, -5f);
		frames = 0;
		while ((leaf.GetBool("Outside") || leaf.GetBool("Inside")) && frames++ < 30 * 30) Run("wait 1");
		Assert.False(leaf.GetBool("Outside"));
		Assert.False(SC.humanManager.slow);
		Assert.True(shopper.transform.position.z > -5f);
	}

	[Fact]
	public void ADragInTheChangeClothesMenuTurnsTheAvatar()
	{
		StartShop();
		Run("press ScriptsHolder HumanManager ClickedOnEditHumanBtn", "wait 1s");
		Assert.True(SC.humanManager.editHuman);
		Transform avatar = SC.humanManager.rotationHolderForHuman;
		float before = avatar.eulerAngles.y;
		Run("drag 700 300 600 300 10", "wait 3s");
		Assert.InRange(Mathf.Abs(Mathf.DeltaAngle(before, avatar.eulerAngles.y)), 10f, 180f);
		float turned = avatar.eulerAngles.y;
		Run("wait 2s");
		Assert.Equal(turned, avatar.eulerAngles.y, 1);
	}

	[Fact]
	public void TheClothesListsAdTileLandsInsideTheList()
	{
		StartShop();
		Transform content = Find("Canvas/ordersScrollChangeClothes/ScrollRect/Holder/Content").transform;
		Run("press ScriptsHolder HumanManager ClickedOnEditHumanBtn", "wait 1s",
			"press Canvas/ordersCategoryScrollChangeClothes/ScrollRect/Holder/Content/Bella ScrollItem OnCurrentOrderCategoryClickChangeClothes", "wait 1");
		var items = content.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
		Transform ad = items.Single(t => t.name.StartsWith("NativeAd_"));
		// Right after the first order, and lazy-loaded with the list's items.
		Assert.Equal("Order_1", items[items.IndexOf(ad) - 1].name);
		var lazy = ad.GetComponent<LazyLoadVerticalManager>();
		Assert.True(lazy.showDisabledElements || lazy.hideDisabledElements);
		Assert.DoesNotContain(Find("Canvas").transform.Cast<Transform>(), t => t.name.Contains("(Clone)"));
	}

	[Fact]
	public void AnOwnedFloorTileIsLaidFromTheList()
	{
		StartShop();
		Room room = GlobalVariables.house.mainRoom;
		// Tile 2 bought: laid on the cell at the screen's centre, then confirmed.
		Run(Catalogue, Category("Floors"), Item("Floors_2"), "wait 1", "press ScriptsHolder PopUpManager PopUpClickedOk", "wait 2",
			"tap EditElementButtons/Ok", "wait 1s", "key Escape", "wait 2s");
		FloorCell first = room.listOfFloorCellsForRoom.Single(c => c.currentMatID == 2);
		Assert.Null(GlobalVariables.house.currentSelectedFloorCell);
		int coins = MoneyManager.Instance.Money;

		// The camera moved on, tile 2 picked again from the list: it is laid on the cell now at the centre, unpaid.
		Run("drag 900 300 300 400 20", "wait 1s", Catalogue, Category("Floors"), Item("Floors_2"), "wait 1");
		FloorCell laid = GlobalVariables.house.currentSelectedFloorCell;
		Assert.NotNull(laid);
		Assert.NotSame(first, laid);
		Assert.Equal(2, laid.currentMatID);
		Assert.True(SC.menuManager.editElementBtns.GetComponent<Animator>().GetBool("Open"));
		Run("tap EditElementButtons/Ok", "wait 1s");
		Assert.Equal(new[] { first, laid }.OrderBy(c => c.id), room.listOfFloorCellsForRoom.Where(c => c.currentMatID == 2).OrderBy(c => c.id));
		Assert.Equal(coins, MoneyManager.Instance.Money);
	}
}
