using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.IO;
using System.Collections;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;

/// <summary>
/// Loads the shop's data from Resources/XML into GlobalVariables: the catalogue and the wall and
/// floor materials (HouseElements.xml, as SaveManager.SaveXml writes it), levels, stores, rooms,
/// clothes orders and the dress parts' normal maps. In the shop it then restores what SaveManager
/// wrote under GetDataPath(false)/SAVED_DESIGNS, or starts a new game from the scene's layout.
/// </summary>
public static partial class Parser
{
	/// <summary>
	/// The clothes orders file under Resources (GetDataPath(true)), without its ".xml". Root
	/// "ClothOrders" holds one ClothOrderToXml node per order; a negative XML_ID is a standard cloth.
	/// </summary>
	public const string clothOrdersFile = "XML/ClothOrders";

	/// <summary>
	/// false: the writable folder (saves, screenshots); true: the game's Resources folder.
	/// </summary>
	public static string GetDataPath(bool resources)
	{
		return resources ? Path.Combine(Application.dataPath, "Resources") : Application.persistentDataPath;
	}

	/// <summary>
	/// baseName, an underscore and one more than the highest such number among parent's children,
	/// e.g. Rack_01_3 when Rack_01_1 and Rack_01_2 exist.
	/// </summary>
	public static string ReturnMaxName(Transform parent, string baseName)
	{
		int max = 0;
		foreach (Transform child in parent) {
			int n;
			if (child.name.StartsWith(baseName + "_") && int.TryParse(child.name.Substring(baseName.Length + 1), out n) && n > max)
				max = n;
		}
		return baseName + "_" + (max + 1);
	}

	public static void ParseXMLSButique()
	{
		GlobalVariables.dicOfShaders = new Dictionary<string, Shader>();
		foreach (string shader in new string[] { "ElementShader", "ClothesShader", "Skin", "Depth" })
			AddShader(shader);

		ParseHouseElements(Load("XML/HouseElements"));

		GlobalVariables.listOfLevels = Load("XML/Levels").Elements("Level").Select(x => new Level {
			id = (int)x.Attribute("id"), exp = (int)x.Attribute("exp"), selPerMinute = (float)x.Attribute("selPerMinute"),
			minQuestCoins = (int)x.Attribute("minQuestCoins"), maxQuestCoins = (int)x.Attribute("maxQuestCoins"),
			minQuestExp = (int)x.Attribute("minQuestExp"), maxQuestExp = (int)x.Attribute("maxQuestExp"),
			numOfCustomers = (int)x.Attribute("numOfCustomers"), numOfQuests = (int)x.Attribute("numOfQuests")
		}).OrderBy(l => l.id).ToList();

		GlobalVariables.dressPartsNormalMaps = Load("XML/NormalMaps").Elements("Part").ToDictionary(x => (string)x.Attribute("model"), x => (string)x.Attribute("normalMap"));

		ParseStoresAndOrders();

		if (GlobalVariables.house != null && SceneManager.GetActiveScene().name != "MaterialGenerator") {
			GlobalVariables.listOfGridLayers = GlobalVariables.house.listOfFloors.Select(f => 1 << f.grid.layer).ToList();
			LoadHouse();
		}
	}

	/// <summary>
	/// Reads one order node written by ClothOrderToXml.
	/// </summary>
	public static ClothesOrder ReadClothOrder(XElement x)
	{
		ClothesOrder order = new ClothesOrder();
		order.XML_ID = (int)x.Attribute("id");
		order.category = (string)x.Attribute("category");
		// Racks take "Dresses" or "Shoes" (MenuManager.ShowArrowsOnRacks); an order without a type is of its category.
		order.typeOfOrder = (string)x.Attribute("type") ?? order.category;
		order.nameOfOrder = (string)x.Attribute("name");
		order.idOfStore = (int)x.Attribute("store");
		order.buyPrice = (int)x.Attribute("buyPrice");
		order.itemSellPrice = (int)x.Attribute("sellPrice");
		order.itemSellExp = (int)x.Attribute("sellExp");
		order.level = (int)x.Attribute("level");
		order.numberOfClothes = (int)x.Attribute("numOfClothes");
		order.numOfSecToFinishOrder = (int)x.Attribute("orderTime");
		order.timeForLearning = (int)x.Attribute("designTime");
		order.learningPrice = (int)x.Attribute("designPrice");
		order.skipLearningPrice = (int?)x.Attribute("skipPrice") ?? 0;
		order.desingOfParts = x.Elements("Part").Select(p => new DressPartDesign {
			typeOfDress = (string)p.Attribute("type"), nameOfModel = (string)p.Attribute("model"),
			nameOfDiffuseTex = (string)p.Attribute("tex"), specular = (float)p.Attribute("spec")
		}).ToList();
		return order;
	}

