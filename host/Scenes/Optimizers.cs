// The shop's optimisers (scene "House_01"), on the root object "Optimizers": each one's Optimize()
// is what its inspector button ran in the editor, so `press Optimizers COMPONENT Optimize` runs it.
// MeshOptimizerManager merges the street's buildings (Street/Buildings, blank houses across the road
// sharing a facade and a roof material) into Street/Buildings_OPTIMIZED, one object a material, and
// hides the originals; MeshRendererOptimizerManager gives every renderer under Street (the buildings,
// merged or not, and the traffic) the cheap settings (no shadows, no probes, no motion vectors, not
// static, as the traffic moves); AddMaterialToCanvasElement gives every Image of the Canvas the UI
// material "CanvasMaterial".
using UnityEngine;
using static Host.Build;

namespace Host
{
	public static class Optimizers
	{
		public static void Setup(Transform canvas)
		{
			GameObject holder = Root("Optimizers");

			GameObject buildings = Go(Root("Street"), "Buildings");
			Material facade = Mat("Facade"), roof = Mat("Roof");
			for (int i = 0; i < 3; i++)
			{
				GameObject building = Go(buildings, "Building_" + (i + 1)).At(-30 + i * 40, 0, -90).Layer("buildings");
				Part(Go(building, "Walls"), facade, 30, 20);
				Part(Go(building, "Roof"), roof, 30, 0).At(0, 20, 0);
			}
			holder.AddComponent<MeshOptimizerManager>().rootOfObjForOptimization = buildings.transform;

			holder.AddComponent<MeshRendererOptimizerManager>().rootOfObjForOptimization = buildings.transform.parent;

			var ui = holder.AddComponent<AddMaterialToCanvasElement>();
			ui.rootOfObjForOptimization = canvas;
			ui.material = Mat("CanvasMaterial");
		}

		/// <summary>A quad of width x height (flat when height is 0) with the material.</summary>
		static GameObject Part(GameObject go, Material material, float width, float height)
		{
			float w = width / 2;
			var mesh = new Mesh();
			mesh.vertices = height > 0
				? new[] { new Vector3(-w, 0, 0), new Vector3(w, 0, 0), new Vector3(w, height, 0), new Vector3(-w, height, 0) }
				: new[] { new Vector3(-w, 0, -w), new Vector3(w, 0, -w), new Vector3(w, 0, w), new Vector3(-w, 0, w) };
			mesh.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };
			mesh.triangles = new[] { 0, 2, 1, 0, 3, 2 };
			go.AddComponent<MeshFilter>().sharedMesh = mesh;
			go.AddComponent<MeshRenderer>().sharedMaterial = material;
			go.layer = go.transform.parent.gameObject.layer;
			return go;
		}
	}
}
