/*
 * Each test starts House_01 on a fresh save folder, drives the shop with typed lines through Run
 * (which fails on any exception the game reports), then reads the MoneyManager, GemsManager and
 * ExperienceManager singletons. Expected values are built from GlobalVariables' start amounts and
 * pack tables, so they follow the data rather than fixed numbers. BuyRegister is the shared
 * purchase path, and the restart test quits and starts again on the same save folder to read the
 * balances back.
 */
using System.IO;
using InApp;
using Xunit;

/// <summary>Coins, gems and experience through their callers in the shop.</summary>
public class BalanceTests : GameTest
{
	/// <summary>
	/// Four steps of a purchase: open the category menu, pick the register category, pick
	/// CashRegister_01, confirm. They are joined with '\n' so Lines can split them back into
	/// separate Run arguments.
	/// </summary>
	const string BuyRegister =
		"press ScriptsHolder MenuManager ClickedOnCategoryBtn\n" +
		"press Canvas/elementCategoryScroll/ScrollRect/Holder/Content/CashRegisters ScrollItem OnCurrentElementCategoryClick CashRegisters\n" +
		"press Canvas/elementScroll/ScrollRect/Holder/Content/CashRegister_01 ScrollItem OnScrollClick\n" +
		"press ScriptsHolder EditElementManager OkBtnPressed";

	/// <summary>
	/// Splits on '\n' alone; BuyRegister holds no '\r', so no line keeps a trailing carriage
	/// return.
	/// </summary>
	string[] Lines(string s) { return s.Split('\n'); }

	[Fact]
	public void BuyingAnElementTakesItsPriceAndGivesItsExperience()
	{
		Start("House_01", tutorialDone: true);
		Run("wait 5s");
		Run(Lines(BuyRegister));
		Assert.Equal(GlobalVariables.startMoney - 300, MoneyManager.Instance.Money);
		Assert.Equal(30, ExperienceManager.Instance.Experience);
		Assert.Equal(2, SC.storageManager.listOfCashRegisters.Count);
	}

	[Fact]
	public void AnElementTooDearTakesNothingAndOpensTheCoinShop()
	{
		Directory.CreateDirectory(saveDir);
		// Written before Start, which only appends the tutorial line, so the money line survives
		// and the shop opens with 100 coins.
		File.WriteAllText(Path.Combine(saveDir, "PlayerPrefs.txt"), "Money=i:100\n");
		Start("House_01", tutorialDone: true);
		Run("wait 5s");
		Run(Lines(BuyRegister));
		Assert.Equal(100, MoneyManager.Instance.Money);
		// The register still gets a storage entry at index 1, but it stays unpurchased, and the
		// customers manager's list keeps only the one register already there.
		Assert.False(SC.storageManager.listOfCashRegisters[1].purchased);
		Assert.Single(SC.customersManger.listOfCashRegisters);
		Assert.True(SC.menuManager.transferMoneyMenu.gameObject.activeSelf);
	}

	[Fact]
	public void EnoughExperienceRaisesTheLevelWithTheLevelUpScreenAndNewQuests()
	{
		Start("House_01", tutorialDone: true);
		Run("wait 5s");
		int quests = SC.questManager.listOfActiveQuests.Count;
		// Level 1's threshold plus 7 crosses into level 2 and carries the extra over: with a
		// threshold of 100, 107 experience gives level 2 with 7 left.
		ExperienceManager.Instance.AddExperience(GlobalVariables.listOfLevels[0].exp + 7, "Test", "Test");
		Run("wait 2");
		Assert.Equal(2, ExperienceManager.Instance.Level);
		Assert.Equal(7, ExperienceManager.Instance.Experience);
		Assert.True(SC.menuManager.levelUpMenu.gameObject.activeSelf);
		Assert.Equal(GlobalVariables.listOfLevels[1].numOfQuests, SC.questManager.listOfActiveQuests.Count);
		Assert.True(SC.questManager.listOfActiveQuests.Count > quests);
	}

	[Fact]
	public void CoinPackWithGemsWatchedVideoAndUnpaidGemPack()
	{
		Start("House_01", tutorialDone: true);
		Run("wait 5s");
		Run("press Canvas/transferMoneyMenu PopUpCoinsScript AddCoins 1");
		Assert.Equal(GlobalVariables.startMoney + GlobalVariables.moneyAmounts[1], MoneyManager.Instance.Money);
		Assert.Equal(GlobalVariables.startGems - GlobalVariables.moneyCost[1], GemsManager.Instance.Gems);
		// A watched video adds exactly one gem.
		Run("press ScriptsHolder MenuManager SkipWaitingAddGem False");
		Assert.Equal(GlobalVariables.startGems - GlobalVariables.moneyCost[1] + 1, GemsManager.Instance.Gems);
		// No payment is queued yet, so this purchase adds nothing. PayNextPurchase lets only the
		// next one through.
		Run("press Canvas/popUpBuyGems PopUpGemsMenu AddGems 2");
		Assert.Equal(GlobalVariables.startGems - GlobalVariables.moneyCost[1] + 1, GemsManager.Instance.Gems);
		InAppStore.PayNextPurchase();
		Run("press Canvas/popUpBuyGems PopUpGemsMenu AddGems 2");
		Assert.Equal(GlobalVariables.startGems - GlobalVariables.moneyCost[1] + 1 + GlobalVariables.gemsAmounts[2], GemsManager.Instance.Gems);
	}

	[Fact]
	public void TooFewGemsBuyNoCoinPack()
	{
		Start("House_01", tutorialDone: true);
		Run("wait 5s");
		// Relies on pack 3 costing more gems than the start gives, so neither balance moves.
		Run("press Canvas/transferMoneyMenu PopUpCoinsScript AddCoins 3");
		Assert.Equal(GlobalVariables.startMoney, MoneyManager.Instance.Money);
		Assert.Equal(GlobalVariables.startGems, GemsManager.Instance.Gems);
	}

	[Fact]
	public void BalancesComeBackAfterARestart()
	{
		Start("House_01", tutorialDone: true);
		Run("wait 5s");
		Run(Lines(BuyRegister));
		// The quit must save both the bought register and the coin pack. The next Start reuses the
		// save, which already has the tutorial finished.
		Run("press Canvas/transferMoneyMenu PopUpCoinsScript AddCoins 0", "quit");
		Start("House_01");
		Run("wait 5s");
		Assert.Equal(GlobalVariables.startMoney - 300 + GlobalVariables.moneyAmounts[0], MoneyManager.Instance.Money);
		Assert.Equal(GlobalVariables.startGems - GlobalVariables.moneyCost[0], GemsManager.Instance.Gems);
		Assert.Equal(30, ExperienceManager.Instance.Experience);
	}
}
