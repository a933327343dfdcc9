/*
 * Drives the dress designer scene through Run commands and checks the carousel cards laid out
 * under 3DScroll/ScrollHolder, named DressPart_ plus an index. Each test resets the selection
 * first, then refreshes the carousel for one dress part.
 */
using DressDesigner;
using UnityEngine;
using Xunit;

/// <summary>The Dress Designer's carousel and its materials.</summary>
public class Issue23Tests : GameTest
{
	const string Cards = "3DScroll/ScrollHolder/DressPart_";

	/// <summary>
	/// Every test starts here. The scene gets a wait before ResetSelection and another wait after
	/// it, before any carousel is refreshed.
	/// </summary>
	void StartDesign()
	{
		Start("DressDesigner");
		Run("wait 10", "press ScriptsHolder ModelMenager ResetSelection", "wait 5");
	}

	[Fact]
	public void MaterialCopyLeavesTheNamedMaterialsForTheNextPick()
	{
		StartDesign();
		Run("press ScriptsHolder MaterialMenager IntantiateMaterial Background");
		// There is no assertion here: the test passes if copying the Background material and then
		// tapping bottom card 1 raises nothing.
		Run("press ScriptsHolder ModelMenager Refresh3DSrolls DressBottoms", "wait 15", "tap " + Cards + "1", "wait 10");
	}

	[Fact]
	public void RightSleeveCardsShowTheirMaps()
	{
		StartDesign();
		Run("press ScriptsHolder ModelMenager Refresh3DSrolls DressRightSleeves", "wait 15");
		// Cards 0 to 2 each need a main texture on their model's shared material.
		for (int i = 0; i < 3; i++)
			Assert.NotNull(Find(Cards + i + "/ModelHolder/Model").GetComponent<MeshRenderer>().sharedMaterial.mainTexture);
	}

	[Fact]
	public void WithAdsTheLastEntryOfTheListWithAdsHasItsCard()
	{
		StartDesign();
		// The ad service has handed one ad view to the pool, and the sleeve list with ads holds one.
		var ads = new GameObject("Ads").AddComponent<DressDesigner.FacebookNativeManager>();
		Run("wait 1");
		ads.SetNativeAdBtn(new GameObject("NATIVE_0"));
		Sleeve ad = new Sleeve();
		ad.name = "NATIVE";
		GlobalVariables.dress.dressTop.listRightSleevesWithNative.Insert(1, ad);
		Run("press ScriptsHolder ModelMenager Refresh3DSrolls DressRightSleeves", "wait 15");
		// After one ad entry is inserted at index 1, card 3's Background must be active and its ID
		// label must read 2.
		Assert.True(Find(Cards + "3/Background").activeSelf);
		Assert.Equal("2", Find(Cards + "3/ID").GetComponent<TextMesh>().text);
	}
}
