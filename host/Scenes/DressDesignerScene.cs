// Scene "DressDesigner": the managers on ScriptsHolder, the 3D carousel (3DScroll/ScrollHolder with
// its cards DressPart_<n> and UiCameraScroll), MaterialsHolder with the named materials, the model
// (DressModel with its part holders and Accessories root) and the Canvas with the menus and
// buttons the designer's scripts find by path. Art is blank.
using System;
using UnityEngine;
using UnityEngine.UI;
using DressDesigner;
using static Host.Build;

namespace Host
{
	public static class DressDesignerScene
	{
		public static readonly string[] partTypes = { "DressTops", "DressBottoms", "DressBelts", "DressLeftSleeves", "DressRightSleeves" };
		public const int cards = 5;

		public static void Setup()
		{
			Transform canvas = Go((Transform)null, "Canvas", typeof(RectTransform), typeof(Canvas)).transform;
			GameObject holder = Go((Transform)null, "ScriptsHolder", typeof(AudioSource));
			var menus = holder.AddComponent<MenuMenager>();
			var model = holder.AddComponent<ModelMenager>();
			var materials = holder.AddComponent<MaterialMenager>();
			var accessories = holder.AddComponent<AccessoriesMenager>();
			var cameras = holder.AddComponent<CameraMenager>();
			var rotation = holder.AddComponent<RotationOfModel>();

			// MaterialMenager.Awake keys GlobalVariables.materials by these names.
			var holderOfMaterials = Go((Transform)null, "MaterialsHolder").Mesh("WrongPosition", "WrongPosChangeColor", "Background", "MaterialForSliderModels",
				"MaterialForSliderModelsCullOff", "RhinestoneShader", "Deselected", "Selected", "SriteTilePattern", "SriteTileDetail",
				"StandardSpecularSetup", "StandardSpecularSetupCullOff").GetComponent<MeshRenderer>();
			Material[] shared = holderOfMaterials.sharedMaterials;
			Array.Resize(ref shared, shared.Length + 2);
			shared[shared.Length - 2] = Resources.Load("PatternRGBWin", typeof(ProceduralMaterial)) as Material;
			shared[shared.Length - 1] = Resources.Load("NormalBlendWin", typeof(ProceduralMaterial)) as Material;
			holderOfMaterials.sharedMaterials = shared;
			// The pulse reaches its colour within one physics step, as the designed curve does.
			materials.animCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.1f, 1f));

			// The model stands at the origin, facing the camera at GlobalVariables.startPosition.
			GameObject dress = Go((Transform)null, "DressModel").At(0, 0, 0, 180);
			Go(dress, "DressTop").Mesh("DressTop").Box(0.35f, 0.3f, 0.2f).At(0, 0.1f, 0);
			Go(dress, "DressBottom").Mesh("DressBottom").Box(0.5f, 0.5f, 0.3f).At(0, -0.3f, 0);
			Go(dress, "DressBelt").Mesh("DressBelt").Box(0.36f, 0.05f, 0.22f).At(0, -0.06f, 0);
			Go(dress, "LeftSleeve").Mesh("LeftSleeve").Box(0.1f, 0.3f, 0.1f).At(0.25f, 0.05f, 0);
			Go(dress, "RightSleeve").Mesh("RightSleeve").Box(0.1f, 0.3f, 0.1f).At(-0.25f, 0.05f, 0);
			accessories.rootOfAccessories = Go(dress, "Accessories").transform;
			model.rootOfModel = dress.transform;
			rotation.model = dress.transform;
			model.rootOfRoom = Go((Transform)null, "Room").Mesh("Room");

			GameObject cameraHolder = Go((Transform)null, "CameraHolder");
			Camera mainCamera = Add<Camera>(cameraHolder, "MainCamera");
			mainCamera.gameObject.At(GlobalVariables.startPosition.x, GlobalVariables.startPosition.y, GlobalVariables.startPosition.z);
			model.mainCamera = accessories.mainCamera = mainCamera;
			cameras.cameraTransform = mainCamera.transform;
			model.renderTexture = new RenderTexture(256, 512, 24);

