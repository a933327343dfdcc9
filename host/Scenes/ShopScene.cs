// Scene "House_01", the shop: only what its scripts find by name or are handed in the inspector.
// One floor with its main room Room_1 (4 x 4 floor cells of 10 units, walls on its four sides)
// and Room_2 for sale east of it, the catalogue models under 3DScene/House/ObjectsPool, the shop
// girl, a customer, a delivery truck and driver, street traffic, buildings round the shop, the
// camera rig and the Canvas with the menus (daily reward, privacy policy, sharing). Art is blank.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
	public static class ShopScene
	{
		public static void Setup()
		{
			Transform canvas = Root("Canvas", typeof(RectTransform), typeof(Canvas)).transform;
			GameObject holder = Root("ScriptsHolder");
			// CameraManager.Awake reads every manager of SC from here (CameraManager.cs:131-151).
			var cm = holder.AddComponent<CameraManager>();
			var mm = holder.AddComponent<MenuManager>();
			var hm = holder.AddComponent<HouseManager>();
			var human = holder.AddComponent<HumanManager>();
			var st = holder.AddComponent<StorageManager>();
			var qm = holder.AddComponent<QuestManager>();
			var pm = holder.AddComponent<ParticlesManager>();
			var tm = holder.AddComponent<TutorialManager>();
			var pop = holder.AddComponent<PopUpManager>();
			var dm = holder.AddComponent<DeliveryManager>();
			var csm = holder.AddComponent<CustomersManager>();
			var sm = holder.AddComponent<ScrollManger>();
			var am = holder.AddComponent<AnimationsManager>();
			foreach (Type t in new[] { typeof(MaterialManager), typeof(EditElementManager), typeof(SaveManager), typeof(ScreenShotManager), typeof(CarsManager),
				typeof(MoneyManager), typeof(GemsManager), typeof(ExperienceManager), typeof(LanguageManager) })
				holder.AddComponent(t);

			House(hm);
			Camera(cm, canvas);
			Canvas(canvas, mm, tm, qm, pop, am, human, sm);
			PopUps(canvas, mm, pop);
			Humans(human, st, csm, dm);

			pm.coinsParticle = Go(holder, "Particles/Coin").Inactive();
			pm.expParticle = Go(holder, "Particles/Exp").Inactive();
			pm.levelUpParticles = Add<ParticleSystem>(holder, "Particles/LevelUp");
			holder.GetComponent<MoneyManager>().balanceText = Add<Text>(canvas.gameObject, "InGameMenu/Coins/Text");
			holder.GetComponent<GemsManager>().balanceText = Add<Text>(canvas.gameObject, "InGameMenu/Gems/Text");
			holder.GetComponent<ExperienceManager>().levelText = Add<Text>(canvas.gameObject, "InGameMenu/Level/Text");
			holder.GetComponent<ExperienceManager>().experienceText = Add<Text>(canvas.gameObject, "InGameMenu/Experience/Text");
			Share(mm, canvas, holder.GetComponent<ScreenShotManager>());
			Cars(holder.GetComponent<CarsManager>());
			Buildings();
			// The frame rate on screen (HUDFPS finds its Text by the name FPS).
			Go(canvas, "FPS", typeof(Text), typeof(HUDFPS));
			Optimizers.Setup(canvas);
			foreach (Component c in holder.GetComponents<Component>()) Fill(c, c is CameraManager || c is HouseManager || c is CustomersManager ? holder.transform : canvas, "previousScroll");
			// The change-clothes menu's clips switch to the avatar's camera and back (AnimationEvents.cs);
			// the switch back comes before the end of the closing clip, which hides the menu.
			mm.changeClothes.gameObject.AddComponent<AnimationEvents>();
			mm.changeClothes.gameObject.Clip("IsOpen", true, 0.5f, "LookAtHumanForEdit").Clip("IsOpen", false, 0.15f, "LookBackHumanForEdit");
			Shops(mm);
			DailyReward(mm);
			PrivacyPolicy(canvas);
			PopUpPictures(pop);
			Defaults();
		}

		/// <summary>The four pop-ups, the info pop-ups of MenuManager: each opens and closes with its Animator's
		/// "Open" (PopUpManager), is activated when shown and hides at the end of its closing clip
		/// (Menu.ResetObject), so the back button closes one only while it is up (MenuManager.ShowPreviousMenu).</summary>
		static void PopUps(Transform canvas, MenuManager mm, PopUpManager pop)
		{
			Menu PopUp(string name)
			{
				return Go(canvas, name, typeof(RectTransform), typeof(Animator), typeof(CanvasGroup), typeof(Menu))
					.Clip("Open", false, 0.25f, "ResetObject").Inactive().GetComponent<Menu>();
			}
			mm.infoPopUpBoss = PopUp("infoPopUpBoss");
			pop.currentAnimator = mm.infoPopUpBoss.GetComponent<Animator>();
			mm.infoPopUpDelivery = PopUp("infoPopUpDelivery");
			pop.orderAnimator = mm.infoPopUpDelivery.GetComponent<Animator>();
			mm.infoPopChangeMaterial = PopUp("infoPopChangeMaterial");
			pop.matAnimator = mm.infoPopChangeMaterial.GetComponent<Animator>();
			mm.infoPopSkipWaiting = PopUp("infoPopSkipWaiting");
			pop.skipWaitingAnimator = mm.infoPopSkipWaiting.GetComponent<Animator>();
		}

		/// <summary>Each pop-up's picture: a LazyLoadManager whose thumb Image shows the loaded texture.</summary>
		static void PopUpPictures(PopUpManager pop)
		{
			LazyLoadManager Picture(Animator popUp)
			{
				var picture = Add<LazyLoadManager>(popUp.gameObject, "Picture");
				picture.imageObj = Go(picture.gameObject, "Thumb", typeof(Image));
				return picture;
			}
			pop.picturePopUp = Picture(pop.currentAnimator);
			pop.order = Picture(pop.orderAnimator);
			pop.mat = Picture(pop.matAnimator);
			pop.skipWaiting = Picture(pop.skipWaitingAnimator);
		}

		/// <summary>The coin shop on transferMoneyMenu and the gem shop on popUpBuyGems, with a price text a pack.</summary>
		static void Shops(MenuManager mm)
		{
			var coins = mm.transferMoneyMenu.gameObject.AddComponent<PopUpCoinsScript>();
			coins.coinsAmount = new Text[GlobalVariables.moneyAmounts.Length];
			coins.coinsCost = new Text[GlobalVariables.moneyAmounts.Length];
			coins.currentCoinsText = Add<Text>(coins.gameObject, "Coins");
			coins.currentGemsText = Add<Text>(coins.gameObject, "Gems");
			coins.diamondsMenu = mm.popUpBuyGems;
			var gems = mm.popUpBuyGems.gameObject.AddComponent<PopUpGemsMenu>();
			gems.gemsAmount = new Text[GlobalVariables.gemsAmounts.Length];
			gems.gemsCost = GlobalVariables.packageNamesIOS.Select(n => Add<Text>(gems.gameObject, "Cost_" + n)).ToArray();
		}

		/// <summary>The daily reward on dailyRewardMenu: the day tile DailyRewardManager clones into "Day_1..7",
		/// the progress bar and the collect button.</summary>
		static void DailyReward(MenuManager mm)
		{
			var daily = mm.dailyRewardMenu.gameObject.AddComponent<DailyRewardManager>();
			// Active from the start, shut, for its manager waits there for the fly-in and the tutorial.
			mm.dailyRewardMenu.gameObject.SetActive(true);
			daily.dayBtnRef = Go(mm.dailyRewardMenu.gameObject, "Days/Day");
			foreach (string n in new[] { "Coins", "Gems" }) Go(daily.dayBtnRef, n + "/Text", typeof(Text)).transform.parent.gameObject.AddComponent<Animator>();
			foreach (string n in new[] { "Collected", "Coin_particle", "Gem_particle" }) Go(daily.dayBtnRef, n);
			daily.procent = Add<Image>(mm.dailyRewardMenu.gameObject, "Progress/Fill");
			daily.collectRewardBtn = Go(mm.dailyRewardMenu.gameObject, "CollectBtn", typeof(Button));
		}

		/// <summary>The privacy policy panel of the settings, with the texts PrivacyPolicyLoader fills.</summary>
		static void PrivacyPolicy(Transform canvas)
		{
			GameObject panel = Go(canvas, "Settings/PrivacyPolicy", typeof(CanvasGroup), typeof(PrivacyPolicyLoader));
			var loader = panel.GetComponent<PrivacyPolicyLoader>();
			loader.privacyPanel = panel.GetComponent<CanvasGroup>();
			loader.privacyPolicyTitleText = Add<Text>(panel, "Title");
			loader.contentHolder = Go(panel, "Content");
			loader.privacyPolicyText = Add<Text>(loader.contentHolder, "Text");
			loader.privacyPolicyLink = Add<Text>(loader.contentHolder, "Link");
			loader.privacyPolicyEmail = Add<Text>(loader.contentHolder, "Email");
		}

		/// <summary>Sharing: the screenshot hides the Canvas and shows on the screenshot menu's image; the share
		/// buttons call FacebookManager.ShareTo, the text menu's field holds the message.</summary>
		static void Share(MenuManager mm, Transform canvas, ScreenShotManager shot)
		{
			shot.canvasForDisable = canvas.GetComponent<Canvas>();
			mm.screenShotMenu = Menu(canvas, "screenShotMenu");
			mm.textSareMenu = Menu(canvas, "textSareMenu");
			shot.imageForShare = Add<Image>(mm.screenShotMenu.gameObject, "Image");
			Root("FacebookManager", typeof(FacebookManager));
			mm.shareTextInputField = Go(mm.textSareMenu.gameObject, "InputField/Text", typeof(Text));
			mm.shareTextInputField.transform.parent.gameObject.AddComponent<InputField>().textComponent = mm.shareTextInputField.GetComponent<Text>();
		}

		/// <summary>Background traffic: a car template whose textures are named after it, and a road from Start
		/// to End that one car at a time drives.</summary>
		static void Cars(CarsManager cars)
		{
			GameObject car = Go(Root("Prefabs").Inactive(), "Car");
			Go(car, "Body").Mesh("Car");
			cars.refToCars = new List<GameObject> { car };
			cars.listOfTextures = new List<Texture2D> { new Texture2D(4, 4) { name = "Car_1" }, new Texture2D(4, 4) { name = "Car_2" } };
			GameObject street = Root("Street");
			GameObject road = Go(street, "Road_1");
			Go(road, "Start").At(-40, 0, -60);
			Go(road, "End").At(60, 0, -60);
			cars.listOfPaths = new List<GameObject> { road };
			cars.holderForCars = Go(street, "Cars");
			cars.numberOfCars = 1;
		}

		/// <summary>Buildings west and north of the shop (the street is south): trigger boxes the camera's view
		/// collider meets as it turns round the shop (BuildingsDisableManager).</summary>
		static void Buildings()
		{
			GameObject buildings = Root("Buildings");
			float[][] at = { new float[] { -50, 10 }, new float[] { 10, 70 } };
			for (int i = 0; i < at.Length; i++)
			{
				GameObject b = Go(buildings, "Building_" + (i + 1)).Layer("buildings").Mesh("Building").Box(20, 30, 20, 15).At(at[i][0], 0, at[i][1]);
				b.GetComponent<BoxCollider>().isTrigger = true;
			}
		}

		/// <summary>3DScene/House (House.GetFloors) and the catalogue models (ObjectsPool).</summary>
		internal static void House(HouseManager hm)
		{
			GameObject scene = Root("3DScene");
			Go(scene, "Ground").Layer("floor").Box(400, 0.1f, 400).At(15, -0.05f, 15);
			GameObject target = Go(scene, "Target").Inactive();
			Go(target, "Selection", typeof(Animator));
			GameObject house = Go(scene, "House");
			Go(house, "Roof").Inactive();
			GameObject floor = Go(house, "Floors/Floor_1");
			// The grid's layer is the floor's mask in GlobalVariables.listOfGridLayers (Parser).
			Go(floor, "Grid").Mesh("Grid").Layer("move").Box(400, 0.1f, 400).At(15, 0, 15);
			Go(floor, "PlaneForMoveing").Layer("move").Box(400, 0.1f, 400).At(15, 0, 15);
			// A new game's layout: the first cash register (the tutorial's CollectMoney step and the shop
			// girl's idle walk need one; Parser places what stands here).
			Go(floor, "CreatedElements/CashRegister_01").At(30, 0, 30);
			Go(floor, "CreatedWallElements");
			GameObject poles = Go(floor, "Poles"), walls = Go(floor, "Walls");
			// The rooms' walls share one outer and one inner material and their floor cells one floor
			// material (RoomInspector reads the room's from one wall cell and one floor cell; painting
			// sets those), and a bought room's walls and cells join the shop unchanged (Room.Unlock).
			Material[] wallMats = { Mat("OuterWall"), Mat("InnerWall") }, floorMats = { Mat("FloorOut"), Mat("Floor") };
			GameObject room = Go(floor, "Rooms/Room_1");
			Go(room, "Center").At(10, 0, 10);
			var ri = room.AddComponent<RoomInspector>();
			ri.listOfWallToPaint = new List<WallsForRoom>();
			for (int x = 0; x < 4; x++)
				for (int z = 0; z < 4; z++)
					Go(room, "Floor/Cell_" + x + z).Mesh(floorMats).Box(10, 0.1f, 10).At(x * 10, 0, z * 10).Layer("floorCell");
			// Four walls round the room, each of four cells with a pole at either end: corner poles at
			// (-5|35, -5|35), wall cells on the edges between them, facing out of the room (a wall's
			// direction, by which HouseManager.ShowHideOuterWalls shows the far walls and hides the near).
			var corner = new Dictionary<int, WallCellInspector>();
			WallCellInspector Pole(int i, float x, float z)
			{
				if (!corner.ContainsKey(i)) corner[i] = Cell(Go(poles, "Pole_" + i).At(x, 0, z), true, wallMats);
				return corner[i];
			}
			float[][] sides = { new float[] { -5, -5, 1, 0, 180 }, new float[] { 35, -5, 0, 1, 90 }, new float[] { 35, 35, -1, 0, 0 }, new float[] { -5, 35, 0, -1, 270 } };
			for (int w = 0; w < 4; w++)
			{
				float[] s = sides[w];
				GameObject wall = Go(walls, "Wall_" + w);
				var wi = wall.AddComponent<WallInspector>();
				for (int c = 0; c < 4; c++)
					Cell(Go(wall, "WallCell_" + c).At(s[0] + s[2] * (c * 10 + 5), 0, s[1] + s[3] * (c * 10 + 5), s[4]), false, wallMats);
				wi.startPole = Pole(w, s[0], s[1]);
				wi.endPole = Pole((w + 1) % 4, s[0] + s[2] * 40, s[1] + s[3] * 40);
				ri.listOfWallToPaint.Add(new WallsForRoom { wallInspector = wi });
			}
			NextRoom(floor, wallMats, floorMats);

			// Catalogue models (the contract of Resources/XML/HouseElements.xml).
			GameObject pool = Go(house, "ObjectsPool");
			Element(pool, "Rack_01", "Racks");
			Element(pool, "Rack_02", "Racks");
			Element(pool, "CashRegister_01", "CashRegisters");
			Element(pool, "DressingRoom_01", "DressingRooms");
			Element(pool, "Mirror_01", "Mirrors");
			Element(pool, "Plant_01", "Decorations");
			Element(pool, "Door_01", "Doors");
			Element(pool, "Window_01", "Windows");
			Element(pool, "FashionWindow_01", "FashionWindows");
			// The pool is inactive, its models active: a placed element is a clone that nothing
			// activates (House.InstantiateElement), so it is active once out of the pool.
			pool.SetActive(false);

			// The dress meshes HouseManager.Start tables (HouseManager.cs:85-89).
			hm.dressPrefab = Go(house, "DressPrefab").Inactive();
			foreach (string part in new[] { "DressTop01", "DressTop02", "DressTop03", "DressTop04", "SleeveLeft01", "SleeveLeft02", "SleeveLeft03", "SleeveRight01", "SleeveRight02", "SleeveRight03", "DressBelt01", "DressBelt02" }) Go(hm.dressPrefab, part).Skinned("Dress");
			hm.dressPrefabBottomPrefab = Go(house, "DressPrefabBottom").Inactive();
			foreach (string part in new[] { "DressBottom01", "DressBottom02", "DressBottom03" }) Go(hm.dressPrefabBottomPrefab, part).Skinned("Dress");
			hm.dressBackedPrefab = Go(house, "DressBackedPrefab").Inactive();
			Go(hm.dressBackedPrefab, "DressTop01Back02").Mesh("Dress");
		}

		static WallCellInspector Cell(GameObject go, bool pole, Material[] mats)
		{
			go.Layer("wall").Box(pole ? 1 : 10, 30, 1, 15);
			Go(go, "wallCell").Mesh(mats);
			Go(go, "base").Mesh(mats);
			// The two-sided mesh an inner wall of a bought room shows (Room.Unlock).
			if (!pole) Go(go, "wallCell_bothSides").Mesh(mats[1], mats[1]).Inactive();
			var c = go.AddComponent<WallCellInspector>();
			c.isPole = pole;
			return c;
		}

		/// <summary>The room for sale, Room_2, east of Room_1 (Rooms.xml): its floor cells and three walls with
		/// their poles, hidden until bought (RoomInspector); Room_1's east wall comes down when it is bought
		/// (wallForDisable, Room.Unlock). "UnlockRoom_1" is the door the player taps (layer unlockRoom,
		/// HumanManager.cs:526), "UnlockRoom_2" the panel over the locked room (Room.SetInfoToPannel).</summary>
		static void NextRoom(GameObject floor, Material[] wallMats, Material[] floorMats)
		{
			floor.transform.Find("Walls/Wall_1").GetComponent<WallInspector>().wallForDisable = true;
			GameObject room = Go(floor, "Rooms/Room_2");
			Go(room, "Center").At(55, 0, 15);
			var ri = room.AddComponent<RoomInspector>();
			ri.listOfWallToPaint = new List<WallsForRoom>();
			for (int x = 0; x < 4; x++)
				for (int z = 0; z < 4; z++)
					Go(room, "Floor/Cell_" + x + z).Mesh(floorMats).Box(10, 0.1f, 10).At(40 + x * 10, 0, z * 10).Layer("floorCell");
			Go(room, "UnlockRoom_1").Layer("unlockRoom").Box(2, 20, 10).At(35, 10, 15);
			Go(room, "UnlockRoom_2").Layer("lockedRoom").Box(40, 0.2f, 40).At(55, 0.1f, 15);
			float[][] sides = { new float[] { 35, -5, 1, 0, 180 }, new float[] { 75, -5, 0, 1, 90 }, new float[] { 75, 35, -1, 0, 0 } };
			float[][] ends = { sides[0], sides[1], sides[2], new float[] { 35, 35 } };
			WallCellInspector[] poles = Enumerable.Range(0, 4).Select(i => Cell(Go(floor, "Poles/Pole_" + (i + 4)).At(ends[i][0], 0, ends[i][1]), true, wallMats)).ToArray();
			for (int w = 0; w < 3; w++)
			{
				float[] s = sides[w];
				var wi = Go(floor, "Walls/Wall_" + (w + 4)).AddComponent<WallInspector>();
				for (int c = 0; c < 4; c++)
					Cell(Go(wi.gameObject, "WallCell_" + c).At(s[0] + s[2] * (c * 10 + 5), 0, s[1] + s[3] * (c * 10 + 5), s[4]), false, wallMats);
				wi.startPole = poles[w];
				wi.endPole = poles[w + 1];
				ri.listOfWallToPaint.Add(new WallsForRoom { wallInspector = wi });
			}
		}

		/// <summary>A catalogue model with the inspector flags and the children the code looks up.</summary>
		static void Element(GameObject pool, string name, string category)
		{
			bool wall = category == "Doors" || category == "Windows" || category == "FashionWindows";
			GameObject go = Go(pool, name, typeof(Animator), typeof(ElementObjectInspector)).Layer(wall ? "wallElement" : "element");
			var ei = go.GetComponent<ElementObjectInspector>();
			ei.isStickyElement = wall;
			ei.isWindow = category == "Windows" || category == "FashionWindows";
			ei.isHouseElement = !wall;
			ei.elementForCustomer = category == "Racks";
			ei.rackForDresses = category == "Racks";
			ei.cashRegister = category == "CashRegisters";
			ei.dressingRoom = category == "DressingRooms";
			ei.isMirror = category == "Mirrors";
			Go(go, "Model").Mesh("MaterialForGeneration").Box(8, 10, 8, 5).Layer(go.layer == 12 ? "element" : "wallElement");
			Go(go, "Model/Mesh").Mesh("MaterialForGeneration");
			Go(go, "BusyPositions/Busy_1");
			Go(go, "IsCorrectPosition", typeof(Image));
			Go(go, "Arrow").Inactive();
			GameObject progBar = Go(go, "ProgBar", typeof(ElementProgressBarManager));
			Go(progBar, "Background/Fill", typeof(Image));
			progBar.SetActive(false);
			// Where a shopper stands at it, in front; a register, dressing room or mirror has a queue, a
			// place a shopper in its order (QueueManager, the first at the front).
			if (ei.elementForCustomer || ei.cashRegister || ei.dressingRoom || ei.isMirror)
				for (int i = 0; i < (ei.elementForCustomer ? 1 : 3); i++)
					Go(go, "PositionForHuman/Position_" + (i + 1) + "/Point").At(0, 1, 0).transform.parent.localPosition = new Vector3(0, 0, 10 + 5 * i);
			if (ei.cashRegister || ei.dressingRoom || ei.isMirror) go.AddComponent<QueueManager>();
			if (ei.cashRegister)
			{
				Go(go, "SellingPos").At(0, 0, -8);
				GameObject money = Go(go, "Money", typeof(Animator)).Layer("cash").Box(4, 4, 4, 12);
				// The till's label turns to face the camera.
				Go(money, "Label/MoneyLabel", typeof(TextMesh)).transform.parent.gameObject.AddComponent<FollowCamera>();
			}
			if (category == "Racks")
			{
				go.AddComponent<RackManager>();
				Go(go, "PanelHolder/Panel/Button/Text", typeof(Text));
				go.transform.Find("PanelHolder").gameObject.AddComponent<Animator>();
				Go(go, "SellClothes", typeof(Animator));
				for (int i = 1; i <= 3; i++)
					foreach (string part in new[] { "TopHolder", "BottomHolder", "BeltHolder", "LSleeveHolder", "RSleeveHolder" })
						Go(go, "Clothes/Hanger_" + i + "/" + part).Mesh("Cloth");
			}
			// Where shoppers come in and leave (CustomersManager.CreateCustomer): outside, in front of
			// the door, which faces out as its wall does.
			if (category == "Doors")
			{
				Go(go, "StartPos").At(0, 0, 20);
				// A shopper in either trigger opens the door that way (DoorManager, DoorManagerDirectionEnter);
				// the catalogue editor shows a door by the renderers under Model/door (MaterialGenerator.SetHouseElement).
				GameObject model = go.transform.Find("Model").gameObject;
				model.AddComponent<DoorManager>();
				Go(model, "door", typeof(Animator));
				Go(model, "door/Leaf", typeof(NavMeshObstacle)).Mesh("Door");
				foreach (string side in new[] { "Outside", "Inside" })
				{
					GameObject trigger = Go(model, side, typeof(DoorManagerDirectionEnter)).Box(10, 20, 10, 10).At(0, 0, side == "Outside" ? 5 : -5);
					trigger.GetComponent<BoxCollider>().isTrigger = true;
				}
			}
			if (category == "FashionWindows")
			{
				GameObject model = go.transform.Find("Model").gameObject;
				model.AddComponent<FashionWindowManager>();
				GameObject man = Go(model, "Mannequin_1");
				// The dressed mannequin plays its pose from a random point (FashionWindowManager.SetOrder).
				Go(man, "DressesReduct", typeof(Animator));
				foreach (string part in new[] { "Head", "DressTop", "DressBottom", "DressBelt", "LeftSleeve", "RightSleeve", "RHand", "LHand" })
					Go(man, "DressesReduct/" + part).Skinned("Cloth", "Skin");
				Go(man, "MannequinStand").Mesh("Mannequin");
			}
		}

		/// <summary>CameraHolder/MainCamera, the coin and experience targets, the fly-in.</summary>
		static void Camera(CameraManager cm, Transform canvas)
		{
			// The rig is scaled: the camera's local offset (0, 7, -10) (CameraManager.endPos) must sit
			// above the edit buttons' height of 25-30 (CameraManager.cs:398) over 10-unit floor cells.
			GameObject rig = Root("CameraHolder");
			rig.transform.localScale = new Vector3(5, 5, 5);
			cm.cameraHolder = rig;
			cm.mainCamera = Add<UnityEngine.Camera>(rig, "MainCamera");
			cm.mainCamera.transform.localPosition = new Vector3(0, 15, -20);
			cm.cameraEditHuman = Add<UnityEngine.Camera>(rig, "CameraEditHuman");
			cm.cameraEditHuman.enabled = false;
			cm.canvasCamera = Add<UnityEngine.Camera>(rig, "CanvasCamera");
			cm.endHolderForCoins = Go(rig, "EndHolderForCoins").transform;
			cm.endHolderForExp = Go(rig, "EndHolderForExp").transform;
			cm.coinsHolder = canvas.Find("InGameMenu/Coins") ?? Go(canvas, "InGameMenu/Coins").transform;
			cm.expHolder = Go(canvas, "InGameMenu/Experience").transform;
			cm.clouds = Go(rig, "Clouds");
			cm.transitionAnim = Add<Animator>(canvas.gameObject, "Transition");
			cm.startLearp = Curve(0f);
			// Buildings round the shop hide while the camera's near view (its frustum collider,
			// CameraManager.Start) takes them in (BuildingsDisableManager).
			cm.mainCamera.gameObject.AddComponent<Rigidbody>();
			cm.mainCamera.gameObject.AddComponent<BuildingsDisableManager>();
		}

		/// <summary>The Canvas: menus, scrolls, pop-ups and the tutorial panels the managers are handed.</summary>
		internal static void Canvas(Transform canvas, MenuManager mm, TutorialManager tm, QuestManager qm, PopUpManager pop, AnimationsManager am, HumanManager human, ScrollManger sm)
		{
			GameObject soundBtn = Go(canvas, "Settings/SettingPanel/SoundBtn", typeof(Button));
			Go(soundBtn, "Mute/Mute"); Go(soundBtn, "Mute/Unmute");
			mm.inGameMenu = Menu(canvas, "InGameMenu");
			mm.onTopMenu = Menu(canvas, "OnTopMenu");
			mm.firstMenuToShow = mm.onTopMenu;
			mm.levelUpMenu = Menu(canvas, "LevelUpMenu");
			Go(mm.levelUpMenu.gameObject, "Level", typeof(Animator));
			// The level-up show's clip plays the particles and opens the rewards list; the alert's
			// closing clip lets the next alert in (AnimationEvents.cs).
			mm.levelUpMenu.gameObject.AddComponent<AnimationEvents>();
			mm.levelUpMenu.gameObject.Clip("IsOpen", true, 0.5f, "PlayLevelUpParticles").Clip("IsOpen", true, 1f, "OpenScrollForLevelUp");
			mm.alertAnim = Go(canvas, "Alert", typeof(AnimationEvents)).Clip("Open", false, 0.5f, "StartAlert").GetComponent<Animator>();
			mm.textOfAlert = Add<Text>(mm.alertAnim.gameObject, "Text");
			mm.watchVideoAddGem = Go(canvas, "InGameMenu/WatchVideoAddGem", typeof(Button));
			Go(mm.watchVideoAddGem, "Image/PlusBtn");
			mm.sideBtnsAnimator = Add<Animator>(canvas.gameObject, "InGameMenu/SideBtns");
			foreach (string b in new[] { "tryClothesBtn", "storageBtn", "questsBtn", "insertElementBtn" })
				typeof(MenuManager).GetField(b).SetValue(mm, Go(canvas, "InGameMenu/SideBtns/" + b, typeof(Button)));
			mm.editElementBtns = Root("EditElementButtons", typeof(Animator)).Layer("editElementBtns");
			string[] btns = { "Move", "Ok", "Rotate", "Remove", "ColorAll" };
			for (int i = 0; i < btns.Length; i++) Go(mm.editElementBtns, btns[i]).Layer("editElementBtns").Box(1.5f, 1.5f, 1.5f).At(i * 2 - 4, 0, 0);
			mm.editElementRotateBtn = mm.editElementBtns.transform.Find("Rotate").gameObject;
			mm.editElementDeleteBtn = mm.editElementBtns.transform.Find("Remove").gameObject;
			mm.editElementColorAllBtn = mm.editElementBtns.transform.Find("ColorAll").gameObject;
			string[] item = { "Content_Price_Level/Coin/Price", "Content_Price_Level/ExpTab/Experience", "Content_Price_Level/TimeTab/Time", "Content_Price_Level/TimeTab/TimeTab",
				"QuestIndicator", "Background", "Background_Lock", "Lv/level", "Count", "Time/Fill Area/Fill", "Time/ParsedTime", "Image/BrandBag/brandLogo", "Image/Selection",
				"BrandBag/brandLogo", "Holder/QuestIndicator", "Holder/CountImg/Text", "Holder/Brand/Image", "Selection", "BossType", "Selected", "Deselected", "Bulb" };
			foreach (string s in new[] { "elementCategoryScroll", "elementScroll", "orderedClothesScroll", "ordersCategoryScroll", "ordersCategoryScrollChangeClothes", "ordersScroll", "ordersScrollChangeClothes" })
				typeof(MenuManager).GetField(s).SetValue(mm, Scroll(canvas, s, "ButtonForInstantiate", s == "ordersScrollChangeClothes", item));
			// The category buttons are scene buttons (ScrollManger.RefreshElementCategoryScroll is empty):
			// each calls ScrollItem.OnCurrentElementCategoryClick(category).
			foreach (string cat in new[] { "Racks", "CashRegisters", "DressingRooms", "Mirrors", "Decorations", "Doors", "Windows", "FashionWindows", "Walls", "Floors" })
				Go(mm.elementCategoryScroll, "ScrollRect/Holder/Content/" + cat, typeof(Button), typeof(ScrollItemButique.ScrollItem), typeof(LazyLoadManager));
			Go(mm.orderedClothesScroll, "ScrollRect/Holder/Content/FreeSlot", typeof(LazyLoadManager), typeof(ScrollItemButique.ScrollItem));
			Go(mm.orderedClothesScroll, "ScrollRect/Holder/Content/BuySlot", typeof(LazyLoadManager), typeof(ScrollItemButique.ScrollItem));
			mm.levelUpScroll = Scroll(canvas, "levelUpScroll", "BtnForInstantiate", item);
			sm.questBtn = Scroll(canvas, "questScroll", "ButtonForInstantiate", item).transform.Find("ScrollRect/Holder/Content/ButtonForInstantiate").gameObject;
			// The catalogue editor's canvas ends here: its lists hold its rows alone, as MaterialGenerator reads them.
			if (tm == null) return;
			// The native-ad tiles a list adds after every few items: clones of an inactive template beside its
			// items (a refresh keeps it), lazy-loaded as the items are. The element list keeps it by name.
			sm.fbNative_elementScroll = Go(mm.elementScroll, "ScrollRect/Holder/Content/NativeAd_elementsScroll", typeof(LazyLoadManager)).Inactive();
			sm.fbNative_orderScroll = Go(mm.ordersScroll, "ScrollRect/Holder/Content/NativeAd_orderScroll", typeof(LazyLoadManager)).Inactive();
			sm.fbNative_designClothesScroll = Go(mm.ordersScrollChangeClothes, "ScrollRect/Holder/Content/NativeAd_designClothesScroll", typeof(LazyLoadVerticalManager)).Inactive();
			am.levelUpScrollAnimator = mm.levelUpScroll.GetComponent<Animator>();

			// The tutorial panels sit under one parent (TutorialManager.Awake destroys it when done).
			foreach (string m in new[] { "wellcomeMenu", "moveMenu", "rotateMenu", "zoomMenu", "setRackMenu", "designClothesMenu", "questMenu", "orderClothesMenu", "setOnRackMenu", "collectMoneyMenu", "finishedMessageMenu" })
				typeof(TutorialManager).GetField(m).SetValue(tm, Menu(canvas, "Tutorial/" + m));
			tm.canvas = canvas;
			tm.hand = (RectTransform)Go(canvas, "Tutorial/Hand").transform;

			foreach (string r in new[] { "rewardCoins", "rewardGems", "rewardExp" }) typeof(QuestManager).GetField(r).SetValue(qm, Go(canvas, "questMenu/" + r + "/Text", typeof(Text)).transform.parent.gameObject);
			qm.refToSubQuest = Go(canvas, "questMenu/SubQuests/ButtonForInstantiate", typeof(Button), typeof(LazyLoadManager));
			qm.refToSubQuest.GetComponent<LazyLoadManager>().imageObj = Go(qm.refToSubQuest, "Thumb", typeof(Image));
			foreach (string c in new[] { "Finished", "Go", "TypeHolder/Text", "CountImg/Count", "Price/Count" }) Go(qm.refToSubQuest, c, IsText(c) ? typeof(Text) : typeof(Image));
			qm.refToSubQuest.SetActive(false);
			// The quest list's buttons and the menu's collect/skip buttons, whose OnClick a quest
			// button sets (ScrollItem.SetCurrentQuest).
			qm.rootOfQuestBtns = sm.questBtn.transform.parent.gameObject;
			qm.collectBtn = Go(canvas, "questMenu/CollectBtn", typeof(Button));
			qm.skipCurrentQuest = Go(canvas, "questMenu/SkipBtn", typeof(Button));
			qm.bossesLargeImages = new List<Sprite> { Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero) };
			qm.bossesThumbsImages = qm.bossesLargeImages;
			// The stores' brand logos, by store id and named as Stores.xml's thumbs.
			sm.listOfBrandTypes = StoreLogos();
			human.progressLoading = Go(canvas, "ProgressLoading", typeof(Animator));
			Go(human.progressLoading, "Ring/Inner", typeof(Animator));
			human.progressLoading.transform.GetChild(0).gameObject.AddComponent<Image>();
			human.button = Go(canvas, "HumanBtn", typeof(Button));
		}

		/// <summary>The shop girl (HumanManager on ScriptsHolder walks her), a customer template, the
		/// delivery truck and driver.</summary>
		static void Humans(HumanManager human, StorageManager st, CustomersManager csm, DeliveryManager dm)
		{
			GameObject girl = Root("Human").At(10, 0, 0);
			human.human = girl.AddComponent<NavMeshAgent>();
			// She is at a stop once within it (HumanManager.MoveLikeWorker).
			human.human.stoppingDistance = 0.5f;
			human.humanMover = girl.AddComponent<HumanMoveManager>();
			Go(girl, "Body").Skinned("Body");
			Go(girl, "BoxPosition");
			human.lookAt = Go(girl, "LookAt");
			Dress(girl, human);
			human.maxNotMoveingTime = 3;
			st.storageGirl = human;
			st.refToHumanBox = Go(girl, "Box").Inactive();
			Go(st.refToHumanBox, "Mesh").Mesh("Box");
			Go(st.refToHumanBox, "RHand"); Go(st.refToHumanBox, "LHand");
			st.listOfBoxMaterials = Enumerable.Range(0, 4).Select(i => Mat("Box_" + i)).ToList();
			st.listOfBagsMaterials = Enumerable.Range(0, 4).Select(i => Mat("Bag_" + i)).ToList();
			st.orderIndicator = Add<Animator>(GameObject.Find("Canvas"), "InGameMenu/OrderIndicator");
			// A new game's storage slots (inspector value; a saved game restores its own).
			st.numOfUnlockedSlots = 3;

			csm.holderForCostumers = Root("Customers").transform;
			csm.refToSpawn = Root("Spawn").At(10, 0, -30);
			csm.maxCustomersInButique = 3;
			csm.maxVisitingPlaces = 3;
			csm.durationBetwenCreation = 5;
			csm.customersPrefabs = new[] { Customer() };

			// The delivery: a truck and its driver cloned from templates (DeliveryManager.cs:63).
			GameObject street = Root("Street");
			dm.startPosition = Go(street, "StartPosition").At(-60, 0, -40);
			dm.endPosition = Go(street, "EndPosition").At(80, 0, -40);
			dm.finishPositions = new[] { Go(street, "Parking_1").At(10, 0, -40) };
			GameObject truck = Go(street, "Truck", typeof(Animator), typeof(TruckManager)).Inactive();
			Go(truck, "Box/Mesh").Mesh("Box");
			Go(truck, "Box/RHand"); Go(truck, "Box/LHand");
			Go(truck, "Boxes/Box_1").Mesh("Box");
			Go(truck, "Truck", typeof(NavMeshObstacle));
			foreach (string p in new[] { "Driving", "StartDriverPosition", "DoorPosition" }) Go(truck, "PositionsForDriver/" + p);
			truck.transform.Find("PositionsForDriver/StartDriverPosition").localPosition = new Vector3(3, 0, 6);
			var tm = truck.GetComponent<TruckManager>();
			tm.startCurve = tm.endCurve = Curve(0.05f);
			dm.truck = tm;
			// The driver's clips fire the events its jobs wait on: leaving the truck, taking the box,
			// heading for a cash register.
			GameObject driver = Go(street, "Driver", typeof(NavMeshAgent), typeof(HumanMoveManager), typeof(DriverManager)).Inactive().Layer("human")
				.Clip("ExitTruck", null, 1f, "MoveToStartPosition").Clip("RemoveOrder", null, 0.5f, "GetBoxFromTruck").Clip("RemoveOrder", null, 1f, "SetBoxToFreeStoragePlace");
			Go(driver, "Body").Skinned("Body");
			Go(driver, "BoxPosition");
			var d = driver.GetComponent<DriverManager>();
			d.driverAnimator = driver.GetComponent<Animator>();
			d.maxNotMoveingTime = 10; d.maxNotMoveingTimeInRadius = 5; d.radius = 3;
			dm.driver = d;
		}

		/// <summary>A shopper template (CustomerManager.CreateCustomer, CustomersManager.cs:297): the
		/// placeholder clip of "PickClothes" fires HumanMoveManager.GetClothes and CustomerManager.FinishPicking,
		/// putting it back fires RemoveClothesss and FinishPicking.</summary>
		static GameObject Customer()
		{
			GameObject c = Go(Root("Prefabs").Inactive(), "Girl", typeof(NavMeshAgent), typeof(HumanMoveManager), typeof(CustomerManager)).Layer("human")
				.Clip("PickClothes", true, 0.5f, "GetClothes").Clip("PickClothes", true, 1f, "FinishPicking")
				.Clip("PickClothes", false, 0.5f, "RemoveClothesss").Clip("PickClothes", false, 1f, "FinishPicking");
			Go(c, "Body").Skinned("Body");
			var cm = c.GetComponent<CustomerManager>();
			foreach (string a in new[] { "Emoji", "Needs" })
			{
				GameObject panel = Go(c, a + "/Panel");
				c.transform.Find(a).gameObject.AddComponent<Animator>();
				foreach (string n in a == "Emoji" ? new[] { "Happy", "Angry" } : new[] { "Empty", "Jammed", "DressingRoom", "CashRegister", "Mirror", "NO RACKS" }) Go(panel, n);
			}
			cm.dressTopHolder = Go(c, "DressTop").Skinned("Cloth", "Skin");
			cm.dressBottomHolder = Go(c, "DressBottom").Skinned("Cloth", "Skin");
			cm.dressLSleeveHolder = Go(c, "SleeveLeft").Skinned("Cloth", "Skin");
			cm.dressRSleeveHolder = Go(c, "SleeveRight").Skinned("Cloth", "Skin");
			cm.dressBeltHolder = Go(c, "DressBelt").Skinned("Cloth", "Skin");
			cm.leftHand = Go(c, "LHand").Skinned("Skin");
			cm.rightHand = Go(c, "RHand").Skinned("Skin");
			cm.face = Go(c, "Face").Skinned("Face");
			cm.rootOfShoes = Go(c, "Shoes").Skinned("Skin", "Sole", "Shoe");
			cm.bag = Go(c, "Bag").Inactive();
			Go(cm.bag, "BagMesh").Mesh("Bag");
			cm.rootOfHair = Go(c, "Hair");
			foreach (string h in new[] { "Bangs/MastHave/Hair_1", "Bangs/Bangs/Hair_1", "Ponytail/Back/Back_1", "Ponytail/Base/Base_1", "Ponytail/Front/Front_1", "Short/Hair_1" })
				Go(cm.rootOfHair, h).Skinned("Hair").Inactive();
			cm.rootToHats = Go(c, "Hats");
			Go(cm.rootToHats, "Hat_1").Skinned("Hat").Inactive();
			cm.rootOfGlasses = Go(c, "Glasses");
			Go(cm.rootOfGlasses, "Glasses_1").Skinned("FrameGlass").Inactive();
			cm.skinColors = new List<Color> { new Color(0.9f, 0.75f, 0.65f) };
			cm.hairColors = cm.shoeColors = cm.hatsColors = cm.glassesColors = new List<Color> { Color.black };
			cm.maxWaitTime = 30;
			Go(c, "BoxPosition");
			c.GetComponent<HumanMoveManager>().rightHendCloth = Go(c, "RightHandCloth").transform;
			return c;
		}

		static void Dress(GameObject body, HumanManager human)
		{
			human.dressTopHolder = Go(body, "DressTop").Skinned("Cloth", "Skin");
			human.dressBottomHolder = Go(body, "DressBottom").Skinned("Cloth", "Skin");
			human.dressLSleeveHolder = Go(body, "SleeveLeft").Skinned("Cloth", "Skin");
			human.dressRSleeveHolder = Go(body, "SleeveRight").Skinned("Cloth", "Skin");
			human.dressBeltHolder = Go(body, "DressBelt").Skinned("Cloth", "Skin");
			human.leftHand = Go(body, "LHand").Skinned("Skin");
			human.rightHand = Go(body, "RHand").Skinned("Skin");
			human.face = Go(body, "Face").Skinned("Face");
			human.shoes = Go(body, "Shoes").Skinned("Skin", "Sole", "Shoe");
			// The avatar the change-clothes menu shows (HumanManager.CopyToClone dresses it), turned by a
			// drag there (HumanManager.rotationHolderForHuman).
			GameObject clone = Root("HumanClone").Inactive();
			human.rotationHolderForHuman = clone.transform;
			human.dressTopHolderClone = Go(clone, "DressTop").Skinned("Cloth", "Skin");
			human.dressBottomHolderClone = Go(clone, "DressBottom").Skinned("Cloth", "Skin");
			human.dressLSleeveHolderClone = Go(clone, "SleeveLeft").Skinned("Cloth", "Skin");
			human.dressRSleeveHolderClone = Go(clone, "SleeveRight").Skinned("Cloth", "Skin");
			human.dressBeltHolderClone = Go(clone, "DressBelt").Skinned("Cloth", "Skin");
			human.leftHandClone = Go(clone, "LHand").Skinned("Skin");
			human.rightHandClone = Go(clone, "RHand").Skinned("Skin");
			human.faceClone = Go(clone, "Face").Skinned("Face");
			human.shoesClone = Go(clone, "Shoes").Skinned("Skin", "Sole", "Shoe");
		}
	}
}
