using System.Linq;
using Xunit;

/// <summary>A played shop, quit, comes back the same on the next start (Parser restoring what SaveManager wrote).</summary>
public class SaveTests : GameTest
{
	/// <summary>The state without the clock, the open menus and the shoppers walking in.</summary>
	static string WithoutClock(string state) { return string.Join("\n", state.Split('\n').Skip(1).Where(l => !l.StartsWith("tutorial ") && !l.StartsWith("customers "))); }

	[Fact]
	public void PlayedShopComesBackTheSameAfterQuit()
	{
		Start("House_01", tutorialDone: true);
		Run("wait 5s",
			"press ScriptsHolder MenuManager ClickedOnCategoryBtn",
			"press Canvas/elementCategoryScroll/ScrollRect/Holder/Content/Racks ScrollItem OnCurrentElementCategoryClick Racks",
			"press Canvas/elementScroll/ScrollRect/Holder/Content/Rack_01 ScrollItem OnScrollClick",
			"press ScriptsHolder EditElementManager OkBtnPressed",
			"press ScriptsHolder HumanManager ClickedOnEditHumanBtn", "wait 3s",
			"press Canvas/ordersCategoryScrollChangeClothes/ScrollRect/Holder/Content/Bella ScrollItem OnCurrentOrderCategoryClickChangeClothes", "wait 1s",
			"press Canvas/ordersScrollChangeClothes/ScrollRect/Holder/Content/Order_1 ScrollItem OnScrollClick", "wait 1",
			"press ScriptsHolder PopUpManager PopUpClickedOk", "wait 1");
		string before = WithoutClock(Run("state"));
		Assert.Contains("designing Dresses 1", before);
		Assert.Contains("element Rack_01", before);
		Run("quit");

		Start("House_01");
		string after = WithoutClock(Run("wait 5s", "state"));
		Assert.Equal(before, after);
	}
}
