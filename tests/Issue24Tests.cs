using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

/// <summary>The mesh optimiser on the shop's street (Optimizers/MeshOptimizerManager).</summary>
public class Issue24Tests : GameTest
{
	/// <summary>A quad with the given uvs (none when null) and the renderer's materials.</summary>
	static MeshRenderer Quad(GameObject go, Vector2[] uv, params Material[] materials)
	{
		var mesh = new Mesh();
		mesh.vertices = new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(1, 1, 0), new Vector3(0, 1, 0) };
		if (uv != null) mesh.uv = uv;
		mesh.triangles = new[] { 0, 2, 1, 0, 3, 2 };
		go.AddComponent<MeshFilter>().sharedMesh = mesh;
		MeshRenderer r = go.AddComponent<MeshRenderer>();
		r.sharedMaterials = materials;
		return r;
	}

	[Fact]
	public void MergedMeshesKeepTheirLightmapPagesUvsAndColorsAndLeaveHiddenOnesOut()
	{
		Start("House_01", tutorialDone: true);
		Run("wait 1");
		GameObject buildings = Find("Street/Buildings");
		var uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };
		Material paged = Build.Mat("Paged");
		// Two renderers of one material on two lightmap pages, lit through their first UV set.
		MeshRenderer lit0 = Quad(Build.Go(buildings, "Lit_0"), uv, paged);
		lit0.lightmapIndex = 0;
		lit0.lightmapScaleOffset = new Vector4(0.5f, 0.5f, 0.5f, 0f);
		Quad(Build.Go(buildings, "Lit_1"), uv, paged).lightmapIndex = 1;
		// A mesh under an inactive parent, and one without UVs.
		Quad(Build.Go(buildings, "Hidden/Inside"), uv, Build.Mat("HiddenMat"));
		Find("Street/Buildings/Hidden").SetActive(false);
		Quad(Build.Go(buildings, "NoUv"), null, Build.Mat("Plain"));

		Run("press Optimizers MeshOptimizerManager Optimize", "wait 1");
		List<Transform> merged = Find("Street/Buildings_OPTIMIZED").transform.Cast<Transform>().ToList();
		Assert.DoesNotContain(merged, t => t.name == "HiddenMat");
		Assert.Contains(merged, t => t.name == "Plain");
		Assert.Equal(new[] { 0, 1 }, merged.Where(t => t.name == "Paged").Select(t => t.GetComponent<MeshRenderer>().lightmapIndex).OrderBy(i => i));
		Mesh page0 = merged.Single(t => t.name == "Paged" && t.GetComponent<MeshRenderer>().lightmapIndex == 0).GetComponent<MeshFilter>().sharedMesh;
		Assert.Contains(new Vector2(1f, 0.5f), page0.uv2);

		// A coloured mesh of two submeshes, each using three of its eight vertices: each part keeps its
		// colours, one a vertex (the engine rejects a colour array of another length, so the parts are read).
		GameObject coloured = Build.Go(buildings, "Coloured");
		MeshRenderer r = Quad(coloured, uv, paged, paged);
		Mesh a = new Mesh(), b = new Mesh();
		a.vertices = b.vertices = coloured.GetComponent<MeshFilter>().sharedMesh.vertices;
		a.uv = b.uv = uv;
		a.colors = new[] { Color.red, Color.green, Color.blue, Color.white };
		b.colors = new[] { Color.black, Color.yellow, Color.clear, Color.white };
		a.triangles = new[] { 0, 2, 1 };
		b.triangles = new[] { 0, 3, 2 };
		Mesh mesh = coloured.GetComponent<MeshFilter>().sharedMesh;
		mesh.CombineMeshes(new[] { new CombineInstance { mesh = a }, new CombineInstance { mesh = b } }, false, false, false);
		var parts = (List<Mesh>)typeof(MeshOptimizerManager).GetMethod("SeperateMeshToSubmashes", BindingFlags.NonPublic | BindingFlags.Instance)
			.Invoke(Find("Optimizers").GetComponent<MeshOptimizerManager>(), new object[] { r, coloured.GetComponent<MeshFilter>() });
		Assert.Equal(new[] { Color.red, Color.blue, Color.green }, parts[0].colors);
		Assert.Equal(new[] { Color.black, Color.white, Color.clear }, parts[1].colors);
	}
}