	/// <summary>
	/// One order as a node of the clothes orders file; ReadClothOrder reads it back.
	/// </summary>
	public static XElement ClothOrderToXml(ClothesOrder order)
	{
		XElement xml = Xml("Order", "id", order.XML_ID, "category", order.category, "type", order.typeOfOrder,
			"name", order.nameOfOrder, "store", order.idOfStore, "buyPrice", order.buyPrice, "sellPrice", order.itemSellPrice,
			"sellExp", order.itemSellExp, "level", order.level, "numOfClothes", order.numberOfClothes,
			"orderTime", order.numOfSecToFinishOrder, "designTime", order.timeForLearning,
			"designPrice", order.learningPrice, "skipPrice", order.skipLearningPrice);
		foreach (DressPartDesign part in order.desingOfParts)
			xml.Add(Xml("Part", "type", part.typeOfDress, "model", part.nameOfModel, "tex", part.nameOfDiffuseTex, "spec", part.specular));
		return xml;
	}

	/// <summary>
	/// A node with the given name/value attribute pairs; a null value leaves its attribute out.
	/// </summary>
	static XElement Xml(string name, params object[] attributes)
	{
		XElement xml = new XElement(name);
		for (int i = 0; i < attributes.Length; i += 2)
			xml.SetAttributeValue((string)attributes[i], attributes[i + 1]);
		return xml;
	}

	static XElement Load(string resource)
	{
		TextAsset asset = Resources.Load<TextAsset>(resource);
		return asset != null ? XElement.Parse(asset.text) : new XElement("xml");
	}

	static void AddShader(string name)
	{
		if (!GlobalVariables.dicOfShaders.ContainsKey(name))
			GlobalVariables.dicOfShaders.Add(name, Shader.Find(name));
	}

	/// <summary>
	/// Each Element is bound to its model under 3DScene/House/ObjectsPool: the model's inspector
	/// builds the element from its flags, and the file gives the rest.
	/// </summary>
	static void ParseHouseElements(XElement xml)
	{
		GlobalVariables.dicOfListOfHouseElements = new Dictionary<string, List<ElementObject>>();
		GlobalVariables.dicOfDicOfHouseElements = new Dictionary<string, Dictionary<int, ElementObject>>();
		GlobalVariables.namesOfAllCategories = new List<string>();
		Transform pool = GameObject.Find("3DScene").transform.Find("House").Find("ObjectsPool");

		foreach (XElement xmlCategory in xml.Elements().Where(e => e.Name != "Materials")) {
			string category = (string)xmlCategory.Attribute("category");
			List<ElementObject> list = new List<ElementObject>();
			foreach (XElement x in xmlCategory.Elements("Element")) {
				Transform model = pool.Find((string)x.Attribute("name"));
				if (model == null) {
					Debug.Log("No model " + (string)x.Attribute("name") + " in ObjectsPool");
					continue;
				}
				ElementObjectInspector inspector = model.GetComponent<ElementObjectInspector>();
				inspector.Initialize();
				ElementObject el = new ElementObject();
				el.SetValues(inspector.element);
				el.name = model.name;
				el.category = category;
				el.XML_ID = (int)x.Attribute("id");
				el.unlockAfterLvl = (int)x.Attribute("unlockOnLvl");
				el.price = (int)x.Attribute("price");
				el.exp = (int)x.Attribute("exp");
				el.numOfSecForCreation = (int)x.Attribute("secForCreation");
				el.wait = (int)x.Attribute("wait");
				el.listOfMaterials = x.Elements("Material").Select(m => new ElementObjectMaterial {
					nameOfShader = (string)m.Attribute("shader"), nameOfMainTex = (string)m.Attribute("mainTex"),
					mainTileX = (float)m.Attribute("mainTileX"), mainTileY = (float)m.Attribute("mainTileY"),
					specular = (float)m.Attribute("spec"), color = ReadColor(m)
				}).ToList();
				foreach (ElementObjectMaterial m in el.listOfMaterials)
					AddShader(m.nameOfShader);
				list.Add(el);
			}
			GlobalVariables.dicOfListOfHouseElements.Add(category, list);
			GlobalVariables.dicOfDicOfHouseElements.Add(category, list.GroupBy(e => e.XML_ID).ToDictionary(g => g.Key, g => g.Last()));
			GlobalVariables.namesOfAllCategories.Add(category);
		}
		GlobalVariables.namesOfAllCategories.Add("Walls");
		GlobalVariables.namesOfAllCategories.Add("Floors");

		GlobalVariables.listOfWallMaterials = ParseMaterials(xml, "Walls");
		GlobalVariables.dicOfWallMaterials = GlobalVariables.listOfWallMaterials.ToDictionary(m => m.XML_ID);
		GlobalVariables.listOfFloorMaterials = ParseMaterials(xml, "Floors");
		GlobalVariables.dicOfFloorMaterials = GlobalVariables.listOfFloorMaterials.ToDictionary(m => m.XML_ID);
	}

