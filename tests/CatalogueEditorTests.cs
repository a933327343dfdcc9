using System.IO;
using System.Linq;
using UnityEngine.UI;
using Xunit;

/// <summary>The catalogue editor (scene "MaterialGenerator"): what it saves, the shop loads back.</summary>
public class CatalogueEditorTests : GameTest
{
	[Fact]
	public void EditedElementIsSavedToTheCatalogueAndLoadsBack()
	{
		Start("MaterialGenerator");
		Run("wait 2s",
			"press Canvas/elementCategoryScroll/ScrollRect/Holder/Content/Racks ScrollItem OnCurrentElementCategoryClick Racks",
			"press Canvas/elementScroll/ScrollRect/Holder/Content/Rack_01 ScrollItem OnScrollClick", "wait 2");
		foreach (string field in new[] { "price", "exp", "unlockAfterLvl", "secForCreation" })
			Find("Canvas/" + field).GetComponent<InputField>().text = field == "price" ? "123" : "1";
		Run("press ScriptsHolder MaterialGenerator Save", "wait 2");
		Assert.Contains("name=\"Rack_01\" price=\"123\"", File.ReadAllText(Path.Combine(dataDir, "Resources/XML/HouseElements.xml")));

		Start("House_01");
		Run("wait 1");
		Assert.Equal(123, GlobalVariables.dicOfListOfHouseElements["Racks"].Single(e => e.refToModel.name == "Rack_01").price);
	}
}
