using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The house, its walls, placed elements, the build bar and the close-up camera (issue 20).</summary>
public class Issue20Tests : GameTest
{
	const string Floor = "3DScene/House/Floors/Floor_1/";
	const string Category = "press ScriptsHolder MenuManager ClickedOnCategoryBtn";

	static string[] Buy(string category, string name)
	{
		return new[] { Category }.Concat(Pick(category, name)).ToArray();
	}

	[Fact]
	public void ABoughtRoomKeepsEachWallOnceAHiddenWallHidesItsPolesAndTheHouseSaves()
	{
		Start("House_01", tutorialDone: true);
		Run("wait 5s");
		ExperienceManager.Instance.AddExperience(GlobalVariables.listOfLevels[0].exp, "Test", "Test");
		Run("wait 2s", "tap " + Floor + "Rooms/Room_2/UnlockRoom_1", "wait 1", "press ScriptsHolder PopUpManager PopUpClickedOk", "wait 1");
		var walls = GlobalVariables.house.mainRoom.listOuterWalls;
		Assert.Equal(walls.Count, walls.Distinct().Count());
		Assert.Equal(6, GlobalVariables.house.listOfFloors[0].listOfOuterWalls.Count);

		// Shown whole, then hidden: its poles go down with its cells.
		Wall wall = walls.First(w => w.refToModel.name == "Wall_2");
		wall.ShowHideWall(true);
		wall.ShowHideWall(false);
		wall.Show(true);
		wall.ShowHideWall(false);
		Assert.False(wall.startPole.refToWallObj.activeSelf);
		Assert.False(wall.endPole.refToWallObj.activeSelf);

		// A room with no start tile yet (Room's own -1) still saves its floor cells.
		GlobalVariables.house.mainRoom.startFloorMat = -1;
		SC.saveManager.SaveCurrentHouseDesign(false);
		Assert.Contains("<Cell ", File.ReadAllText(Path.Combine(saveDir, "SAVED_DESIGNS", "House_01.xml")));
	}

	[Fact]
	public void OkOnAnInvalidSpotPutsAPlacedRackBackAndItsMaterialsAreMade()
	{
		Start("House_01", tutorialDone: true);
		Run("wait 5s");
		Run(Buy("Racks", "Rack_01"));
		Run("tap EditElementButtons/Ok", "wait 1s", Pick("Racks", "Rack_01")[1], "wait 1s");
		Run("wait 1s", "tap " + Floor + "Rooms/Room_1/Floor/Cell_12", "wait 1", "tap EditElementButtons/Ok", "wait 1s");
		Run(Category, "wait 1s", "tap " + Floor + "CreatedElements/Rack_01_2", "wait 1s");
		ElementObject rack = GlobalVariables.house.currentSelectedElement;
		Vector3 from = rack.GetCorrectPosition();
		// Moved onto the cash register, as a tap on its cell moves it, then Ok.
		SC.editElementManager.MoveElement(new Vector3(30, 0, 30));
		Assert.False(rack.correctPostionOrRotation);
		Run("press ScriptsHolder EditElementManager OkBtnPressed", "wait 1");
		Assert.Equal(from, rack.refToModel.transform.position);
		Assert.Equal(from, rack.GetCurrentPosition());

		// A model whose renderer has an empty slot, one more than its mesh's submeshes.
		MeshRenderer mr = rack.refToModel.transform.Find("Model").GetComponent<MeshRenderer>();
		mr.sharedMaterials = new[] { mr.sharedMaterials[0], null };
		Assert.Contains(null, rack.GetMaterialsForModel());
		rack.InstantiateMaterials();
		Assert.NotNull(mr.sharedMaterials[0]);
	}

	[Fact]
	public void ARackStillBuildingIsNotFinishedByLeavingTheShop()
	{
		BuildRackIn20s();
		Start("House_01", tutorialDone: true);
		Run("wait 5s");
		Run(Buy("Racks", "Rack_01"));
		Run("tap EditElementButtons/Ok", "wait 1s");
		ElementObject rack = GlobalVariables.house.listOfFloors[0].listOfElements.Single(e => e.category == "Racks");
		Assert.False(rack.finishCreation);
		Run("scene House_01", "wait 1");
		Assert.False(rack.finishCreation);
	}

	static int Copies(MonoBehaviour mb, string method)
	{
		var list = (System.Collections.IList)typeof(MonoBehaviour).GetField("coroutines", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mb);
		return list.Cast<object>().Count(c => c.GetType().GetField("root", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(c).GetType().Name.Contains(method));
	}

	[Fact]
	public void TheCloseUpOnTheAvatarFinishesAndRestartsCleanly()
	{
		Start("House_01", tutorialDone: true);
		Run("wait 5s");
		// The close-up of the inspector's lerpToHuman, on the avatar standing turned to 180.
		SC.humanManager.lerpToHuman = true;
		SC.humanManager.human.enabled = false;
		SC.humanManager.human.transform.eulerAngles = new Vector3(0, 180, 0);
		Run("press ScriptsHolder HumanManager ClickedOnEditHumanBtn", "wait 6s");
		Assert.False(SC.humanManager.learping);
		// Facing the avatar turned to 180, a drag turns the camera round it.
		float yaw = SC.cameraManager.cameraHolder.transform.eulerAngles.y;
		Run("drag 900 300 300 300 10", "wait 5");
		Assert.True(Mathf.Abs(Mathf.DeltaAngle(yaw, SC.cameraManager.cameraHolder.transform.eulerAngles.y)) > 5);

		// Out and in again: one hiding pass runs.
		Run("press ScriptsHolder HumanManager ClickedOnEditHumanBtn", "wait 6s", "press ScriptsHolder HumanManager ClickedOnEditHumanBtn", "wait 6s");
		Assert.Equal(1, Copies(SC.cameraManager, "FindElementToDisable"));

		// Left before the lerps in end: the way back is not fought by the way in.
		Run("press ScriptsHolder HumanManager ClickedOnEditHumanBtn", "wait 6s", "press ScriptsHolder HumanManager ClickedOnEditHumanBtn", "wait 3");
		SC.humanManager.editHuman = false;
		SC.cameraManager.LerpPosRotZoomToHuman(true);
		Run("wait 6s");
		Assert.False(SC.humanManager.learping);
	}
}
