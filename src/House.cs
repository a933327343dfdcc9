/*
 * Builds the house's runtime model from the scene and places new furniture into it. Initialize
 * calls GetFloors, which scans the active children of 3DScene/House/Floors and wraps each one in a
 * Floor holding its poles, outer walls, rooms, grid and move plane; Initialize then indexes those
 * floors by id. Most other methods act on the floor at currentFloor, often reached through
 * GlobalVariables.house instead of this instance, so they assume this object is that global house.
 * InstantiateElement and InstantiateWallElement clone a template element's model under the floor's
 * holder and rebuild its per-instance lists from child transforms. The remaining helpers focus the
 * grid shader, switch floor visibility and disable wall cells covered by wall elements.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class House {
	public Dictionary<int, ElementObject> dicOfStaticElements;
	public List<ElementObject> listOfStaticElements;
	public ElementObject currentSelectedElement;
	public FloorCell currentSelectedFloorCell;
	public Room currentSelectedRoom;
	public GameObject roof;
	public GameObject garden;
	public List<Floor> listOfFloors;
	public Dictionary<int, Floor> dicOfFloors;
	public int numOfFloors;
	public int currentFloor;
	public DateTime savedHouse;
	public Room mainRoom;

	public Room roomToUnlock;

	public List<int> unlockedWallMaterials;
	public List<int> unlockedFloorMaterials;


	/// <summary>
	/// Must run before any floor-based method, because listOfFloors is null until then.
	/// Dictionary.Add throws if two floors share an id. numOfFloors is not reset here, so a second
	/// call continues the currentLevel numbering from the previous count.
	/// </summary>
	public void Initialize () {
		unlockedWallMaterials = new List<int> ();
		unlockedFloorMaterials = new List<int> ();
		listOfFloors = new List<Floor> (GetFloors ());
		dicOfFloors = new Dictionary<int, Floor> ();
		foreach (Floor floor in listOfFloors) {
			dicOfFloors.Add (floor.id, floor);
		}
		currentFloor = 0;
	}

	public ElementObject InstantiateElement (ElementObject el) {
		Floor floor = GlobalVariables.house.listOfFloors[GlobalVariables.house.currentFloor];
		Transform parentOfInstantiatedElements = floor.refToModel.transform.Find ("CreatedElements").transform;
		string objectName = Parser.ReturnMaxName (parentOfInstantiatedElements, el.refToModel.name);

		ElementObject newElement = new ElementObject ();
		newElement.SetValues (el);

		// If the floor returns a created element for this template, that element's Model child is
		// copied into the clone instead of calling InstantiateMaterials. The copy is reset to
		// local origin, zero rotation and unit scale.
		ElementObject returnedLastPlacedElement = floor.ReturnCreatedElement(el);

		newElement.refToModel = MonoBehaviour.Instantiate (el.refToModel);
		
		if (returnedLastPlacedElement != null) {
			// DestroyImmediate is used because Destroy waits until the end of the frame. With
			// Destroy, the later Find("Model") calls could still hit the old child instead of the
			// copy added below.
			UnityEngine.Object.DestroyImmediate(newElement.refToModel.transform.Find("Model").gameObject);
			GameObject model= MonoBehaviour.Instantiate(returnedLastPlacedElement.refToModel.transform.Find ("Model").gameObject, Vector3.zero, returnedLastPlacedElement.refToModel.transform.Find ("Model").transform.rotation);
			model.name = "Model";
			model.transform.SetParent(newElement.refToModel.transform);
			model.transform.localPosition = Vector3.zero;
			model.transform.localEulerAngles = Vector3.zero;
			model.transform.localScale = Vector3.one;
		} else {
			newElement.InstantiateMaterials();
		}
		
		newElement.refToModel.name = objectName;
		newElement.refToModel.transform.SetParent (parentOfInstantiatedElements);
		newElement.refToModel.transform.localScale = Vector3.one;

		// The lists are cleared and then refilled from this clone's own child transforms, so their
		// entries refer to objects under the new model.
		newElement.busyPositions.Clear();
		if(newElement.refToModel.GetComponent<RackManager>() != null) {
			newElement.refToRackManager = newElement.refToModel.GetComponent<RackManager>();
		}
		if(newElement.positionForHuman != null) {
			newElement.positionForHuman.Clear();
		}
		if(newElement.freePositionForHuman != null) {
			newElement.freePositionForHuman.Clear();
		}
		
		if (newElement.refToModel.transform.Find ("IsCorrectPosition") != null) {
			newElement.refToFloorSprite = newElement.refToModel.transform.Find ("IsCorrectPosition").gameObject;
			newElement.refToFloorSprite.SetActive (false);
		}
		// The model must have a BusyPositions child; otherwise Find returns null and the
		// .transform access throws.
		foreach (Transform position in newElement.refToModel.transform.Find ("BusyPositions").transform) {
			newElement.busyPositions.Add (position.gameObject);
		}
		if (newElement.refToModel.transform.Find ("PositionForHuman") != null) {
			foreach (Transform posForHuman in newElement.refToModel.transform.Find ("PositionForHuman").transform) {
				newElement.positionForHuman.Add (posForHuman.gameObject);
				// Adds one true per human position, keeping freePositionForHuman the same length
				// as positionForHuman and matched to it by index.
				newElement.freePositionForHuman.Add(true);
			}
		}

		if (newElement.elementForCustomer) {
			if(newElement.refToModel.transform.Find("PanelHolder") != null) {
				newElement.panelForRack = newElement.refToModel.transform.Find("PanelHolder").gameObject;
			}
		}

		newElement.refToQueueManager = newElement.refToModel.GetComponent<QueueManager>();

		// Only cash registers, dressing rooms and mirrors have their QueueManager initialized, so
		// those models must carry that component.
		if (newElement.cashRegister || newElement.dressingRoom || newElement.mirror) {
			newElement.refToQueueManager.Initialize ();
		}

		// Re-enables the sprite that was hidden above. This needs refToFloorSprite to be set,
		// either from the IsCorrectPosition child or from the values copied by SetValues.
		newElement.refToFloorSprite.SetActive (true);
		newElement.refToModel.GetComponent<ElementObjectInspector>().UpdateElementObject (newElement);
		newElement.SetCorrectPosition (Vector3.zero);
		newElement.SetMaterial();



		return newElement;
	}

	/// <summary>
	/// A reduced version of InstantiateElement: it always calls InstantiateMaterials and does no
	/// Model reuse, human positions, rack, panel or queue setup.
	/// </summary>
	public ElementObject InstantiateWallElement (ElementObject el) {
		Floor floor = GlobalVariables.house.listOfFloors[GlobalVariables.house.currentFloor];
		Transform parentOfInstantiatedElements = floor.refToModel.transform.Find ("CreatedWallElements").transform;

		string objectName = Parser.ReturnMaxName (parentOfInstantiatedElements, el.refToModel.name);

		ElementObject newElement = new ElementObject ();
		newElement.SetValues (el);

		newElement.refToModel = MonoBehaviour.Instantiate (el.refToModel);
		newElement.InstantiateMaterials ();
		newElement.refToModel.name = objectName;
		newElement.refToModel.transform.SetParent (parentOfInstantiatedElements);
		newElement.refToModel.transform.localScale = Vector3.one;
		
		newElement.busyPositions.Clear();
		if (newElement.refToModel.transform.Find ("IsCorrectPosition") != null) {
			newElement.refToFloorSprite = newElement.refToModel.transform.Find ("IsCorrectPosition").gameObject;
			newElement.refToFloorSprite.SetActive (false);
		}
		foreach (Transform position in newElement.refToModel.transform.Find ("BusyPositions").transform) {
			newElement.busyPositions.Add (position.gameObject);
		}

		newElement.refToFloorSprite.SetActive (true);
		newElement.refToModel.GetComponent<ElementObjectInspector>().UpdateElementObject (newElement);
		newElement.SetCorrectPosition (Vector3.zero);		
		newElement.SetMaterial();


		return newElement;
	}

	/// <summary>
	/// Returns a fresh copy containing only the outer wall cells of the current floor.
	/// </summary>
	public List<WallCell> GetWallCellsForCurrentFloor () {
		List<WallCell> wallCells = new List<WallCell> (GetOuterWallCells());

		return wallCells;
	}

	public List<WallCell> GetOuterWallCells () {
		List<WallCell> wallCells = new List<WallCell> ();
		Floor floor = GlobalVariables.house.listOfFloors[GlobalVariables.house.currentFloor];
		foreach (Wall wall in floor.listOfOuterWalls) {
			foreach (WallCell cell in wall.listOfWallCells) {
				wallCells.Add (cell);
			}
		}
		return wallCells;
	}

	public void ResetCurrentGridFloor() {
		listOfFloors[currentFloor].ResetGrid();
	}

	public Floor ReturnCurrentFloor() {
		return listOfFloors[currentFloor];
	}

	/// <summary>
	/// Calls DisableEnableWallCell(true) on each wall cell that has a sticky space equal to a wall
	/// element's position. Unity's Vector3 == compares within a small tolerance, so tiny float
	/// drift still matches. A cell matched by several positions is called once per match.
	/// </summary>
	public void DisableWallsWhereIsWallElements () {
		Floor floor = listOfFloors [currentFloor];
		List<WallCell> wallCells = new List<WallCell>(GetWallCellsForCurrentFloor());

		foreach (ElementObject el in floor.listOfWallElements) {
			foreach (WallCell cell in wallCells) {
				foreach (Vector3 pos in cell.stickySpaces) {
					if (pos == el.GetCorrectPosition ()) {
						cell.DisableEnableWallCell(true);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// The cast binds before the division, so each axis truncates toward zero and then divides by
	/// 10. Example: 20 tiles with the object at x=37.8, z=52.1 gives cells 3 and 5, so tileX =
	/// 20-1-3+1 = 17 and tileY = 20-1-5+2 = 16. This flips the grid so it counts from the far edge,
	/// with Y shifted one more than X.
	/// </summary>
	public void FocusCurrentSelectedElementOnGrid(GameObject objToFocus) {
		Vector3 posOfCurrentSelectedElement = objToFocus.transform.position;
		GameObject gridForCurrentFloor = GlobalVariables.house.listOfFloors [GlobalVariables.house.currentFloor].grid.gameObject;
		Material gridForCurrentFloorMat = gridForCurrentFloor.GetComponent<MeshRenderer> ().sharedMaterial;
		int numOfTiles = (int)gridForCurrentFloorMat.GetFloat ("_Tile");
		Bounds bounds = gridForCurrentFloor.GetComponent<MeshFilter> ().mesh.bounds;
		int cellPositionX = (int)posOfCurrentSelectedElement.x / 10;
		int cellPositionY = (int)posOfCurrentSelectedElement.z / 10;
		int tileX = numOfTiles - 1 - cellPositionX + 1;
		int tileY = numOfTiles - 1 - cellPositionY + 2;
		SC.materialManager.SetGridPositionToFocus (gridForCurrentFloorMat, tileX, tileY);
	}

	/// <summary>
	/// Passes the coordinates through without the flip above, so callers must give tile coordinates
	/// already in the grid material's space.
	/// </summary>
	public void FocusCurrentCellOnGrid(int xPosition, int yPosition) {
		GameObject gridForCurrentFloor = GlobalVariables.house.listOfFloors [GlobalVariables.house.currentFloor].grid.gameObject;
		Material gridForCurrentFloorMat = gridForCurrentFloor.GetComponent<MeshRenderer> ().sharedMaterial;
		SC.materialManager.SetGridPositionToFocus (gridForCurrentFloorMat, xPosition, yPosition);
	}
	


	/// <summary>
	/// Hides the roof and every floor first, so only the current floor is left visible whatever was
	/// shown before.
	/// </summary>
	public void ShowCurrentFloor() {
		roof.SetActive(false);
		for (int i = 0; i < listOfFloors.Count; i++) {
			listOfFloors[i].Show(false);
		}
		listOfFloors[currentFloor].Show(true);
	}

	/// <summary>
	/// Floors are added in child order, and each gets currentLevel from the running numOfFloors
	/// count. Each floor object needs Poles, Walls, Rooms, Grid and PlaneForMoveing children, and
	/// House needs a Roof child.
	/// </summary>
	public List<Floor> GetFloors () {
		List<Floor> floors = new List<Floor> ();

		Transform root = GameObject.Find ("3DScene").transform.Find ("House").transform;
		GameObject floorsRoot = root.Find ("Floors").gameObject;
		foreach (Transform floor in floorsRoot.transform) {
			if(floor.gameObject.activeSelf && floor.gameObject.activeSelf) {
				Floor flr = new Floor();
				flr.refToModel = floor.gameObject;
				foreach (Transform cell in floor.Find("Poles").transform) {
					flr.InsertPole(cell.GetComponent<WallCellInspector>().cell);
				}
				
				foreach(Transform wall in floor.Find("Walls").transform) {
					flr.InsertOuterWall(wall.GetComponent<WallInspector>().wall);
					// Destroy takes effect at the end of the frame, so the component is still
					// readable within this loop after its wall has been taken.
					GameObject.Destroy(wall.GetComponent<WallInspector>());
				}
				foreach(Transform room in floor.Find("Rooms").transform) {
					flr.InsertRoom(room.GetComponent<RoomInspector>().room);
				}
				flr.SetGrid(floor.transform.Find("Grid").gameObject);
				flr.ResetGrid();
				flr.SetPlaneForMoveing(floor.transform.Find("PlaneForMoveing").gameObject);
				flr.currentLevel = numOfFloors;
				numOfFloors++;
				floors.Add(flr);
			}
		}

		
		// The roof is stored here so that ShowCurrentFloor can hide it.
		roof = root.Find ("Roof").gameObject;
		return floors;
	}

}