	static List<HouseMaterial> ParseMaterials(XElement xml, string category)
	{
		List<HouseMaterial> list = new List<HouseMaterial>();
		foreach (XElement x in xml.Elements("Materials").Where(e => (string)e.Attribute("category") == category).Elements("Material")) {
			HouseMaterial m = new HouseMaterial();
			m.category = category;
			m.id = m.XML_ID = (int)x.Attribute("id");
			m.unlockAfterLvl = (int)x.Attribute("unlockOnLvl");
			// The file keeps no other name for a material than its thumb's.
			m.tumbSpriteName = m.nameOfMat = (string)x.Attribute("spriteName");
			m.nameOfMainTex = (string)x.Attribute("mainTex");
			m.mainTileX = (float)x.Attribute("mainTileX");
			m.mainTileY = (float)x.Attribute("mainTileY");
			m.nameOfAOTex = (string)x.Attribute("ao");
			m.aoTileX = (float)x.Attribute("aoTileX");
			m.aoTileY = (float)x.Attribute("aoTileY");
			m.specular = (float)x.Attribute("spec");
			m.price = (int)x.Attribute("price");
			m.exp = (int)x.Attribute("exp");
			m.numOfSecForCreation = (int)x.Attribute("secForCreation");
			m.mainColor = ReadColor(x);
			list.Add(m);
		}
		return list;
	}

	/// <summary>
	/// Colours are stored as 0-255 channels (SaveManager.cs:613-617).
	/// </summary>
	static Color ReadColor(XElement x)
	{
		return new Color((int)x.Attribute("colR") / 255f, (int)x.Attribute("colG") / 255f, (int)x.Attribute("colB") / 255f, 1f);
	}

	/// <summary>
	/// The stores and the clothes orders (the shop and the Dress Designer read both).
	/// </summary>
	static void ParseStoresAndOrders()
	{
		// Orders name their store by id, which is also its index in listOfStores.
		GlobalVariables.listOfStores = Load("XML/Stores").Elements("Store").Select(x => new Store {
			id = (int)x.Attribute("id"), nameOfStore = (string)x.Attribute("name"), nameOfthumb = (string)x.Attribute("thumb")
		}).OrderBy(s => s.id).ToList();
		ParseClothOrders(Load(clothOrdersFile));
	}

