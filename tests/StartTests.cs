/*
 * Starts the Loading scene and checks that it switches to House_01 within five frames, then starts
 * House_01 directly and checks the state text that Run returns, the tutorial's welcome menu and
 * the loaded rack list.
 */
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void LoadingOpensTheShop()
	{
		Start("Loading");
		Run("wait 5");
		Assert.Equal("House_01", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void ShopStartsWithCatalogueFlyInAndFirstTutorialStep()
	{
		Start("House_01");
		string state = Run("wait 5s", "state");
		Assert.Contains("tutorial Wellcome", state);
		Assert.Contains("camera in place", state);
		Assert.True(GlobalVariables.dicOfListOfHouseElements["Racks"].Count > 0);
		Assert.True(SC.tutorialManager.wellcomeMenu.gameObject.activeSelf);
	}
}
