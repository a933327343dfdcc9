// Scene "MaterialGenerator", the catalogue editor: MaterialGenerator and ThumbGenerator with the
// managers they use, the catalogue models under 3DScene/House/ObjectsPool and the element scrolls.
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
	public static class MaterialGeneratorScene
	{
		public static void Setup()
		{
			Transform canvas = Root("Canvas", typeof(RectTransform), typeof(Canvas)).transform;
			GameObject holder = Root("ScriptsHolder");
			var mg = holder.AddComponent<MaterialGenerator>();
			var mm = holder.AddComponent<MenuManager>();
			var hm = holder.AddComponent<HouseManager>();
			var sm = holder.AddComponent<ScrollManger>();
			holder.AddComponent<SaveManager>();
			var tg = holder.AddComponent<ThumbGenerator>();
			ShopScene.House(hm);
			ShopScene.Canvas(canvas, mm, null, null, null, null, null, sm);
			mg.canvas = canvas.gameObject;
			// The element list looks at the tutorial when it lists racks (ScrollManger.cs:773).
			var tm = holder.AddComponent<TutorialManager>();
			tm.wellcomeMenu = Menu(canvas, "Tutorial/wellcomeMenu");
			tm.hand = (RectTransform)Go(canvas, "Tutorial/Hand").transform;
			tm.canvas = canvas;
			mg.mainCameraHolder = Root("CameraHolder");
			mg.mainCamera = tg.mainCamera = Add<Camera>(mg.mainCameraHolder, "MainCamera");
			mg.refToModel = tg.refToModel = Root("3DScene/ModelHolder");
			// The wall and floor previews are built as the shop's wall and floor cells: the edited
			// material "MaterialForGeneration" second, where SetHouseMaterial sets it (sharedMaterials[1]).
			mg.refToMaterialModelWall = Root("3DScene/MaterialModelWall").Mesh("OuterWall", "MaterialForGeneration");
			mg.refToMaterialModelFloor = Root("3DScene/MaterialModelFloor").Mesh("FloorOut", "MaterialForGeneration");
			mg.renderTexture = mg.mainCamera.targetTexture = new RenderTexture(256, 256, 24);
			foreach (Component c in holder.GetComponents<Component>()) Fill(c, c is HouseManager ? holder.transform : canvas, "previousScroll");
			Defaults();
		}
	}
}