	/// <summary>
	/// Shop orders are listed by category and by store (the same objects in both); standard clothes,
	/// the ones customers come in, have negative ids as the Dress Designer saves them.
	/// </summary>
	static void ParseClothOrders(XElement xml)
	{
		GlobalVariables.dicOfClothOredersByStores = GlobalVariables.listOfStores.ToDictionary(s => s.nameOfStore, s => new List<ClothesOrder>());
		GlobalVariables.dicOfClothOredersByCategories = new Dictionary<string, List<ClothesOrder>>();
		GlobalVariables.namesOfOrderCategoryNames = new List<string>();
		GlobalVariables.listOfStandardClothes = new List<ClothesOrder>();

		foreach (XElement x in xml.Elements("Order")) {
			ClothesOrder order = ReadClothOrder(x);
			if (order.XML_ID < 0) {
				GlobalVariables.listOfStandardClothes.Add(order);
				continue;
			}
			if (!GlobalVariables.dicOfClothOredersByCategories.ContainsKey(order.category)) {
				GlobalVariables.dicOfClothOredersByCategories.Add(order.category, new List<ClothesOrder>());
				GlobalVariables.namesOfOrderCategoryNames.Add(order.category);
			}
			GlobalVariables.dicOfClothOredersByCategories[order.category].Add(order);
			if (order.idOfStore >= 0 && order.idOfStore < GlobalVariables.listOfStores.Count)
				GlobalVariables.dicOfClothOredersByStores[GlobalVariables.listOfStores[order.idOfStore].nameOfStore].Add(order);
		}
	}

	/// <summary>
	/// A copy of the shop order of that category and XML_ID, as the shop's menus make one, or null.
	/// </summary>
	static ClothesOrder CopyOrder(string category, int xmlId)
	{
		if (category == null || !GlobalVariables.dicOfClothOredersByCategories.ContainsKey(category))
			return null;
		ClothesOrder parsed = GlobalVariables.dicOfClothOredersByCategories[category].FirstOrDefault(o => o.XML_ID == xmlId);
		if (parsed == null)
			return null;
		ClothesOrder order = new ClothesOrder();
		order.SetValues(parsed);
		return order;
	}

