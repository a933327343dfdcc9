using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The game built as its Android player (UNITY_ANDROID): the share hands the screenshot to the
/// player activity, and the sell-out notification sent at a quit is cancelled at the next start.</summary>
public class AndroidTests : GameTest
{
	const string Activity = "com.unity3d.player.UnityPlayer.currentActivity";

	string Screenshot { get { return Path.Combine(saveDir, "screenImage.png"); } }

	void TakeScreenshot()
	{
		Start("House_01", tutorialDone: true);
		Run("wait 5s", "press ScriptsHolder ScreenShotManager CreateImagesForShare", "wait 10");
		Assert.True(File.Exists(Screenshot));
		AndroidJavaObject.calls.Clear();
	}

	[Fact]
	public void AShareToWhatsAppOpensTheScreenshotMenuAndHandsTheActivityThePathAndTheTypedMessage()
	{
		TakeScreenshot();
		Run("press FacebookManager FacebookManager ShareTo ShareToWhatsApp");
		Assert.True(SC.menuManager.textSareMenu.IsOpen);
		Assert.False(SC.menuManager.screenShotMenu.gameObject.activeSelf);
		// The message as typed into the text menu's field.
		Run("press Canvas/textSareMenu/InputField InputField set_text \"Look at my shop\"",
			"press FacebookManager FacebookManager SharePost");

		Assert.True(SC.menuManager.screenShotMenu.IsOpen);
		object[] call = Assert.Single(AndroidJavaObject.calls);
		Assert.Equal(new object[] { Activity, "ShareToWhatsApp", Screenshot, "Look at my shop" }, call);
	}

	[Fact]
	public void AShareToInstagramHandsTheActivityOnlyThePath()
	{
		TakeScreenshot();
		Run("press FacebookManager FacebookManager ShareTo ShareToInstagram");

		object[] call = Assert.Single(AndroidJavaObject.calls);
		Assert.Equal(new object[] { Activity, "ShareToInstagram", Screenshot, "" }, call);
		Assert.False(SC.menuManager.screenShotMenu.gameObject.activeSelf);
	}

	[Fact]
	public void TheSellOutNotificationSentAtAQuitIsCancelledAtTheNextStart()
	{
		StartWithStockedRack(4);
		Assert.Equal(4, SC.storageManager.listOfRacks.Single().refToRackManager.countOfClothes);
		AndroidExtension.calls.Clear();
		// The game's exit: the back button with no menu open (MenuManager.ShowPreviousMenu), then the quit.
		Run("key Escape", "quit");
		object[] sent = Assert.Single(AndroidExtension.calls);
		Assert.Equal("sendNotification", sent[0]);
		Assert.Equal(LanguageManager.Instance.notificationSell, sent[1]);
		int id = (int)sent[3];

		AndroidExtension.calls.Clear();
		Start("House_01");
		Run("wait 1s");
		Assert.Equal(new object[] { "cancelNotification", id }, Assert.Single(AndroidExtension.calls));
	}
}
