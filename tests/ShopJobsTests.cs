/*
 * Plays the shop's side features end to end through Run commands, taps and button presses. These
 * cover unlocking the second room, daily rewards, the privacy panel, screenshots and sharing,
 * floor and wall materials, placing and selling elements, quests, storage slots, selling a rack's
 * stock, street cars and trying on designed dresses. Each test starts House_01, acts, then checks
 * money, gems, PlayerPrefs and scene objects found by path. Some tests start again without
 * tutorialDone to check what the save restores. Find throws ArgumentException for a missing path,
 * and the tests use that to assert removal.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The shop's side jobs, each from the player's taps and buttons.</summary>
public class ShopJobsTests : GameTest
{
	const string Floor = "3DScene/House/Floors/Floor_1/";
	/// <summary>
	/// Tapping this marker starts the purchase of the second room; once the room is bought, the
	/// marker is deactivated.
	/// </summary>
	const string Door = Floor + "Rooms/Room_2/UnlockRoom_1";

	/// <summary>
	/// The house is read through the globals on every access rather than stored, so assertions
	/// after a restart see the house loaded then.
	/// </summary>
	static Room Room2 { get { return GlobalVariables.house.listOfFloors[0].listOfRooms[1]; } }

	[Fact]
	public void TheNextRoomAsksForItsLevelThenIsBoughtAndStaysBought()
	{
		Start("House_01", tutorialDone: true);
		// On the first tap, without the level, the popup opens with question 1 and the room stays
		// locked.
		Run("wait 5s", "tap " + Door, "wait 1");
		Assert.True(SC.popUpManager.currentAnimator.GetBool("Open"));
		Assert.StartsWith(LanguageManager.Instance.questions[1], SC.popUpManager.question.text);
		Assert.False(Room2.unlocked);

		// Adding exactly the first level's experience meets the requirement, so the second tap
		// shows question 9 instead.
		ExperienceManager.Instance.AddExperience(GlobalVariables.listOfLevels[0].exp, "Test", "Test");
		Run("wait 2s", "tap " + Door, "wait 1");
		Assert.Equal(LanguageManager.Instance.questions[9], SC.popUpManager.skipWaitingText.text);
		Run("press ScriptsHolder PopUpManager PopUpClickedOk", "wait 1");
		Assert.Equal(GlobalVariables.startMoney - Room2.price, MoneyManager.Instance.Money);
		Assert.Equal(Room2.exp, ExperienceManager.Instance.Experience);
		Assert.True(Room2.unlocked);
		// The main room's floor-cell count must be 32 after the purchase, and the same again after
		// the restart.
		Assert.Equal(32, GlobalVariables.house.mainRoom.listOfFloorCellsForRoom.Count);
		Assert.True(Find(Floor + "Rooms/Room_2/Floor").activeSelf);
		Assert.True(Find(Floor + "Walls/Wall_5").activeSelf);
		Assert.False(Find(Door).activeSelf);
		// Find throwing here means Wall_1 has gone from the Walls holder.
		Assert.Throws<ArgumentException>(() => Find(Floor + "Walls/Wall_1"));

		// The second Start omits tutorialDone, so the unlocked room and the hidden marker must
		// come from the save.
		Run("quit");
		Start("House_01");
		Run("wait 5s");
		Assert.True(Room2.unlocked);
		Assert.Equal(32, GlobalVariables.house.mainRoom.listOfFloorCellsForRoom.Count);
		Assert.False(Find(Door).activeSelf);
	}

	[Fact]
	public void TheFirstDailyRewardIsCollectedOnce()
	{
		Start("House_01", tutorialDone: true);
		Run("wait 5s");
		// At the first start the reward menu opens with all seven day entries active.
		Assert.True(SC.menuManager.dailyRewardMenu.IsOpen);
		Assert.Equal(7, Enumerable.Range(1, 7).Count(i => Find("Canvas/dailyRewardMenu/Days/Day_" + i).activeSelf));
		// Collecting on day 1 pays 100 coins, stores RewardedDay 1, closes the menu and marks
		// Day_1 as collected.
		Run("press Canvas/dailyRewardMenu DailyRewardManager CollectReward", "wait 3s");
		Assert.Equal(GlobalVariables.startMoney + 100, MoneyManager.Instance.Money);
		Assert.Equal(1, PlayerPrefs.GetInt("RewardedDay"));
		Assert.False(SC.menuManager.dailyRewardMenu.IsOpen);
		Assert.True(Find("Canvas/dailyRewardMenu/Days/Day_1/Collected").activeSelf);

		// An hour later the menu stays shut.
		PlayerPrefs.SetString("RewardedDate", DateTime.Now.AddHours(-1).ToString());
		// RewardedDate now lies one hour back, less than a day.
		Start("House_01");
		Run("wait 5s");
		Assert.False(SC.menuManager.dailyRewardMenu.IsOpen);
	}

	/// <summary>
	/// Both rows start from day 4. After 25 hours the streak goes on to day 5 and pays 600 coins
	/// and 1 gem. After 50 hours it resets to day 1 and pays 100 coins and no gem.
	/// </summary>
	[Theory]
	[InlineData(25, 5, 600, 1)]
	[InlineData(50, 1, 100, 0)]
	public void ADayLaterTheStreakGoesOnTwoDaysLaterItStartsOver(int hoursAgo, int day, int coins, int gems)
	{
		Directory.CreateDirectory(saveDir);
		// The prefs file is written before Start, in key=type:value lines: i for the day number
		// and s for the date string.
		File.WriteAllText(Path.Combine(saveDir, "PlayerPrefs.txt"), "RewardedDay=i:4\nRewardedDate=s:" + DateTime.Now.AddHours(-hoursAgo) + "\n");
		Start("House_01", tutorialDone: true);
		Run("wait 5s", "press Canvas/dailyRewardMenu DailyRewardManager CollectReward", "wait 3s");
		Assert.Equal(day, PlayerPrefs.GetInt("RewardedDay"));
		Assert.Equal(GlobalVariables.startMoney + coins, MoneyManager.Instance.Money);
		Assert.Equal(GlobalVariables.startGems + gems, GemsManager.Instance.Gems);
		// After a further wait the menu must be closed by the collect.
		Run("wait 5s");
		Assert.False(SC.menuManager.dailyRewardMenu.IsOpen);
	}

	[Fact]
	public void PrivacyPolicyShowsItsTextAndOpensTheLinkAndTheMail()
	{
		Start("House_01", tutorialDone: true);
		Run("wait 1s");
		var policy = Find("Canvas/Settings/PrivacyPolicy").GetComponent<PrivacyPolicyLoader>();
		// The panel starts hidden at alpha 0. EnablePanel raises it to 1 and makes it block
		// raycasts.
		Assert.Equal(0, policy.privacyPanel.alpha);
		Run("press Canvas/Settings/PrivacyPolicy PrivacyPolicyLoader EnablePanel");
		Assert.Equal(1, policy.privacyPanel.alpha);
		Assert.True(policy.privacyPanel.blocksRaycasts);
		Assert.Contains("collects no personal data", policy.privacyPolicyText.text);
		// The opened-URL list is cleared, so the comparison below sees only the two URLs the
		// buttons open, in press order.
		Application.openedUrls.Clear();
		Run("press Canvas/Settings/PrivacyPolicy PrivacyPolicyLoader GoToSitePrivacyPolicy",
			"press Canvas/Settings/PrivacyPolicy PrivacyPolicyLoader GoToEmail",
			"press Canvas/Settings/PrivacyPolicy PrivacyPolicyLoader DisablePanel");
		Assert.Equal(new[] { "https://example.com/privacy", "mailto:privacy@example.com" }, Application.openedUrls);
		// DisablePanel brings the alpha back to 0.
		Assert.Equal(0, policy.privacyPanel.alpha);
	}

	[Fact]
	public void AScreenshotIsSavedAndSharedToInstagramOrWithAText()
	{
		Start("House_01", tutorialDone: true);
		// After the capture the image file exists in saveDir and the screenshot menu's sprite is
		// 1024 pixels wide.
		Run("wait 5s", "press ScriptsHolder ScreenShotManager CreateImagesForShare", "wait 10");
		string image = Path.Combine(saveDir, "screenImage.png");
		Assert.True(File.Exists(image));
		Assert.Equal(1024, SC.menuManager.screenShotMenu.transform.Find("Image").GetComponent<UnityEngine.UI.Image>().sprite.texture.width);
		// The Canvas must be active again once the capture is done.
		Assert.True(Find("Canvas").activeSelf);

		// The recorded actions are cleared so each share can be counted. The first target records
		// a Share straight away. The second only opens the text menu, and its Share is recorded
		// when SharePost is pressed.
		ZenvirixCMS.Instance.startedActions.Clear();
		Run("press FacebookManager FacebookManager ShareTo ShareToInstagram");
		Assert.Equal(new[] { "Share" }, ZenvirixCMS.Instance.startedActions);
		Run("press FacebookManager FacebookManager ShareTo ShareToWhatsApp");
		Assert.True(SC.menuManager.textSareMenu.IsOpen);
		Run("press FacebookManager FacebookManager SharePost");
		Assert.Equal(new[] { "Share", "Share" }, ZenvirixCMS.Instance.startedActions);
	}

	[Fact]
	public void ABoughtFloorTileIsLaidThenCopiedToTheRoomAndAWallColourIsBought()
	{
		Start("House_01", tutorialDone: true);
		Run("wait 5s", "press ScriptsHolder MenuManager ClickedOnCategoryBtn",
			"press Canvas/elementCategoryScroll/ScrollRect/Holder/Content/Floors ScrollItem OnCurrentElementCategoryClick Floors",
			"press Canvas/elementScroll/ScrollRect/Holder/Content/Floors_2 ScrollItem OnScrollClick", "wait 1");
		// Buying tile 2 asks question 14. After Ok, 50 coins are paid, material 2 is unlocked, and
		// exactly one cell, the selected one, uses it.
		Assert.Equal(LanguageManager.Instance.questions[14], SC.popUpManager.skipWaitingText.text);
		Run("press ScriptsHolder PopUpManager PopUpClickedOk", "wait 2");
		Room room = GlobalVariables.house.mainRoom;
		Assert.Equal(GlobalVariables.startMoney - 50, MoneyManager.Instance.Money);
		Assert.Contains(2, GlobalVariables.house.unlockedFloorMaterials);
		Assert.Single(room.listOfFloorCellsForRoom, c => c.currentMatID == 2);
		Assert.Same(GlobalVariables.house.currentSelectedFloorCell, room.listOfFloorCellsForRoom.Single(c => c.currentMatID == 2));

		// ColorAll asks question 12; once confirmed, every cell of the main room and startFloorMat
		// become material 2.
		Run("tap EditElementButtons/ColorAll", "wait 1");
		Assert.StartsWith(LanguageManager.Instance.questions[12], SC.popUpManager.question.text);
		Run("press ScriptsHolder PopUpManager PopUpClickedOk", "wait 1");
		Assert.All(room.listOfFloorCellsForRoom, c => Assert.Equal(2, c.currentMatID));
		Assert.Equal(2, room.startFloorMat);

		Run("press ScriptsHolder MenuManager ClickedOnCategoryBtn",
			"press Canvas/elementCategoryScroll/ScrollRect/Holder/Content/Walls ScrollItem OnCurrentElementCategoryClick Walls",
			"press Canvas/elementScroll/ScrollRect/Holder/Content/Walls_2 ScrollItem OnScrollClick", "wait 1",
			"press ScriptsHolder PopUpManager PopUpClickedOk", "wait 2");
		// The wall colour needs two confirmations, the second at the popup showing question 10.
		// Spending reaches 150 in total, so after the tile's 50 the colour costs 100.
		Assert.StartsWith(LanguageManager.Instance.questions[10], SC.popUpManager.matText.text);
		Run("press ScriptsHolder PopUpManager PopUpClickedOk", "wait 1");
		Assert.Equal(GlobalVariables.startMoney - 150, MoneyManager.Instance.Money);
		Assert.Equal(2, room.currentWallMat);
	}

	[Fact]
	public void APlacedElementIsRotatedThenSoldForHalfItsPrice()
	{
		// The placed copy takes the catalogue name with the suffix _1 under CreatedElements.
		const string plant = Floor + "CreatedElements/Plant_01_1";
		Start("House_01", tutorialDone: true);
		Run("wait 5s", "press ScriptsHolder MenuManager ClickedOnCategoryBtn",
			"press Canvas/elementCategoryScroll/ScrollRect/Holder/Content/Decorations ScrollItem OnCurrentElementCategoryClick Decorations",
			"press Canvas/elementScroll/ScrollRect/Holder/Content/Plant_01 ScrollItem OnScrollClick",
			"press ScriptsHolder EditElementManager OkBtnPressed", "wait 1s",
			"press ScriptsHolder MenuManager ClickedOnCategoryBtn", "wait 1s",
			"tap " + plant, "wait 1s", "tap EditElementButtons/Rotate", "wait 1s", "tap EditElementButtons/Ok", "wait 1s");
		var elements = GlobalVariables.house.listOfFloors[0].listOfElements;
		// The placed plant shows itself, not the catalogue's model in the pool.
		Assert.True(Find(plant).GetComponent<Animator>().GetBool("Show"));
		Assert.False(Find("3DScene/House/ObjectsPool/Plant_01").GetComponent<Animator>().GetBool("Show"));
		// One Rotate tap turns the plant by 90 degrees, both in its stored rotation and in its
		// transform.
		Assert.Equal(90, elements.Single(e => e.category == "Decorations").GetCorrectRotation());
		Assert.Equal(90, Mathf.RoundToInt(Find(plant).transform.eulerAngles.y));
		// The plant costs 50.
		Assert.Equal(GlobalVariables.startMoney - 50, MoneyManager.Instance.Money);

		Run("press ScriptsHolder MenuManager ClickedOnCategoryBtn", "wait 1s", "tap " + plant, "wait 1s", "tap EditElementButtons/Remove", "wait 1");
		// Removing refunds half the price: 50 spent, 25 returned.
		Assert.Equal(GlobalVariables.startMoney - 50 + 25, MoneyManager.Instance.Money);
		Assert.DoesNotContain(elements, e => e.category == "Decorations");
		Assert.Throws<ArgumentException>(() => Find(plant));
	}

	[Fact]
	public void AFinishedQuestIsCollectedAndAnotherSkippedForAGem()
	{
		Start("House_01", tutorialDone: true);
		Run("wait 5s");
		var quests = SC.questManager.listOfActiveQuests;
		Quest done = quests[0], skipped = quests[1];
		// Its sub-quests done, as a finished buy/learn/order marks them.
		done.listOfSubQuests.ForEach(s => s.finished = true);
		// IsFinishedQuest is called directly so the quest's finished state is taken up before the
		// quest menu opens.
		SC.questManager.IsFinishedQuest();
		int money = MoneyManager.Instance.Money, gems = GemsManager.Instance.Gems;
		Run("press ScriptsHolder MenuManager ShowMenu Canvas/questMenu", "wait 1s");
		Assert.True(SC.questManager.collectBtn.activeSelf);
		Run("press Canvas/questMenu/CollectBtn Button Press", "wait 1");
		// Collecting pays the quest's money and gems and removes the quest from the active list.
		// The list still holds 2, whether or not another quest has replaced it.
		Assert.Equal(money + done.money, MoneyManager.Instance.Money);
		Assert.Equal(gems + done.gems, GemsManager.Instance.Gems);
		Assert.DoesNotContain(done, quests);
		Assert.Equal(2, quests.Count);

		gems = GemsManager.Instance.Gems;
		// The entry path is name_id, quoted so that it reaches the press command as one argument.
		Run("press \"Canvas/questScroll/ScrollRect/Holder/Content/" + skipped.name + "_" + skipped.id + "\" ScrollItem OnQuestClick",
			"press Canvas/questMenu/SkipBtn Button Press", "wait 1");
		Assert.Equal(LanguageManager.Instance.questions[11], SC.popUpManager.question.text.Trim());
		Run("press ScriptsHolder PopUpManager PopUpClickedOk", "wait 1");
		// Skipping asks question 11, costs one gem and removes the quest, and the active list
		// keeps 2 entries.
		Assert.Equal(gems - 1, GemsManager.Instance.Gems);
		Assert.DoesNotContain(skipped, quests);
		Assert.Equal(2, quests.Count);
	}

	[Fact]
	public void AStorageSlotIsUnlockedForTwoGems()
	{
		const string content = "Canvas/orderedClothesScroll/ScrollRect/Holder/Content/";
		Start("House_01", tutorialDone: true);
		Run("wait 5s", "press ScriptsHolder MenuManager OpenOrderedClothesScroll True", "wait 1");
		// Before the purchase, FreeSlot_3 does not exist.
		Assert.Throws<ArgumentException>(() => Find(content + "FreeSlot_3"));
		Run("press " + content + "BuySlot ScrollItem OnBuyNewSlotClick", "wait 1");
		// Buying a slot asks question 4, costs 2 gems, brings the unlocked count to 4 and shows
		// FreeSlot_3.
		Assert.StartsWith(LanguageManager.Instance.questions[4], SC.popUpManager.question.text);
		Run("press ScriptsHolder PopUpManager PopUpClickedOk", "wait 1");
		Assert.Equal(GlobalVariables.startGems - 2, GemsManager.Instance.Gems);
		Assert.Equal(4, SC.storageManager.numOfUnlockedSlots);
		Assert.True(Find(content + "FreeSlot_3").activeSelf);
	}

	[Fact]
	public void AStockedRacksClothesAreSoldAtHalfPrice()
	{
		// The rack stocked with four of order 1 (sell price 12), before the first shopper comes (2 s at the earliest).
		StartWithStockedRack(4);
		RackManager rack = SC.storageManager.listOfRacks.Single().refToRackManager;
		Assert.Equal(4, rack.countOfClothes);
		int money = MoneyManager.Instance.Money;
		// A Try step for the same dress: selling counts down Sell steps only.
		var tryOn = new SubQuest { typeOfQuest = QuestType.Try, catToBuyOrderLearn = "Dresses", idToBuyOrderLearn = 1, countToBuyOrderLearn = 1 };
		SC.questManager.listOfActiveQuests[0].listOfSubQuests.Add(tryOn);

		Run("press " + Floor + "CreatedElements/" + rack.name + " RackManager SellAllClothes", "wait 1");
		// Selling everything asks question 13 before any money moves.
		Assert.StartsWith(LanguageManager.Instance.questions[13], SC.popUpManager.question.text);
		Run("press ScriptsHolder PopUpManager PopUpClickedOk", "wait 1");
		// The sale pays half: sell price 12 times 4 clothes, divided by 2, gives 24.
		Assert.Equal(money + 12 * 4 / 2, MoneyManager.Instance.Money);
		Assert.Equal(0, rack.countOfClothes);
		// The rack is left with no order, and the Try sub-quest stays unfinished.
		Assert.Null(rack.currentOrder);
		Assert.False(tryOn.finished);
	}

	[Fact]
	public void ACarDrivesTheRoadAndAnotherTakesItAfter()
	{
		Start("House_01", tutorialDone: true);
		// After 15 seconds the first child under Street/Cars is the car that is followed.
		Run("wait 15s");
		Transform car = Find("Street/Cars").transform.GetChild(0);
		float x = car.position.x;
		Run("wait 5s");
		// In 5 more seconds its x grows by at least 1 and stays at or below 60, while z stays at
		// -60 to three decimal places.
		Assert.InRange(car.position.x, x + 1, 60);
		Assert.Equal(-60, car.position.z, 3);
		// Near End the car leaves the road to the next one (5 to 14 s later).
		Run("wait 40s");
		// Unity's overloaded == makes a destroyed object compare equal to null.
		Assert.True(car == null);
		Transform next = Find("Street/Cars").transform.GetChild(0);
		Assert.Equal(-60, next.position.z, 3);
		// The next car runs on the same lane at z -60, with x between -40 and 55.
		Assert.InRange(next.position.x, -40, 55);
	}

	[Fact]
	public void ADesignedDressIsTriedOnTheAvatar()
	{
		Start("House_01", tutorialDone: true);
		const string store = "press Canvas/ordersCategoryScrollChangeClothes/ScrollRect/Holder/Content/Bella ScrollItem OnCurrentOrderCategoryClickChangeClothes";
		const string dress = "press Canvas/ordersScrollChangeClothes/ScrollRect/Holder/Content/Order_1 ScrollItem OnScrollClick";
		// The Summer Dress (20 s), then the Office Dress (30 s) of the other store while the first is designed.
		Run("wait 5s", "press ScriptsHolder HumanManager ClickedOnEditHumanBtn", "wait 1s", store, dress, "press ScriptsHolder PopUpManager PopUpClickedOk",
			"press Canvas/ordersCategoryScrollChangeClothes/ScrollRect/Holder/Content/Chic ScrollItem OnCurrentOrderCategoryClickChangeClothes",
			"press Canvas/ordersScrollChangeClothes/ScrollRect/Holder/Content/Order_3 ScrollItem OnScrollClick", "press ScriptsHolder PopUpManager PopUpClickedOk", "wait 32s");
		// After 32 seconds both dresses (20 s and 30 s) are learned, listed in the order they were
		// ordered.
		Assert.Equal(new[] { "Summer Dress", "Office Dress" }, SC.storageManager.listOfLearningClothesInStorage.Select(o => o.nameOfOrder));
		Assert.All(SC.storageManager.listOfLearningClothesInStorage, o => Assert.True(o.learned));
		Assert.DoesNotContain(GlobalVariables.dicOfClothOredersByStores["Bella"], o => o.XML_ID == 3);
		// Designing keeps the avatar in edit mode with no clothes on it yet.
		Assert.True(SC.humanManager.editHuman);
		Assert.Empty(SC.humanManager.listOfUsedClothes);
		// Picking the learned Summer Dress again and confirming puts XML_ID 1 on the avatar.
		Run(store, dress, "wait 2", "press ScriptsHolder PopUpManager PopUpClickedOk", "wait 1s");
		Assert.Contains(SC.humanManager.listOfUsedClothes, o => o.XML_ID == 1);
	}
}