	/// <summary>
	/// Restores SAVED_DESIGNS/&lt;scene&gt;.xml (SaveManager.SaveCurrentHouseDesign) and the quests.
	/// Without a save, the elements placed in the scene under CreatedElements and
	/// CreatedWallElements (named after a catalogue model) are the new game's layout.
	/// </summary>
	static void LoadHouse()
	{
		House house = GlobalVariables.house;
		XElement rooms = Load("XML/Rooms");
		foreach (Floor floor in house.listOfFloors) {
			foreach (Room room in floor.listOfRooms) {
				XElement x = rooms.Elements("Room").FirstOrDefault(r => (string)r.Attribute("name") == room.name);
				if (x != null) {
					room.price = (int)x.Attribute("price");
					room.exp = (int)x.Attribute("exp");
					room.unlockAfterLvl = (int)x.Attribute("unlockOnLvl");
				}
				if (room.refToModel.transform.Find("UnlockRoom_1") != null)
					room.SetInfoToPannel(room.refToModel);
			}
		}
		// RoomInspector hides every room's floor and walls; the main room is the shop itself.
		house.mainRoom.unlocked = true;
		house.mainRoom.refToFloorOfRoom.SetActive(true);
		foreach (Wall wall in house.mainRoom.listOuterWalls) {
			wall.refToModel.SetActive(true);
			if (wall.startPole != null)
				wall.startPole.refToModel.SetActive(true);
			if (wall.endPole != null)
				wall.endPole.refToModel.SetActive(true);
		}

		string path = Path.Combine(Path.Combine(GetDataPath(false), "SAVED_DESIGNS"), SceneManager.GetActiveScene().name + ".xml");
		XElement xml = File.Exists(path) ? XElement.Load(path) : null;
		DateTime saved;
		house.savedHouse = xml != null && DateTime.TryParse((string)xml.Attribute("saved"), out saved) ? saved : DateTime.Now;
		if (xml != null) {
			XElement unlocked = xml.Element("UnlockedMaterials");
			house.unlockedFloorMaterials.AddRange(unlocked.Element("Floor").Elements("id").Select(i => (int)i));
			house.unlockedWallMaterials.AddRange(unlocked.Element("Wall").Elements("id").Select(i => (int)i));
		}

		for (int i = 0; i < house.listOfFloors.Count; i++) {
			Floor floor = house.listOfFloors[i];
			house.currentFloor = i;
			XElement xmlFloor = new XElement("Floor", new XElement("HouseElements"), new XElement("WallElements"));
			foreach (string holder in new string[] { "CreatedElements", "CreatedWallElements" }) {
				foreach (Transform t in floor.refToModel.transform.Find(holder).Cast<Transform>().ToList()) {
					ElementObject el = GlobalVariables.dicOfListOfHouseElements.Values.SelectMany(l => l)
						.Where(e => t.name.StartsWith(e.refToModel.name)).OrderBy(e => -e.refToModel.name.Length).FirstOrDefault();
					if (el == null)
						continue;
					XElement xmlEl = el.isHouseElement ? Xml("Element", "xmlID", el.XML_ID) : Xml("WallElement", "id", el.XML_ID);
					xmlEl.SetAttributeValue("category", el.category);
					xmlEl.SetAttributeValue("rotation", Mathf.RoundToInt(t.localEulerAngles.y));
					xmlEl.Add(Xml("Position", "x", Mathf.RoundToInt(t.position.x), "y", Mathf.RoundToInt(t.position.y), "z", Mathf.RoundToInt(t.position.z)));
					xmlFloor.Element(el.isHouseElement ? "HouseElements" : "WallElements").Add(xmlEl);
					UnityEngine.Object.DestroyImmediate(t.gameObject);
				}
			}
			if (xml != null)
				xmlFloor = xml.Elements("Floor").FirstOrDefault(f => (string)f.Attribute("name") == floor.refToModel.name) ?? xmlFloor;

			XElement mainRoom = xmlFloor.Element("MainRoom");
			if (mainRoom != null) {
				// Unlock counts bought rooms on the first floor itself.
				int upgrade = (int)mainRoom.Attribute("currentUpgradeOfRoom");
				while (i == 0 && floor.currentUpgradeOfRoom < upgrade && floor.currentUpgradeOfRoom + 1 < floor.listOfRooms.Count)
					floor.listOfRooms[floor.currentUpgradeOfRoom + 1].Unlock();
				floor.currentUpgradeOfRoom = upgrade;
			}
			LoadRoom(floor.listOfRooms[0], mainRoom);

			foreach (XElement x in xmlFloor.Element("HouseElements").Elements("Element"))
				PlaceElement(floor, i, x, false);
			foreach (XElement x in xmlFloor.Element("WallElements").Elements("WallElement"))
				PlaceElement(floor, i, x, true);
			house.DisableWallsWhereIsWallElements();
		}
		house.currentFloor = 0;
		house.ShowCurrentFloor();

		// Quests first: designs that finished while the game was closed finish their sub-quests.
		LoadQuests();
		if (xml == null)
			return;

		XElement storage = xml.Element("Storage");
		foreach (XElement x in storage.Element("Learning").Elements("OrderedCloth")) {
			ClothesOrder order = CopyOrder((string)x.Attribute("category"), (int)x.Attribute("xmlID"));
			if (order == null)
				continue;
			order.usedByHuman = (bool)x.Attribute("usedByHuman");
			DateTime.TryParse((string)x.Attribute("stardedLearning"), out order.startLearning);
			// A design done while the game was closed is announced and finishes its sub-quest here,
			// as ShowLearningMessage does; ones done before the save were announced then.
			DateTime done = order.startLearning.AddSeconds(order.timeForLearning);
			order.learned = done < DateTime.Now;
			SC.storageManager.AddLearningClothes(order, false);
			if (order.learned && done >= house.savedHouse) {
				SC.questManager.FinishLearnSubQuest(order.category, order.XML_ID);
				SC.menuManager.ShowAlertWithMessageAndComment(1, order.nameOfOrder);
			}
			SC.storageManager.UpdateParsedOrders(order);
		}
		foreach (XElement x in storage.Element("Ordered").Elements("OrderedCloth")) {
			ClothesOrder order = CopyOrder((string)x.Attribute("category"), (int)x.Attribute("xmlID"));
			if (order == null)
				continue;
			order.slotId = (int)x.Attribute("slotId");
			DateTime.TryParse((string)x.Attribute("ordered"), out order.orderedTime);
			order.arrived = order.orderedTime.AddSeconds(order.numOfSecToFinishOrder) < house.savedHouse;
			SC.storageManager.AddOrderedClothes(order, false);
		}
		SC.storageManager.numOfUnlockedSlots = (int)storage.Attribute("numOfUnlockedSlots");

		XElement human = xml.Element("Human");
		XElement position = human.Element("Position");
		SC.humanManager.SetPosition(new Vector3((float)position.Attribute("X"), (float)position.Attribute("Y"), (float)position.Attribute("Z")));
		SC.humanManager.SetRotation((float)human.Attribute("RotY"));
		SC.houseManager.StartCoroutine(TryClothes(human.Element("Clothes").Elements("Cloth").ToList()));
	}

