// Test helpers: each test starts a scene from nothing on a fresh save folder and drives it with
// the host's typed lines, as a player would.
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected readonly string saveDir = Path.Combine(Path.GetTempPath(), "shop-test-" + Guid.NewGuid().ToString("N"));
	protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "shop-data-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		CopyDir(Path.Combine(AppContext.BaseDirectory, "Data"), dataDir);
	}

	static void CopyDir(string from, string to)
	{
		foreach (string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
		{
			string dest = Path.Combine(to, Path.GetRelativePath(from, f));
			Directory.CreateDirectory(Path.GetDirectoryName(dest));
			File.Copy(f, dest);
		}
	}

	/// <summary>Starts the scene with Random seeded; with tutorialDone the save already has the
	/// tutorial finished.</summary>
	protected string Start(string scene, bool tutorialDone = false, int seed = 1)
	{
		UnityEngine.Random.InitState(seed);
		if (tutorialDone)
		{
			Directory.CreateDirectory(saveDir);
			File.AppendAllText(Path.Combine(saveDir, "PlayerPrefs.txt"), "tutorial=s:Finished\n");
		}
		return GameHost.Start(scene, saveDir, dataDir);
	}

	/// <summary>Runs typed lines; fails on any exception the game threw.</summary>
	protected string Run(params string[] lines)
	{
		string output = string.Concat(lines.Select(GameHost.RunCommand));
		Assert.False(output.Contains("EXCEPTION") || output.Contains("error:"), output);
		return output;
	}

	/// <summary>A rack bought and stocked with Summer Dresses through the save, as a save keeps a stocked
	/// rack; then the shop restarted. edit changes the save further.</summary>
	protected void StartWithStockedRack(int dresses, Func<string, string> edit = null, params string[] before)
	{
		Start("House_01", tutorialDone: true);
		Run(new[] { "wait 5s" }.Concat(before).Concat(new[] { "press ScriptsHolder MenuManager ClickedOnCategoryBtn",
			"press Canvas/elementCategoryScroll/ScrollRect/Holder/Content/Racks ScrollItem OnCurrentElementCategoryClick Racks",
			"press Canvas/elementScroll/ScrollRect/Holder/Content/Rack_01 ScrollItem OnScrollClick", "press ScriptsHolder EditElementManager OkBtnPressed", "wait 1", "quit" }).ToArray());
		string save = Path.Combine(saveDir, "SAVED_DESIGNS", "House_01.xml");
		string stocked = File.ReadAllText(save).Replace("category=\"Racks\"", "category=\"Racks\" orderId=\"1\" orderCategory=\"Dresses\" numOfClothes=\"" + dresses + "\"");
		File.WriteAllText(save, edit == null ? stocked : edit(stocked));
		Start("House_01");
		Run("wait 1");
	}

	/// <summary>Picks a category in the catalogue, then an element of it.</summary>
	protected static string[] Pick(string category, string element)
	{
		return new[] { "press Canvas/elementCategoryScroll/ScrollRect/Holder/Content/" + category + " ScrollItem OnCurrentElementCategoryClick " + category,
			"press Canvas/elementScroll/ScrollRect/Holder/Content/" + element + " ScrollItem OnScrollClick", "wait 1s" };
	}

	/// <summary>Rack_01 takes 20 s to build in this test's copy of the catalogue.</summary>
	protected void BuildRackIn20s()
	{
		string catalogue = Path.Combine(dataDir, "Resources", "XML", "HouseElements.xml");
		File.WriteAllText(catalogue, File.ReadAllText(catalogue).Replace("name=\"Rack_01\" price=\"100\" exp=\"20\" secForCreation=\"0\"", "name=\"Rack_01\" price=\"100\" exp=\"20\" secForCreation=\"20\""));
	}

	protected static GameObject Find(string path) { return GameHost.Find(path); }

	public void Dispose()
	{
		PlayerLoop.Reset();
		foreach (string d in new[] { saveDir, dataDir }) if (Directory.Exists(d)) Directory.Delete(d, true);
	}
}
