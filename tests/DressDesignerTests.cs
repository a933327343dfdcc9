/*
 * Drives the Dress Designer scene with taps, drags and presses. DesignAndSave builds one design,
 * saves it to a store and returns the order id from ModelMenager.currentOrder. Results are read
 * from GlobalVariables.dress, the per-store order table, listSaveItem and ClothOrders.xml in the
 * test's data copy. LoadButton opens the Load menu and refreshes it, so each saved design has a
 * Button_<id> to press. The first test then starts House_01 on the same folders to find the design
 * among the shop's clothes.
 */
using System.IO;
using System.Linq;
using DressDesigner;
using UnityEngine;
using Xunit;

/// <summary>The Dress Designer: a dress put together, saved to a store, listed, loaded back and deleted.</summary>
public class DressDesignerTests : GameTest
{
	string Orders { get { return Path.Combine(dataDir, "Resources/XML/ClothOrders.xml"); } }

	void Pick(string scroll, int card)
	{
		// Switches the 3D carousel to a category, then taps the given card; the waits let the
		// carousel rebuild and the pick apply.
		Run("press ScriptsHolder ModelMenager Refresh3DSrolls " + scroll, "wait 15", "tap 3DScroll/ScrollHolder/DressPart_" + card, "wait 10");
	}

	/// <summary>A new design with a top, a bottom and its colours and pattern (tiled 4), a ribbon and a
	/// rhinestone dragged against it, saved to the store ("" = a standard design); returns its id.</summary>
	int DesignAndSave(string store = "Bella")
	{
		Start("DressDesigner");
		// Clears any earlier selection so the design starts from no parts.
		Run("wait 10", "press ScriptsHolder ModelMenager ResetSelection", "wait 5");
		// A drag along the colour carousel's strip brings colours 5 and 6 onto the first two cards.
		Run("press ScriptsHolder ModelMenager Refresh3DSrolls RedColor", "wait 15", "drag 900 216 684 216", "wait 30");
		// Checks that colour 6 is now on a visible card.
		Assert.Contains(Find("3DScroll/ScrollHolder").GetComponentsInChildren<ScrollItem>(false), c => c.transform.Find("ID").GetComponent<TextMesh>().text == "6");
		Pick("DressTops", 2);
		Pick("DressBottoms", 1);
		Pick("RedColor", 3);
		Pick("Pattern", 2);
		Assert.True(Find("Canvas/EditMaterialDress/TileHolder").activeSelf);
		// Sets the pattern's tiling to 4, which the load test later reads back as currentTile.
		Run("press 3DScroll/ScrollHolder/DressPart_0 ScrollItem ChangedTile 4", "wait 5");
		Pick("Ribbons", 1);
		// Tapping the top places the picked ribbon, leaving exactly one accessory.
		Run("tap DressModel/DressTop", "wait 10");
		Assert.Single(GlobalVariables.dress.lisOfAccessories);
		// A rhinestone put beside the ribbon and dragged across it stops on it, then moves off.
		Pick("Rhinestones", 0);
		Run("tap 540 430", "wait 5", "drag 540 430 740 430 20", "wait 5");
		Accessories stone = GlobalVariables.dress.lisOfAccessories[1];
		MeshRenderer look = stone.refToModel.transform.Find("Model").GetComponent<MeshRenderer>();
		Assert.StartsWith("WrongPosition", look.sharedMaterial.name);
		// The stone stopped near x = 0, within ±0.05, rather than following the drag across.
		Assert.InRange(stone.refToModel.transform.position.x, -0.05f, 0.05f);
		// The screen command returns the stone's current screen position, trimmed so it can start
		// the next drag line.
		Run("drag " + Run("screen DressModel/Accessories/" + stone.refToModel.name + "/Model").Trim() + " 500 430 20", "wait 5");
		Assert.False(stone.stopMove);
		Assert.DoesNotContain("WrongPosition", look.sharedMaterial.name);
		// Sets the design time to 1, opens the shops menu and saves to the given store. The long
		// wait lets the save finish before the id is read.
		Run("press Canvas/OrderPanel/DesignTime InputField set_text 1", "press ScriptsHolder ModelMenager OpenShopsMenu True", "press ScriptsHolder ModelMenager SaveToShop " + store, "wait 30");
		return Find("ScriptsHolder").GetComponent<ModelMenager>().currentOrder.XML_ID;
	}

	string LoadButton(int id)
	{
		Run("press ScriptsHolder MenuMenager ShowMenu Canvas/Load", "wait 5", "press 3DScroll/ScrollHolder ScrollMenager RefreshLoad", "wait 5");
		return "Canvas/Load/Panel/Holder/ScrollRect/Content/Button_" + id;
	}