			// A placed accessory is a copy of this: its "Model" carries the mesh, the material and the
			// trigger collider with DescriptionForAccessories; the Rigidbody lets the triggers meet.
			GameObject prefab = Go((Transform)null, "AccessoriesPool/Accessory", typeof(Rigidbody));
			Go(prefab, "Model", typeof(DescriptionForAccessories)).Mesh("Accessory").Box(0.04f, 0.04f, 0.04f).GetComponent<BoxCollider>().isTrigger = true;
			prefab.transform.Find("Model").gameObject.AddComponent<Animator>();
			prefab.SetActive(false);
			accessories.accessoryPrefab = prefab;

			// One blank logo per store (Stores.xml's thumbs), for the Load list.
			Carousel().listOfStoreLogo = StoreLogos();
			Canvas(canvas, menus, model);
			foreach (Component c in holder.GetComponents<Component>()) Fill(c, canvas);
		}

		/// <summary>3DScroll far from the model, seen by UiCameraScroll; the cards stand in a row
		/// across the bottom of its view, on the layer ScrollMenager's raycast hits, before the
		/// strip that takes the drags.</summary>
		static ScrollMenager Carousel()
		{
			GameObject scroll = Go((Transform)null, "3DScroll").At(0, 100, 0).Layer("dressDesignerVisible").Box(10, 1.6f, 0.1f);
			scroll.GetComponent<BoxCollider>().center = new Vector3(0, -2, 6);
			Camera camera = Add<Camera>(scroll, "UiCameraScroll");
			camera.cullingMask = 1 << 10;
			// Orthographic, so a drag's screen distance is a world distance; speed 120 moves the
			// cards (1.2 apart, a clip of 120 frames for 5 cards) about as far as the finger.
			camera.orthographic = true;
			GameObject holder = Go(scroll, "ScrollHolder", typeof(ScrollMenager));
			holder.GetComponent<ScrollMenager>().speed = 120;
			// The tiling control of multi-coloured patterns (the data's tile) is on.
			holder.GetComponent<ScrollMenager>().HAS_TILLING = true;
			// Opening or refreshing the carousel plays a clip whose event fills the cards.
			holder.Clip("IsOpen", true, 0.2f, "RefreshScrollFromAnimation").Clip("Refresh", null, 0.2f, "RefreshScrollFromAnimation");
			for (int i = 0; i < cards; i++)
			{
				GameObject card = Go(holder, "DressPart_" + i, typeof(Animation), typeof(ScrollItem)).Layer("dressDesignerVisible")
					.Box(1f, 1.4f, 0.1f).At((i - (cards - 1) / 2f) * 1.2f, -2, 5);
				Go(card, "ModelHolder", typeof(Animator));
				Go(card, "ModelHolder/Model").Mesh("CardModel");
				Go(card, "Background", typeof(Animator)).Mesh("Frame_" + i, "Swatch_" + i);
				Go(card, "Lock").Layer("dressDesignerVisible").Box(0.3f, 0.3f, 0.1f).At(0.3f, 0.5f, -0.1f).Inactive();
				Add<TextMesh>(card, "ID");
			}
			return holder.GetComponent<ScrollMenager>();
		}

		static DressDesigner.Menu Menu(Transform parent, string path)
		{
			// Closing plays out and hides the panel (Menu.ResetObject).
			GameObject go = Go(parent, path, typeof(RectTransform), typeof(Animator), typeof(CanvasGroup), typeof(DressDesigner.Menu));
			go.Clip("IsOpen", false, 0.25f, "ResetObject");
			go.SetActive(false);
			return go.GetComponent<DressDesigner.Menu>();
		}

		static void Canvas(Transform canvas, MenuMenager menus, ModelMenager model)
		{
			menus.mainMenu = Menu(canvas, "MainMenu");
			DressDesigner.Menu selectModels = Menu(canvas, "SelectModels");
			foreach (string type in partTypes)
				Go(selectModels.transform, "DressMap/Holder/" + type, typeof(Image), typeof(Button));
			foreach (string type in partTypes)
				Add<Image>(selectModels.gameObject, "DressMap/Holder/" + type + "/Selected");
			Add<Image>(selectModels.gameObject, "DressMap/Background");
			Menu(canvas, "AddAccessories");
			foreach (string menu in new[] { "SelectModels", "AddAccessories" })
				foreach (string type in new[] { "Rhinestones", "Ribbons" })
					Add<Image>(canvas.gameObject, menu + "/ChooseTypeOfAccessories/" + type + "/Selected");
			foreach (string menu in new[] { "EditMaterialDress", "EditMaterialAccessories" })
			{
				Menu(canvas, menu);
				foreach (string name in new[] { "Pattern", "NormalDetail", "Color1", "Color2", "Color3" })
				{
					GameObject b = Go(canvas, menu + "/Holder/ButtonsHolder/" + name, typeof(Button));
					Add<Image>(b, "ImageMask/Image");
					Add<Text>(b, "ImageMask/ID");
					Add<Image>(b, "Select");
					Add<Image>(b, "Deselect");
				}
			}

			DressDesigner.Menu load = Menu(canvas, "Load");
			GameObject rect = Go(load.transform, "Panel/Holder/ScrollRect", typeof(ScrollRect), typeof(LazyLoadMenuLoad));
			GameObject content = Go(rect, "Content", typeof(VerticalLayoutGroup));
			rect.GetComponent<ScrollRect>().content = content.GetComponent<RectTransform>();
			GameObject button = Go(content, "LoadButtonEmpty", typeof(Button), typeof(ScrollItem), typeof(LazyLoadMenuLoad));
			Add<Image>(button, "Holder/StoreLogo/Logo");
			button.GetComponent<LazyLoadMenuLoad>().image = Add<Image>(button, "Thumb");
			button.SetActive(false);

			DressDesigner.Menu share = Menu(canvas, "SharePicture");
			Add<Image>(share.gameObject, "Holder/ImageForFaceTwitter");
			Add<Image>(share.gameObject, "Holder/ImageForInstagram");
			Go(canvas, "WaterMark/Paspartu").SetActive(true);
			canvas.Find("WaterMark").gameObject.SetActive(false);
			Go(canvas, "OtherPartsOfMenu/BottomMenu");
			Go(canvas, "TextShare");

			menus.popUpMenu = Menu(canvas, "PopUp");
			menus.popUpText = Add<Text>(menus.popUpMenu.gameObject, "Text");
			menus.popUpMessages = new[] { "", "", "", "", "", "The design is saved." };
			menus.alertAnimator = Go(canvas, "Alert", typeof(Animator)).GetComponent<Animator>();
			menus.alertText = Add<Text>(menus.alertAnimator.gameObject, "Text");
			menus.alertMessages = new[] { "", "", "", "", "Unlock it first." };
			menus.tileHolder = Go(canvas, "EditMaterialDress/TileHolder");
			foreach (int tile in GlobalVariables.valuesForTile)
				Go(menus.tileHolder, tile + "/Selected");
			menus.arrowsToRotate = Go(canvas, "OtherPartsOfMenu/ArrowsToRotate");
			menus.addAccessoriesEditMaterialBtn = Go(canvas, "AddAccessories/EditMaterialBtn", typeof(Button));
			menus.metchSleevesBtn = Go(canvas, "SelectModels/MetchSleeves", typeof(Button));
			menus.shareDesignBtn = Go(canvas, "OtherPartsOfMenu/BottomMenu/ShareDesign", typeof(Button));
			menus.loading = Go(canvas, "Loading");

			// The order panel: prices start filled so that a save goes through.
			Transform panel = Go(canvas, "OrderPanel").transform;
			model.price = Field(panel, "Price", "100");
			model.sellPrice = Field(panel, "SellPrice", "20");
			model.unlockOnLvl = Field(panel, "UnlockOnLvl", "1");
			model.sellExp = Field(panel, "SellExp", "5");
			model.numOfClothes = Field(panel, "NumOfClothes", "10");
			model.orderTime = Field(panel, "OrderTime", "60");
			model.designTime = Field(panel, "DesignTime", "120");
			model.designPrice = Field(panel, "DesignPrice", "50");
			model.createThumb = Add<Toggle>(panel.gameObject, "CreateThumb");
			model.createTextures = Add<Toggle>(panel.gameObject, "CreateTextures");
			model.createThumb.isOn = model.createTextures.isOn = true;
			model.shopsAnimator = Go(canvas, "Shops", typeof(Animator)).GetComponent<Animator>();
		}

		static InputField Field(Transform parent, string name, string text)
		{
			InputField f = Add<InputField>(parent.gameObject, name);
			f.text = text;
			return f;
		}
	}
}