	/// <summary>
	/// The avatar dresses a frame later: TryClothes needs the dress parts HumanManager.Start builds,
	/// and that Start may run after the loader.
	/// </summary>
	static IEnumerator TryClothes(List<XElement> clothes)
	{
		yield return null;
		foreach (XElement x in clothes) {
			ClothesOrder order = CopyOrder((string)x.Attribute("category"), (int)x.Attribute("xmlId"));
			if (order != null) {
				order.usedByHuman = true;
				SC.humanManager.TryClothes(order);
			}
		}
	}

	/// <summary>
	/// The room's floor and wall material (a new game takes the first of each), the cells that
	/// differ from them, and the materials the player owns.
	/// </summary>
	static void LoadRoom(Room room, XElement xml)
	{
		int floorMat = xml != null ? (int)xml.Attribute("startFloorMat") : 0;
		int wallMat = xml != null ? (int)xml.Attribute("wallMaterial") : 0;
		if (!GlobalVariables.dicOfFloorMaterials.ContainsKey(floorMat))
			floorMat = GlobalVariables.listOfFloorMaterials[0].XML_ID;
		if (!GlobalVariables.dicOfWallMaterials.ContainsKey(wallMat))
			wallMat = GlobalVariables.listOfWallMaterials[0].XML_ID;
		room.SetStartFloorMaterial(floorMat);
		room.SetWallMaterial(wallMat);
		room.startFloorMatRotation = xml != null ? (int)xml.Attribute("startFloorMatRotation") : 0;
		SC.materialManager.SetHouseMaterial(room.refToMaterialForFloor, GlobalVariables.dicOfFloorMaterials[floorMat]);
		SC.materialManager.SetHouseMaterial(room.innerMaterial, GlobalVariables.dicOfWallMaterials[wallMat]);
		room.SetDefaultMatId(floorMat);
		foreach (FloorCell cell in room.listOfFloorCellsForRoom)
			cell.SetCellRotation(room.startFloorMatRotation);
		if (xml != null) {
			foreach (XElement x in xml.Element("FloorCells").Elements("Cell")) {
				FloorCell cell = room.ReturnFlootCell((int)x.Attribute("id"));
				if (cell == null || !GlobalVariables.dicOfFloorMaterials.ContainsKey((int)x.Attribute("matID")))
					continue;
				room.SetMaterialOnFloorCell(cell.id, (int)x.Attribute("matID"));
				cell.SetCellRotation((int)x.Attribute("rot"));
			}
		}
		if (!GlobalVariables.house.unlockedFloorMaterials.Contains(floorMat))
			GlobalVariables.house.unlockedFloorMaterials.Add(floorMat);
		if (!GlobalVariables.house.unlockedWallMaterials.Contains(wallMat))
			GlobalVariables.house.unlockedWallMaterials.Add(wallMat);
	}