	[Fact]
	public void SavedDesignLoadsBackTheSameAndIsAmongTheShopsClothes()
	{
		int id = DesignAndSave();
		// Values are captured before the reset so the load can be compared against them.
		Pattern look = GlobalVariables.dress.dressBottom.refToDressMat;
		int bottom = GlobalVariables.dress.dressBottom.id, red = look.color1.id, pattern = look.id;
		Accessories ribbon = GlobalVariables.dress.lisOfAccessories[0];
		int ribbonId = ribbon.id;
		Vector3 ribbonAt = ribbon.refToModel.transform.position;
		Assert.Equal(2, GlobalVariables.dress.dressTop.id);
		ClothesOrder order = GlobalVariables.dicOfClothOredersByStores["Bella"].Single(o => o.XML_ID == id);
		Assert.Equal(5, order.desingOfParts.Count);
		Assert.Contains("<Order id=\"" + id + "\"", File.ReadAllText(Orders));

		// Resetting first ensures the load is what brings the top back, not leftover state.
		Run("press ScriptsHolder ModelMenager ResetSelection", "wait 5");
		Assert.NotEqual(2, GlobalVariables.dress.dressTop.id);
		Run("press " + LoadButton(id) + " ScrollItem OnLoadClick", "wait 10");
		Assert.Equal(2, GlobalVariables.dress.dressTop.id);
		Assert.Equal(bottom, GlobalVariables.dress.dressBottom.id);
		Assert.Equal(red, GlobalVariables.dress.dressBottom.refToDressMat.color1.id);
		Assert.Equal(pattern, GlobalVariables.dress.dressBottom.refToDressMat.id);
		Assert.Equal(4, GlobalVariables.dress.dressBottom.refToDressMat.currentTile);
		Assert.Equal(2, GlobalVariables.dress.lisOfAccessories.Count);
		Accessories loaded = GlobalVariables.dress.lisOfAccessories[0];
		Assert.Equal(ribbonId, loaded.id);
		// The ribbon's position must come back exactly, not just its id.
		Assert.Equal(ribbonAt, loaded.refToModel.transform.position);
		// Every listed design button must show a store logo sprite.
		foreach (Transform b in Find("Canvas/Load/Panel/Holder/ScrollRect/Content").transform)
			if (b.name.StartsWith("Button_")) Assert.NotNull(b.Find("Holder/StoreLogo/Logo").GetComponent<UnityEngine.UI.Image>().sprite);

		// In the shop it is learned, then tried on.
		Start("House_01", true);
		Run("wait 2s");
		Assert.Contains(GlobalVariables.dicOfClothOredersByStores["Bella"], o => o.XML_ID == id && o.nameOfOrder == order.nameOfOrder);
		string[] pick = { "press ScriptsHolder HumanManager ClickedOnEditHumanBtn", "press Canvas/ordersCategoryScrollChangeClothes/ScrollRect/Holder/Content/Bella ScrollItem OnCurrentOrderCategoryClickChangeClothes",
			"press Canvas/ordersScrollChangeClothes/ScrollRect/Holder/Content/Order_" + id + " ScrollItem OnScrollClick", "press ScriptsHolder PopUpManager PopUpClickedOk" };
		Run(pick);
		Run("wait 3s");
		// The same pick sequence runs a second time after a 3 s wait, and the assertion follows
		// that second pass.
		Run(pick);
		Assert.Equal(id, SC.humanManager.currentClothes.XML_ID);
	}

	[Fact]
	public void EditedShippedOrderSavesWithItsPopUpAndThumbnail()
	{
		Start("DressDesigner");
		Run("wait 10");
		// Loads the shipped order 2, types a new price of 300 and saves it in place.
		Run("press " + LoadButton(2) + " ScrollItem OnLoadClick", "wait 10", "press Canvas/OrderPanel/Price InputField set_text 300", "press ScriptsHolder ModelMenager SaveCurrentOrder", "wait 30");
		Assert.True(Find("Canvas/PopUp").activeSelf);
		Assert.True(File.Exists(Path.Combine(dataDir, "Resources/OrderThumbs/Dresses/Order_2.png")));
		// The order keeps its id, name and store, and only buyPrice changes to 300.
		Assert.Contains("id=\"2\" category=\"Dresses\" type=\"Dresses\" name=\"Evening Gown\" store=\"0\" buyPrice=\"300\"", File.ReadAllText(Orders));
	}

	[Theory]
	[InlineData("Bella")]
	[InlineData("\"\"")]
	public void DeletedDesignLeavesTheStoreAndTheOrdersFile(string store)
	{
		int id = DesignAndSave(store);
		Run("press " + LoadButton(id) + " ScrollItem RemoveSavedDesign", "wait 5");
		// The design must leave the saved list, Bella's orders and the file. The last check
		// confirms the carousel still exists after the removal.
		Assert.DoesNotContain(GlobalVariables.listSaveItem, s => s.indexName == id);
		Assert.DoesNotContain(GlobalVariables.dicOfClothOredersByStores["Bella"], o => o.XML_ID == id);
		Assert.DoesNotContain("<Order id=\"" + id + "\"", File.ReadAllText(Orders));
		Assert.NotNull(GameObject.Find("3DScroll/ScrollHolder"));
	}
}
