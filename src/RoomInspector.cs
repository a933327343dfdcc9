/*
 * Builds a Room from the scene on Awake. It takes the inner wall material from the listed walls
 * and wraps each floor child as a FloorCell with a globally numbered id and name. It stores the
 * walls as the room's outer walls, then hides the floor, the wall objects and their poles.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;


public class RoomInspector : MonoBehaviour 
{
	public Room room;
	public List<WallsForRoom> listOfWallToPaint;

	void Awake()
	{
		room = new Room();

		//Temp House And Room
		foreach(WallsForRoom wallToPaint in listOfWallToPaint)
		{
			// Reads only each wall's first cell; if several walls carry an InnerWall material, the
			// last wall in the list wins.
			MeshRenderer mesh = wallToPaint.wallInspector.wall.listOfWallCells[0].refToModel.transform.Find("wallCell").GetComponent<MeshRenderer>();

			Material[] mats = mesh.sharedMaterials;

			foreach(Material mat in mats)
			{
				if(mat.name.Contains("InnerWall"))
				{
					room.innerMaterial = mat;
					break;
				}
			}
		}

		// The floor material comes from the first child's second material slot, so floor meshes
		// need at least two materials.
		if(transform.Find("Floor").childCount != 0)
			room.refToMaterialForFloor = transform.Find("Floor").GetChild(0).GetComponent<MeshRenderer>().sharedMaterials[1];				

		//Deactivate floor of room
		room.refToFloorOfRoom = transform.Find("Floor").gameObject;
		room.listOfFloorCellsForRoom = new List<FloorCell>();

		foreach(Transform child in room.refToFloorOfRoom.transform)
		{
			FloorCell tmpCell = new FloorCell();

			MeshRenderer mesh = child.GetComponent<MeshRenderer>();
			tmpCell.currentMaterial = mesh.sharedMaterials[1];
			tmpCell.refToModel = child.gameObject;
			// Ids continue from the shared counter: a room with 4 cells built after one with 6
			// gets Cell_6 to Cell_9.
			tmpCell.id = GlobalVariables.idOfFloorCellsTmp;
			tmpCell.refToModel.name = "Cell_" + GlobalVariables.idOfFloorCellsTmp;
			room.listOfFloorCellsForRoom.Add(tmpCell);
			GlobalVariables.idOfFloorCellsTmp ++;
		}

		room.refToFloorOfRoom.SetActive(false);

		room.refToModel = gameObject;
		room.name = gameObject.name;


		List<Wall> tmpList = new List<Wall>();

		foreach(WallsForRoom wallToPaint in listOfWallToPaint)
		{
			wallToPaint.wallInspector.gameObject.SetActive(false);

			tmpList.Add(wallToPaint.wallInspector.wall);
			wallToPaint.wallInspector.endPole.gameObject.SetActive(false);
			wallToPaint.wallInspector.startPole.gameObject.SetActive(false);
		}
	
		room.listOuterWalls = new List<Wall>(tmpList);
	}

	void Update()
	{
	}
}
