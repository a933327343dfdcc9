/*
 * Holds one room's floor cells, outer walls and materials, and finds cells by id, model, exact
 * position or distance. The floor and wall material setters keep the prior id in a previous field.
 * Unlock merges this room into the house's main room: it removes walls marked for disabling, moves
 * this room's walls and floor cells into the main room's lists, shows the next room's upgrade
 * panels and re-places sticky elements. The nearest-point lookups seed from element 0, so they
 * need non-empty lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class Room : ElementObject
{
	/// <summary>
	/// -1 means no material is set; the setters move a value into the previous field only once it
	/// is no longer -1.
	/// </summary>
	public int startFloorMat = -1;
	public int previousFloorMat = -1;
	public int currentWallMat = -1;
	public int previousWallMat = -1;
	public bool unlocked;
	public GameObject refToFloorOfRoom;
	public List<FloorCell> listOfFloorCellsForRoom;

	public Material innerMaterial;
	public Material refToMaterialForFloor;
	public List<Wall> listOuterWalls;
	
	public int startFloorMatRotation;
	private GameObject infoPanel_1;
	private GameObject infoPanel_2;
	public Room () : base ()
	{
	}

	/// <summary>
	/// Both children must exist under root, since gameObject is read from each Find result
	/// directly.
	/// </summary>
	public void SetInfoToPannel(GameObject root)
	{
		infoPanel_1 = root.transform.Find ("UnlockRoom_1").gameObject;
		infoPanel_2 = root.transform.Find ("UnlockRoom_2").gameObject;
	}

	public void SetDefaultMatId(int id)
	{
		foreach (FloorCell fc in listOfFloorCellsForRoom) {
			fc.currentMatID = id;
		}
	}

	/// <summary>
	/// Reading materials[1] makes Unity clone the material for this renderer, so the cell gets its
	/// own instance; it goes back into slot 1 of the shared array, is copied to the first child if
	/// any, and gets the house material registered under idOfMaterial, which must be a key of
	/// dicOfFloorMaterials.
	/// </summary>
	public void SetMaterialOnFloorCell(int idOfCell, int idOfMaterial)
	{
		foreach (FloorCell fc in listOfFloorCellsForRoom) {
			if (fc.id == idOfCell) {
				fc.prevMatID = fc.currentMatID;
				fc.currentMatID = idOfMaterial;
				fc.prevMaterial = fc.currentMaterial;
				fc.currentMaterial = fc.refToModel.GetComponent<MeshRenderer>().materials[1];
				Material[] mats = (fc.refToModel.GetComponent<MeshRenderer>()).sharedMaterials;
				mats[1] = fc.currentMaterial;
				fc.refToModel.GetComponent<MeshRenderer>().sharedMaterials = mats;

				if (fc.refToModel.transform.childCount > 0) {
					(fc.refToModel.transform.GetChild (0).GetComponent<MeshRenderer> ()).sharedMaterials = mats;
				}
				SC.materialManager.SetHouseMaterial (fc.currentMaterial, GlobalVariables.dicOfFloorMaterials [idOfMaterial]);
			}
		}
	}

	/// <summary>
	/// Returns the material of the first other cell with the same material id, or null when no
	/// other cell uses it.
	/// </summary>
	public Material GetSameMaterialFromCell(FloorCell floorCell)
	{
		Material mat = null;
		foreach (FloorCell fc in listOfFloorCellsForRoom) {
			if (fc.id != floorCell.id) {
				if (fc.currentMatID == floorCell.currentMatID) {
					mat = fc.currentMaterial;
					return mat;
				}
			}
		}
		return mat;
	}

	/// <summary>
	/// Scans every cell without stopping, so with repeated ids the last match wins; null when
	/// nothing matches.
	/// </summary>
	public FloorCell ReturnFlootCell(int id)
	{
		FloorCell fcTmp = null;
		foreach (FloorCell fc in listOfFloorCellsForRoom) {
			if (fc.id == id) {
				fcTmp = fc;
			}
		}

		return fcTmp;
	}

	/// <summary>
	/// Compares Unity instance ids, so only the exact model object matches, not a copy of it.
	/// </summary>
	public FloorCell ReturnFloorCell(GameObject tmpObj)
	{
		FloorCell fcTmp = null;
		foreach (FloorCell fc in listOfFloorCellsForRoom) {
			if (fc.refToModel.GetInstanceID() == tmpObj.GetInstanceID()) {
				fcTmp = fc;
			}
		}
		
		return fcTmp;
	}

	/// <summary>
	/// Only a strictly smaller distance replaces the best cell, so ties keep the earlier one; with
	/// distances 5, 3, 3 the second cell is returned.
	/// </summary>
	public FloorCell ReturnNearestFloorCell()
	{
		float tmpDist1 = Vector3.Distance(listOfFloorCellsForRoom[0].refToModel.transform.position, SC.cameraManager.cameraHolder.transform.position);
		FloorCell fcTmp = listOfFloorCellsForRoom[0];
		foreach (FloorCell fc in listOfFloorCellsForRoom) {
			float tmpDist2 = Vector3.Distance(fc.refToModel.transform.position, SC.cameraManager.cameraHolder.transform.position);
			if (tmpDist1 > tmpDist2) {
				tmpDist1 = tmpDist2;
				fcTmp = fc;
			}
		}
		
		return fcTmp;
	}

	/// <summary>
	/// Cell positions are flattened to y = 0 before the comparison, so tmpPos needs y = 0 as well;
	/// Vector3 == allows only tiny float differences.
	/// </summary>
	public FloorCell ReturnFloorCell(Vector3 tmpPos)
	{
		FloorCell fcTmp = null;
		foreach (FloorCell fc in listOfFloorCellsForRoom) {
			Vector3 tmpPos1 = fc.refToModel.transform.position;
			tmpPos1.y = 0;
			if (tmpPos1 == tmpPos) {
				fcTmp = fc;
			}
		}
		
		return fcTmp;
	}

	/// <summary>
	/// Same search as the camera version, but measured from pos and returning the nearest cell's
	/// position rather than the cell.
	/// </summary>
	public Vector3 ReturnNearestFloorCell(Vector3 pos)
	{
		float tmpDist1 = Vector3.Distance(pos, listOfFloorCellsForRoom[0].refToModel.transform.position);
		FloorCell fcTmp = listOfFloorCellsForRoom[0];
		foreach (FloorCell fc in listOfFloorCellsForRoom) {
			float tmpDist2 = Vector3.Distance(pos, fc.refToModel.transform.position);
			if (tmpDist1 > tmpDist2) {
				tmpDist1 = tmpDist2;
				fcTmp = fc;
			}
		}

		return fcTmp.refToModel.transform.position;
	}

	/// <summary>
	/// Searches every sticky point of every cell of the room's outer walls; the first wall's first
	/// cell must hold at least one point to seed the search.
	/// </summary>
	public Vector3 ReturnNearestStickyWallCell(Vector3 pos)
	{
		float tmpDist1 = Vector3.Distance(pos, listOuterWalls[0].listOfWallCells[0].stickySpaces[0]);
		Vector3 fcTmp = listOuterWalls[0].listOfWallCells[0].stickySpaces[0];
		foreach (Wall w in listOuterWalls) {
			foreach(WallCell wc in w.listOfWallCells)
			{
				foreach(Vector3 v in wc.stickySpaces)
				{
					float tmpDist2 = Vector3.Distance(pos, v);
					if (tmpDist1 > tmpDist2) {
						tmpDist1 = tmpDist2;
						fcTmp = v;
					}
				}
			}
		}
		
		return fcTmp;
	}

	/// <summary>
	/// Example: with startFloorMat 3, calling with 5 gives previous 3 and start 5; the first call,
	/// from -1, leaves previous at -1.
	/// </summary>
	public void SetStartFloorMaterial(int mat)
	{
		if (startFloorMat != -1) {
			previousFloorMat = startFloorMat;
		}
		startFloorMat = mat;
	}
	
	public void SetWallMaterial(int mat)
	{
		if (currentWallMat != -1) {
			previousWallMat = currentWallMat;
		}
		currentWallMat = mat;
	}

	/// <summary>
	/// Panels are null until SetInfoToPannel runs and are then skipped; SetActive is called only
	/// when the state differs.
	/// </summary>
	public void ShowUpgradeRoomPanels(bool show)
	{
		if (infoPanel_1 != null && infoPanel_1.activeSelf != show) {
			infoPanel_1.SetActive (show);
		}
		if (infoPanel_2 != null && infoPanel_2.activeSelf != show) {
			infoPanel_2.SetActive (show);
		}
	}

	public void Unlock()
	{
		unlocked = true;
		ShowUpgradeRoomPanels (false);

		// Unlocking always works on the first floor of the house.
		Floor tmpFloor = GlobalVariables.house.listOfFloors [0];

		tmpFloor.currentUpgradeOfRoom += 1;
		// Example: after the first unlock the counter is 1, so the room at index 2 gets its panels
		// shown if the floor has at least three rooms.
		if (tmpFloor.listOfRooms.Count > tmpFloor.currentUpgradeOfRoom+1) {
			tmpFloor.listOfRooms[tmpFloor.currentUpgradeOfRoom+1].ShowUpgradeRoomPanels(true);
		}

		// Runs backwards because walls leave the list during the loop; kept walls are removed at i
		// and appended at the end, where the falling index never reaches them again.
		for (int i = GlobalVariables.house.mainRoom.listOuterWalls.Count - 1; i >= 0; i--) {
			Wall wTmp = GlobalVariables.house.mainRoom.listOuterWalls[i];
			// A wall marked for disabling loses its poles and model and is dropped from both the
			// main room's and the floor's wall lists.
			if (wTmp.wallForDisable) {
				if (wTmp.startPole != null)
				{
					GameObject.DestroyImmediate(wTmp.startPole.refToModel);
				}
				if (wTmp.endPole != null)
				{
					GameObject.DestroyImmediate(wTmp.endPole.refToModel);
				}
				GlobalVariables.house.mainRoom.listOuterWalls.Remove(wTmp);
				GameObject.DestroyImmediate(wTmp.refToModel);
				tmpFloor.listOfOuterWalls.Remove(wTmp);
			}
			else
			{
					// On north and east walls, a cell with a both-sides variant switches to it:
					// the old wall object is destroyed, the variant takes its name and the wall's
					// visibility, and the base is recentred on x with unit scale.
					if (wTmp.direction == 'N' || wTmp.direction == 'E')
					{
						foreach (WallCell wc in wTmp.listOfWallCells)
						{
							if(wc.refToModel.transform.Find("wallCell_bothSides") != null)
							{
								GameObject.DestroyImmediate(wc.refToWallObj);
								GameObject tmpNew = wc.refToModel.transform.Find("wallCell_bothSides").gameObject;
								tmpNew.SetActive(wTmp.showWall);
								tmpNew.name = "wallCell";
								wc.refToWallObj = tmpNew;

								Transform tmpBase = wc.refToBaseObj.transform;
								Vector3 tmpPos = tmpBase.localPosition;
								tmpPos.x = 0;
								tmpBase.localPosition = tmpPos;
								tmpBase.localScale = Vector3.one;
							}
						}
					}
				GlobalVariables.house.mainRoom.listOuterWalls.RemoveAt(i);
				tmpFloor.listOfOuterWalls.Remove(wTmp);
				GlobalVariables.house.mainRoom.listOuterWalls.Add(wTmp);
				tmpFloor.listOfOuterWalls.Add(wTmp);
			}
		}
			// This room's walls and poles are reactivated and appended to the main room's wall
			// list; the room's own list is cleared afterwards.
			foreach (Wall wTmp in this.listOuterWalls) {
				if(wTmp.refToModel != null && !wTmp.refToModel.activeSelf)
				{
					wTmp.refToModel.SetActive(true);
				}
				if(wTmp.startPole != null && wTmp.startPole.refToModel != null && !wTmp.startPole.refToModel.activeSelf)
				{
					wTmp.startPole.refToModel.SetActive(true);
				}
				if(wTmp.endPole != null && wTmp.endPole.refToModel != null && !wTmp.endPole.refToModel.activeSelf)
				{
					wTmp.endPole.refToModel.SetActive(true);
				}
				Vector3 tmpForward = wTmp.ReturnDirenction();
				Vector3 tmpCameraForvard = SC.cameraManager.mainCamera.transform.forward;
				tmpCameraForvard.y = 0;
				tmpForward.y = 0;
				float tmpFloat = Vector3.Angle(tmpForward, tmpCameraForvard);
				
				bool showEndPole = false;
				// The end pole and the wall are shown only when the wall direction is less than 90
				// degrees from the flat camera forward, so the wall the camera looks straight at shows.
				if (tmpFloat >= 0 && tmpFloat < 90)
				{
					showEndPole = true;
				}
				wTmp.Show(showEndPole);
				GlobalVariables.house.mainRoom.listOuterWalls.Add(wTmp);
			}
			this.listOuterWalls.Clear();
		Material tmpMat = GlobalVariables.house.mainRoom.refToMaterialForFloor;
		// A main room cell with a child model is replaced by that child. The child is detached
		// before Destroy, so it survives its parent, then it is reattached under the old parent
		// and activated.
		foreach (FloorCell fc in GlobalVariables.house.mainRoom.listOfFloorCellsForRoom) {
			if(fc.refToModel.transform.childCount > 0)
			{
				Transform tmpObjParent = fc.refToModel.transform.parent;								
				Transform tmpObjChild = fc.refToModel.transform.GetChild(0);
				tmpObjChild.SetParent(null);
				GameObject.Destroy(fc.refToModel);
				tmpObjChild.SetParent(tmpObjParent);								
				tmpObjChild.gameObject.SetActive(true);
				fc.refToModel = tmpObjChild.gameObject;
			}
		}

		refToFloorOfRoom.SetActive (true);
		// This room's cells join the main room with its start floor material id and on the
		// floorCell layer; the room's own list is then emptied.
		foreach(FloorCell fc in listOfFloorCellsForRoom)
		{
			fc.currentMatID = GlobalVariables.house.mainRoom.startFloorMat;
			fc.prevMatID = GlobalVariables.house.mainRoom.startFloorMat;
			fc.refToModel.layer = LayerMask.NameToLayer("floorCell");
			GlobalVariables.house.mainRoom.listOfFloorCellsForRoom.Add(fc);
		}
		listOfFloorCellsForRoom.Clear ();
		refToMaterialForFloor = tmpMat;
		
		// Sticky elements on both of the floor's element lists are re-placed after the walls have
		// moved.
		foreach(ElementObject eo in tmpFloor.listOfElements)
		{
			if(eo.stickyElement)
			{
				eo.MoveStickyHouseElementToSeconfWall();
			}
		}
		
		foreach(ElementObject eo in tmpFloor.listOfWallElements)
		{
			if(eo.stickyElement)
			{
				eo.MoveStickyHouseElementToSeconfWall();
			}
		}

		foreach (Floor f in GlobalVariables.house.listOfFloors) {
			foreach (ElementObject el in f.listOfElements) {
				el.DisablePositionForHumans();
			}
		}
	}

	/// <summary>
	/// Slot 0 is skipped. Because the shared materials are edited in place, every renderer that
	/// uses them changes as well.
	/// </summary>
	private void SetPolesMaterialSameAsMainRoom(Material matToSet, List<WallCell> listOfPolesToSetNewMat)
	{
		foreach (WallCell wc in listOfPolesToSetNewMat) {
			foreach(Transform t in wc.refToModel.transform)
			{
				MeshRenderer mr = t.GetComponent<MeshRenderer>();
				Material[] tmpMats = mr.sharedMaterials;
				for (int i = 1; i < tmpMats.Length; i++)
				{
					if (tmpMats[i].name.Contains("Inner"))
					{
						tmpMats[i].CopyPropertiesFromMaterial(matToSet);
					}
				}
				mr.materials = tmpMats;
			}
		}
	}

	/// <summary>
	/// Applies matToSet to every cell of this room's outer walls.
	/// </summary>
	private void SetWallMaterialSameAsMainRoom(Material matToSet)
	{
		foreach (Wall w in this.listOuterWalls) {
			foreach (WallCell wc in w.listOfWallCells)
			{
				SetMaterialToWall(wc, matToSet);
			}
		}
	}

	/// <summary>
	/// Each of the cell model's first two children needs a material named with Inner; when several
	/// match, the last one is replaced, since the scan does not stop early.
	/// </summary>
	private void SetMaterialToWall(WallCell wc, Material matToSet)
	{
		int index = -1;
		int i = 0;
		Material[] tmpMats = wc.refToModel.transform.GetChild(0).GetComponent<MeshRenderer>().sharedMaterials;
		foreach (Material m in tmpMats) {
			if (m.name.Contains("Inner"))
			{
				index = i;
			}
			i += 1;
		}
		tmpMats[index] = matToSet;			
		wc.refToModel.transform.GetChild(0).GetComponent<MeshRenderer>().sharedMaterials = tmpMats;
		
		index = -1;
		i = 0;
		tmpMats = wc.refToModel.transform.GetChild(1).GetComponent<MeshRenderer>().sharedMaterials;
		foreach (Material m in tmpMats) {
			if (m.name.Contains("Inner"))
			{
				index = i;
			}
			i += 1;
		}
		tmpMats[index] = matToSet;			
		wc.refToModel.transform.GetChild(1).GetComponent<MeshRenderer>().sharedMaterials = tmpMats;
	}
}
