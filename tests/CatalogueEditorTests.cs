/*
 * Drives the catalogue editor scene by pressing its scroll items and MaterialGenerator methods. It
 * then parses the HouseElements.xml written into the test's own data copy. Several tests start
 * House_01 afterwards on the same data folder, so GlobalVariables' element and material tables
 * show what the shop loads from the saved file. CatalogueXml re-reads the file on each call, so
 * SavedIds and Saved always see the latest save. Saved uses Single, so an id repeated within a
 * category fails the lookup.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.Rendering;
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
		// Price becomes 123; exp, unlock level and creation time become 1.
		foreach (string field in new[] { "price", "exp", "unlockAfterLvl", "secForCreation" })
			Find("Canvas/" + field).GetComponent<InputField>().text = field == "price" ? "123" : "1";
		// The edited model's renderer with an empty slot before its material: each slot keeps its entry.
		var edited = (ElementObject)typeof(MaterialGenerator).GetField("currentElementForEdit", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Find("ScriptsHolder").GetComponent<MaterialGenerator>());
		MeshRenderer mr = edited.refToModel.transform.Find("Model").GetComponent<MeshRenderer>();
		// Puts a null slot first and moves the original material to the second slot. The save must
		// still write one Material entry per slot, with an empty shader for the null one.
		mr.sharedMaterials = new[] { null, mr.sharedMaterials[0] };
		Run("press ScriptsHolder MaterialGenerator Save", "wait 2");
		// A plain substring check, so it depends on the file writing name directly before price.
		Assert.Contains("name=\"Rack_01\" price=\"123\"", File.ReadAllText(Path.Combine(dataDir, "Resources/XML/HouseElements.xml")));
		Assert.Equal(new[] { "", "ElementShader" }, Saved("Racks", 0).Elements("Material").Select(m => (string)m.Attribute("shader")));

		Start("House_01");
		Run("wait 1");
		// Starting House_01 re-reads the catalogue from this test's data folder, so the edited
		// price comes back as 123.
		Assert.Equal(123, GlobalVariables.dicOfListOfHouseElements["Racks"].Single(e => e.refToModel.name == "Rack_01").price);
	}

	const string Categories = "Canvas/elementCategoryScroll/ScrollRect/Holder/Content/";
	const string Items = "Canvas/elementScroll/ScrollRect/Holder/Content/";

	string CatalogueXml { get { return File.ReadAllText(Path.Combine(dataDir, "Resources/XML/HouseElements.xml")); } }

	/// <summary>The ids the catalogue file holds for a category of elements or materials.</summary>
	List<int> SavedIds(string category)
	{
		// Top-level children are categories told apart by their category attribute, and their
		// children carry an int id. The cast throws if an entry has no id.
		return XElement.Parse(CatalogueXml).Elements().Single(e => (string)e.Attribute("category") == category)
			.Elements().Select(e => (int)e.Attribute("id")).ToList();
	}

	XElement Saved(string category, int id)
	{
		return XElement.Parse(CatalogueXml).Elements().Single(e => (string)e.Attribute("category") == category)
			.Elements().Single(e => (int)e.Attribute("id") == id);
	}

	/// <summary>Opens a category and selects its item, as the editor's buttons do.</summary>
	void Select(string category, string item)
	{
		Run("press " + Categories + category + " ScrollItem OnCurrentElementCategoryClick " + category,
			"press " + Items + item + " ScrollItem OnScrollClick", "wait 2");
	}

	[Fact]
	public void SaveAsNewGivesNewUniqueIdsAndLosesNone()
	{
		Start("MaterialGenerator");
		Run("wait 2s");
		Select("Racks", "Rack_01");
		// Two saves-as-new from Rack_01 on a catalogue holding ids 0 and 1 give ids 2 and 3. The
		// ids are sorted because file order is not checked here.
		Run("press ScriptsHolder MaterialGenerator SaveAsNew", "wait 2", "press ScriptsHolder MaterialGenerator SaveAsNew", "wait 2");
		Assert.Equal(new[] { 0, 1, 2, 3 }, SavedIds("Racks").OrderBy(i => i));

		// After a move, the moved entry keeps its id and the new one gets the next.
		Select("Racks", "Rack_02");
		// Rack_02 keeps id 1 after the move. The save-as-new then takes 4, the next free id after
		// 0 to 3.
		Run("press ScriptsHolder MaterialGenerator MoveLeftRight true", "press ScriptsHolder MaterialGenerator SaveAsNew", "wait 2");
		Assert.Equal(new[] { 0, 1, 2, 3, 4 }, SavedIds("Racks").OrderBy(i => i));
		Assert.Equal("Rack_02", (string)Saved("Racks", 1).Attribute("name"));
		Assert.Equal("Rack_02", (string)Saved("Racks", 4).Attribute("name"));
		// Each catalogue entry is an object of its own.
		List<ElementObject> racks = GlobalVariables.dicOfListOfHouseElements["Racks"];
		// Five distinct objects and five distinct ids rule out two entries sharing one object.
		Assert.Equal(5, racks.Distinct().Count());
		Assert.Equal(5, racks.Select(e => e.XML_ID).Distinct().Count());
	}

	[Fact]
	public void SaveAsNewWithTheToggleOffWritesTheTypedFieldsAndListsTheNewElement()
	{
		Start("MaterialGenerator");
		Run("wait 2s");
		Assert.False(Find("Canvas/createThumb").GetComponent<Toggle>().isOn);
		Select("Racks", "Rack_02");
		Find("Canvas/price").GetComponent<InputField>().text = "555";
		Run("press ScriptsHolder MaterialGenerator SaveAsNew", "wait 2");
		// The typed price goes only to the new entry (id 2), while Rack_02 (id 1) keeps its 250.
		Assert.Equal("555", (string)Saved("Racks", 2).Attribute("price"));
		Assert.Equal("250", (string)Saved("Racks", 1).Attribute("price"));
		Transform content = Find("Canvas/elementScroll/ScrollRect/Holder/Content").transform;
		// Counts only active items, so the new Rack_ entry shows up next to the two loaded ones: 2
		// + 1 = 3.
		Assert.Equal(3, content.Cast<Transform>().Count(t => t.gameObject.activeSelf && t.name.StartsWith("Rack_")));
		// The new element is listed, so it moves in the list too.
		Run("press ScriptsHolder MaterialGenerator MoveLeftRight true", "wait 2");
	}

	[Fact]
	public void AMoveReordersTheListOfElementsAndOfMaterials()
	{
		Start("MaterialGenerator");
		Run("wait 2s");
		// Items without its trailing slash names the content object itself.
		Transform content = Find(Items.TrimEnd('/')).transform;
		Select("Racks", "Rack_02");
		Run("press ScriptsHolder MaterialGenerator MoveLeftRight true", "wait 2");
		// ButtonForInstantiate stays first; true moves Rack_02 one place left, ahead of Rack_01.
		Assert.Equal(new[] { "ButtonForInstantiate", "Rack_02", "Rack_01" }, content.Cast<Transform>().Select(t => t.name));
		Select("Walls", "Walls_1");
		Run("press ScriptsHolder MaterialGenerator MoveLeftRight false", "wait 2");
		// False moves Walls_1 one place right, past Walls_2 and before Walls_3.
		Assert.Equal(new[] { "ButtonForInstantiate", "Walls_2", "Walls_1", "Walls_3" }, content.Cast<Transform>().Select(t => t.name));
	}

	[Fact]
	public void WallAndFloorMaterialsAreSavedAndTheShopLoadsThem()
	{
		Start("MaterialGenerator");
		Run("wait 2s");
		Select("Walls", "Walls_2");
		Assert.Equal("10", Find("Canvas/exp").GetComponent<InputField>().text);
		Find("Canvas/price").GetComponent<InputField>().text = "777";
		Run("press ScriptsHolder MaterialGenerator Save", "wait 2");
		XElement wall = Saved("Walls", 2);
		// Only the price changed; exp and the colour attributes come back as loaded.
		Assert.Equal(new[] { "777", "10", "250", "200", "210" }, new[] { "price", "exp", "colR", "colG", "colB" }.Select(a => (string)wall.Attribute(a)));

		// A new floor material, with its thumbnail.
		Find("Canvas/createThumb").GetComponent<Toggle>().isOn = true;
		// The toggle is switched on before the selection and the save, so this save-as-new also
		// writes a thumbnail. That is why the wait is longer.
		Select("Floors", "Floors_3");
		Find("Canvas/price").GetComponent<InputField>().text = "66";
		Run("press ScriptsHolder MaterialGenerator SaveAsNew", "wait 10");
		// Floor ids start at 1 and the new one takes 4. No sort is applied here, so file order
		// matters.
		Assert.Equal(new[] { 1, 2, 3, 4 }, SavedIds("Floors"));
		XElement floor = Saved("Floors", 4);
		// The new entry's sprite name follows its id (4 gives FloorCell_4), and exp and colours
		// are copied from Floors_3.
		Assert.Equal(new[] { "66", "12", "FloorCell_4", "90", "60", "50" }, new[] { "price", "exp", "spriteName", "colR", "colG", "colB" }.Select(a => (string)floor.Attribute(a)));
		Assert.Equal("120", (string)Saved("Floors", 3).Attribute("price"));
		Assert.True(File.Exists(Path.Combine(dataDir, "Resources/Thumbs/FloorCell_4.png")));

		Start("House_01");
		Run("wait 1");
		// These tables are keyed by id, so index 2 is Walls_2, not a list position.
		Assert.Equal(777, GlobalVariables.dicOfWallMaterials[2].price);
		Assert.Equal(10, GlobalVariables.dicOfWallMaterials[2].exp);
		Assert.Equal(66, GlobalVariables.dicOfFloorMaterials[4].price);
		Assert.Equal(new[] { 1, 2, 3, 4 }, GlobalVariables.listOfFloorMaterials.Select(m => m.XML_ID));
	}

	[Fact]
	public void DoorMirrorAndDressingRoomAreEditedAndSaved()
	{
		Start("MaterialGenerator");
		Run("wait 2s");
		// Mirrors and dressing rooms are only opened: Run fails if selecting them throws. Only the
		// door is edited.
		Select("Mirrors", "Mirror_01");
		Select("DressingRooms", "DressingRoom_01");
		Select("Doors", "Door_01");
		Assert.Equal("100", Find("Canvas/price").GetComponent<InputField>().text);
		Find("Canvas/price").GetComponent<InputField>().text = "321";
		Run("press ScriptsHolder MaterialGenerator Save", "wait 2");
		Assert.Equal("321", (string)Saved("Doors", 0).Attribute("price"));

		Start("House_01");
		Run("wait 1");
		Assert.Equal(321, GlobalVariables.dicOfListOfHouseElements["Doors"].Single().price);
	}

	[Fact]
	public void EachOptimiserRunsOnItsRoot()
	{
		Start("House_01", tutorialDone: true);
		Run("wait 1", "press Optimizers MeshOptimizerManager Optimize", "wait 1");
		// The original root is switched off and a merged copy holds one child per material.
		Assert.False(Find("Street/Buildings").activeSelf);
		Transform merged = Find("Street/Buildings_OPTIMIZED").transform;
		Assert.Equal(new[] { "Facade", "Roof" }, merged.Cast<Transform>().Select(t => t.name).OrderBy(n => n));
		// The three buildings' quads, one mesh a material.
		Assert.All(merged.Cast<Transform>(), t => Assert.Equal(12, t.GetComponent<MeshFilter>().sharedMesh.vertices.Length));

		Run("press Optimizers MeshRendererOptimizerManager Optimize", "wait 1");
		// One path is under the merged root, the other under the deactivated original, so the
		// renderer settings reach renderers in both.
		foreach (string path in new[] { "Street/Buildings_OPTIMIZED/Roof", "Street/Buildings/Building_1/Walls" })
		{
			var r = Find(path).GetComponent<MeshRenderer>();
			Assert.Equal(ShadowCastingMode.Off, r.shadowCastingMode);
			Assert.Equal(ReflectionProbeUsage.Off, r.reflectionProbeUsage);
			Assert.False(r.receiveShadows);
		}

		Run("press Optimizers AddMaterialToCanvasElement Optimize", "wait 1");
		Material ui = Find("Optimizers").GetComponent<AddMaterialToCanvasElement>().material;
		Assert.Equal("CanvasMaterial", ui.name);
		// Includes inactive images, and Assert.Same requires the very same material instance on
		// every one.
		Assert.All(Find("Canvas").GetComponentsInChildren<Image>(true), i => Assert.Same(ui, i.material));
		// Five more seconds of frames must run without an exception after all three optimisers.
		Run("wait 5s");
	}
}
