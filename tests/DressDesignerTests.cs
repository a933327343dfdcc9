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
		Run("press ScriptsHolder ModelMenager Refresh3DSrolls " + scroll, "wait 15", "tap 3DScroll/ScrollHolder/DressPart_" + card, "wait 10");
	}

	/// <summary>A new design with a top, a bottom and its colours and pattern, saved to "Bella"; returns its id.</summary>
	int DesignAndSave()
	{
		Start("DressDesigner");
		Run("wait 10", "press ScriptsHolder ModelMenager ResetSelection", "wait 5");
		Pick("DressTops", 2);
		Pick("DressBottoms", 1);
		Pick("RedColor", 3);
		Pick("Pattern", 2);
		Pick("Ribbons", 1);
		Run("tap DressModel/DressTop", "wait 10");
		Assert.Single(GlobalVariables.dress.lisOfAccessories);
		Run("press ScriptsHolder ModelMenager OpenShopsMenu True", "press ScriptsHolder ModelMenager SaveToShop Bella", "wait 30");
		return GlobalVariables.listSaveItem.Max(s => s.indexName);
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
		Pattern look = GlobalVariables.dress.dressBottom.refToDressMat;
		int bottom = GlobalVariables.dress.dressBottom.id, red = look.color1.id, pattern = look.id;
		Accessories ribbon = GlobalVariables.dress.lisOfAccessories[0];
		int ribbonId = ribbon.id;
		Vector3 ribbonAt = ribbon.refToModel.transform.position;
		Assert.Equal(2, GlobalVariables.dress.dressTop.id);
		ClothesOrder order = GlobalVariables.dicOfClothOredersByStores["Bella"].Single(o => o.XML_ID == id);
		Assert.Equal(5, order.desingOfParts.Count);
		Assert.Contains("<Order id=\"" + id + "\"", File.ReadAllText(Orders));

		Run("press ScriptsHolder ModelMenager ResetSelection", "wait 5");
		Assert.NotEqual(2, GlobalVariables.dress.dressTop.id);
		Run("press " + LoadButton(id) + " ScrollItem OnLoadClick", "wait 10");
		Assert.Equal(2, GlobalVariables.dress.dressTop.id);
		Assert.Equal(bottom, GlobalVariables.dress.dressBottom.id);
		Assert.Equal(red, GlobalVariables.dress.dressBottom.refToDressMat.color1.id);
		Assert.Equal(pattern, GlobalVariables.dress.dressBottom.refToDressMat.id);
		Accessories loaded = Assert.Single(GlobalVariables.dress.lisOfAccessories);
		Assert.Equal(ribbonId, loaded.id);
		Assert.Equal(ribbonAt, loaded.refToModel.transform.position);

		Start("House_01");
		Run("wait 2");
		Assert.Contains(GlobalVariables.dicOfClothOredersByStores["Bella"], o => o.XML_ID == id && o.nameOfOrder == order.nameOfOrder);
	}

	[Fact]
	public void DeletedDesignLeavesTheStoreAndTheOrdersFile()
	{
		int id = DesignAndSave();
		Run("press " + LoadButton(id) + " ScrollItem RemoveSavedDesign", "wait 5");
		Assert.DoesNotContain(GlobalVariables.listSaveItem, s => s.indexName == id);
		Assert.DoesNotContain(GlobalVariables.dicOfClothOredersByStores["Bella"], o => o.XML_ID == id);
		Assert.DoesNotContain("<Order id=\"" + id + "\"", File.ReadAllText(Orders));
		Assert.NotNull(GameObject.Find("3DScroll/ScrollHolder"));
	}
}