	/// <summary>
	/// Places one saved element as the shop places a bought one (HouseManager.InstantiateHouseElement
	/// or InstantiateWallHouseElement, then EditElementManager's confirm), already paid for.
	/// </summary>
	static void PlaceElement(Floor floor, int onFloor, XElement x, bool wall)
	{
		string category = (string)x.Attribute("category");
		int xmlId = (int)x.Attribute(wall ? "id" : "xmlID");
		if (!GlobalVariables.dicOfDicOfHouseElements.ContainsKey(category) || !GlobalVariables.dicOfDicOfHouseElements[category].ContainsKey(xmlId))
			return;
		ElementObject template = GlobalVariables.dicOfDicOfHouseElements[category][xmlId];
		GlobalVariables.idForInitialize++;
		template.id = GlobalVariables.idForInitialize;
		ElementObject el = wall ? GlobalVariables.house.InstantiateWallElement(template) : GlobalVariables.house.InstantiateElement(template);
		el.refToModel.SetActive(true);

		XElement xmlPosition = x.Element("Position");
		Vector3 position = new Vector3((int)xmlPosition.Attribute("x"), (int)xmlPosition.Attribute("y"), (int)xmlPosition.Attribute("z"));
		int rotation = (int)x.Attribute("rotation");
		DateTime createdAt;
		el.createdAt = DateTime.TryParse((string)x.Attribute("createdAt"), out createdAt) ? createdAt : DateTime.MinValue;
		el.onFloor = onFloor;
		el.purchased = true;
		el.amountOfCash = (int?)x.Attribute("cashAmount") ?? 0;
		el.SetCurrentRotation(rotation);
		el.SetCorrectRotation(rotation);
		el.SetCurrentPosition(position);
		el.SetCorrectPosition(position);
		el.refToFloorSprite.SetActive(false);

		if (wall) {
			floor.InsertWallElement(el);
			el.onStickyWallCells = new List<WallCell>(el.FindWallCellsWhereIsWallElement(true, true, false, false));
			el.onCorrectStickyWallCells = new List<WallCell>(el.onStickyWallCells);
			el.UseMaterialsFromWall();
			foreach (WallCell wc in el.onStickyWallCells)
				wc.refToWallElement = el;
			el.ShowHideWallCells(false);
			if (category == "FashionWindows")
				SC.storageManager.AddShowWindows(el);
		} else {
			floor.InsertElement(el);
			ClothesOrder order = CopyOrder((string)x.Attribute("orderCategory"), (int?)x.Attribute("orderId") ?? 0);
			if (order != null && el.refToRackManager != null)
				el.refToRackManager.SetOrderToRack(order, (int)x.Attribute("numOfClothes"));
			el.DisablePositionForHumans();
		}

		Transform progBar = el.refToModel.transform.Find("ProgBar");
		if (progBar != null && (DateTime.Now - el.createdAt).TotalSeconds < el.numOfSecForCreation) {
			progBar.GetComponent<ElementProgressBarManager>().SetCurrentElement(el, true);
			SC.editElementManager.UpdateCreation(el);
		} else {
			el.finishCreation = true;
			SC.customersManger.SetElementToListsForCustomers(el);
		}
		el.refToModel.GetComponent<ElementObjectInspector>().UpdateElementObject(el);
	}

	/// <summary>
	/// Restores SAVED_DESIGNS/ActiveQuests.xml (SaveManager.SaveCurrentActiveQuests); a new game
	/// gets the first quests of its level.
	/// </summary>
	static void LoadQuests()
	{
		string path = Path.Combine(Path.Combine(GetDataPath(false), "SAVED_DESIGNS"), "ActiveQuests.xml");
		if (!File.Exists(path)) {
			SC.questManager.UpdateAfterLevelUp();
			return;
		}
		XElement xml = XElement.Load(path);
		SC.questManager.questCount = (int)xml.Attribute("count");
		SC.questManager.usedCategories.AddRange(xml.Element("Categories").Elements("Cat").Select(c => c.Value));
		foreach (XElement x in xml.Elements("Quest")) {
			Quest q = new Quest();
			q.id = (int)x.Attribute("id");
			q.name = (string)x.Attribute("name");
			q.bossType = (int)x.Attribute("bossType");
			q.exp = (int)x.Attribute("exp");
			q.money = (int)x.Attribute("money");
			q.gems = (int)x.Attribute("gems");
			q.finished = (bool)x.Attribute("finished");
			q.questTip = (int)x.Attribute("tip");
			q.valid = true;
			foreach (XElement s in x.Elements("SubQuest")) {
				SubQuest sq = new SubQuest();
				sq.id = (int)s.Attribute("id");
				sq.finished = (bool)s.Attribute("finished");
				sq.typeOfQuest = (QuestType)Enum.Parse(typeof(QuestType), (string)s.Attribute("typeOfQuest"));
				sq.nameOfItem = (string)s.Attribute("nameOfItem");
				sq.idToBuyOrderLearn = (int)s.Attribute("itemId");
				sq.catToBuyOrderLearn = (string)s.Attribute("itemCat");
				sq.countToBuyOrderLearn = (int)s.Attribute("count");
				sq.created = true;
				q.listOfSubQuests.Add(sq);
			}
			SC.questManager.AddQuest(q);
		}
		SC.scrollManger.RefreshQuestScroll();
	}
}
