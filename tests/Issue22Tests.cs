using System.Collections.Generic;
using System.IO;
using ScrollItemButique;
using UnityEngine;
using Xunit;

/// <summary>Menus, tutorial, shop lists and screenshots (issue 22).</summary>
public class Issue22Tests : GameTest
{
	const string Content = "ScrollRect/Holder/Content/";

	static ScrollItem Item(string path) { return Find("Canvas/" + path).GetComponent<ScrollItem>(); }
	static bool Shown(ScrollItem item, string tab) { return item.transform.Find("Content_Price_Level/" + tab).gameObject.activeSelf; }

	[Fact]
	public void ListEntriesShowTheirTimeAndPriceWhenReboundFromALockedOrLearnedItem()
	{
		Start("House_01", tutorialDone: true);
		Run("wait 5s");
		// The entry of the locked Rack_02 (level 2) bound to Rack_01, that of the locked floor tile 3
		// to tile 2: both show their price and experience.
		Run("press ScriptsHolder MenuManager ClickedOnCategoryBtn",
			"press Canvas/elementCategoryScroll/" + Content + "Racks ScrollItem OnCurrentElementCategoryClick Racks");
		ScrollItem rack = Item("elementScroll/" + Content + "Rack_02");
		Assert.False(Shown(rack, "Coin"));
		rack.SetCurrentHouseElement(Item("elementScroll/" + Content + "Rack_01").currentHouseElement);
		Assert.True(Shown(rack, "Coin") && Shown(rack, "ExpTab"));
		Run("press Canvas/elementCategoryScroll/" + Content + "Floors ScrollItem OnCurrentElementCategoryClick Floors");
		ScrollItem tile = Item("elementScroll/" + Content + "Floors_3");
		Assert.False(Shown(tile, "Coin"));
		tile.SetCurrentHouseMaterial(Item("elementScroll/" + Content + "Floors_2").currentHouseMaterial);
		Assert.True(Shown(tile, "Coin") && Shown(tile, "ExpTab"));

		// The change-clothes list: the Party Dress arrives in 90 s, one minute and thirty seconds.
		Run("press ScriptsHolder MenuManager ShowPreviousMenu", "press ScriptsHolder HumanManager ClickedOnEditHumanBtn",
			"press Canvas/ordersCategoryScrollChangeClothes/" + Content + "Chic ScrollItem OnCurrentOrderCategoryClickChangeClothes");
		Assert.Equal("1m 30s", Item("ordersScrollChangeClothes/" + Content + "Order_4").transform.Find("Content_Price_Level/TimeTab/Time").GetComponent<UnityEngine.UI.Text>().text);

		// An entry that showed a learned dress in the design view shows the price of an unlearned
		// one, in the design view and in the order view.
		ScrollItem dress = Item("ordersScrollChangeClothes/" + Content + "Order_4");
		ClothesOrder order = dress.currentOrder, learned = new ClothesOrder();
		learned.SetValues(order);
		learned.learned = true;
		foreach (bool designView in new[] { true, false })
		{
			SC.humanManager.editHuman = true;
			dress.SetCurrentOrder(learned);
			Assert.False(Shown(dress, "Coin"));
			SC.humanManager.editHuman = designView;
			dress.SetCurrentOrder(order);
			Assert.True(Shown(dress, "Coin") && Shown(dress, "Coin/Price"));
		}
	}

	[Fact]
	public void AlertsQueueAnArrowlessElementAndTheShareImageTakesTheWholeScreen()
	{
		Start("House_01", tutorialDone: true);
		Run("wait 5s");
		// Two messages with no comment, queued together: both are shown in turn.
		SC.menuManager.ShowAlertWithMessage(9);
		SC.menuManager.ShowAlertWithMessage(0);
		HashSet<string> shown = new HashSet<string>();
		for (int i = 0; i < 240; i++) { Run("wait 1"); shown.Add(SC.menuManager.textOfAlert.text); }
		Assert.Contains(LanguageManager.Instance.messages[9] + " ", shown);
		Assert.Contains(LanguageManager.Instance.messages[0] + " ", shown);

		// A customer element whose model has no arrow: hiding the arrows clears the pending order.
		Run("press ScriptsHolder MenuManager ClickedOnCategoryBtn",
			"press Canvas/elementCategoryScroll/" + Content + "Racks ScrollItem OnCurrentElementCategoryClick Racks",
			"press Canvas/elementScroll/" + Content + "Rack_01 ScrollItem OnScrollClick", "press ScriptsHolder EditElementManager OkBtnPressed", "wait 1");
		Find("3DScene/House/Floors/Floor_1/CreatedElements/Rack_01_1/Arrow").name = "NoArrow";
		SC.storageManager.SetClothesOrderForSettingOnRack(new ClothesOrder());
		SC.menuManager.ShowArrowsOnRacks(false);
		Assert.Null(SC.storageManager.GetClothOrderForSettingOnRack());

		// The share image reads the whole 1280 x 720 screen before it is scaled.
		ScreenShotManager shot = Find("ScriptsHolder").GetComponent<ScreenShotManager>();
		Run("press ScriptsHolder ScreenShotManager CreateImagesForShare");
		for (int i = 0; i < 5 && shot.texture == null; i++) Run("wait 1");
		Assert.Equal(new[] { 1280, 720 }, new[] { shot.texture.width, shot.texture.height });
	}

	/// <summary>Plays the two gestures in turn until the tutorial reaches the step; the menu of the
	/// step before is closed by then.</summary>
	void Until(TutorialState state, Menu menu, string gesture, string back)
	{
		bool open = true;
		for (int i = 0; i < 60 && SC.tutorialManager.ReturnCurrentState() != state; i++)
		{
			Run(i % 2 == 0 ? gesture : back);
			if (SC.tutorialManager.ReturnCurrentState() != state) open = menu.IsOpen;
		}
		Assert.Equal(state, SC.tutorialManager.ReturnCurrentState());
		Assert.False(open, menu.name + " open");
	}

	[Fact]
	public void EachCameraStepOfTheTutorialIsSetUpOnceThoughItsGestureGoesOnDuringTheDelay()
	{
		Directory.CreateDirectory(saveDir);
		File.WriteAllText(Path.Combine(saveDir, "PlayerPrefs.txt"), "tutorial=s:Move\n");
		Start("House_01");
		Run("wait 6s");
		// Each gesture goes on until the next step begins, which is then played at once.
		TutorialManager tutorial = SC.tutorialManager;
		string twist = "touch2 440 360 840 360 640 560 640 160 5";
		Until(TutorialState.Rotate, tutorial.moveMenu, "drag 900 300 300 400 5", "drag 300 400 900 300 5");
		Until(TutorialState.Zoom, tutorial.rotateMenu, twist, twist);
		Until(TutorialState.SetRack, tutorial.zoomMenu, "touch2 340 360 940 360 590 360 690 360 5", "touch2 590 360 690 360 340 360 940 360 5");
		Run("press ScriptsHolder MenuManager ClickedOnCategoryBtn", "wait 3s");
		Assert.Equal(TutorialState.SetRack, tutorial.ReturnCurrentState());
		Assert.False(tutorial.setRackMenu.IsOpen);
	}
}
