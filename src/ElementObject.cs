/*
 * Holds the state of one placeable item in a house or shop editor and the logic to place,
 * validate, rotate and paint it. InitializeElement must run first: it reads the model's child
 * groups "IsCorrectPosition", "BusyPositions" and "PositionForHuman" and sets the item's
 * direction, rotation and position, and most other methods dereference refToModel. Placement
 * checks compare the world positions of the busyPositions markers with other items, outer wall
 * cells and locked-room colliders on the current floor of GlobalVariables.house. Several wall-cell
 * queries act on GlobalVariables.house.currentSelectedElement rather than on this instance. Paint
 * flows from InstantiateMaterials, which gives renderers their own materials, to SetMaterial,
 * which pairs those materials by index with listOfMaterials.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.EventSystems;
//
// Base class for elements class
//
public class ElementObject
{
	public int onFloor;
	// time stamps for one element
	public DateTime createdAt;
	//possition flags
	public bool finishCreation;
	//data for information
	public List<GameObject> busyPositions;
	/// <summary>
	/// Parallel to positionForHuman: entry i is true while marker i is active, as set by
	/// InitializeElement and recomputed by DisablePositionForHumans.
	/// </summary>
	public List<bool> freePositionForHuman;
	public List<GameObject> positionForHuman;
	/// <summary>
	/// One of 'N', 'E', 'S', 'W' (0, 90, 180 and 270 degrees). The two SetCurrentRotation overloads
	/// keep it in step with currentRotation. A new instance holds '\0' until a direction is found.
	/// </summary>
	public char direction;
	public int XML_ID;
	public string category;
	public int id;
	public string name;
	public int unlockAfterLvl;
	public int numOfSecForCreation;
	public GameObject refToModel;
	public GameObject refToFloorSprite;
	public int wait;
	public Sprite tumbSprite;
	//position in measure of cell width
	private Vector3 currentPosition;
	private int currentRotation;
	//correct position in measure of cells width for sticky elements are differences in model and bound
	private Vector3 correctPosition;
	private int correctRotation;
	//value of link to wallcells, only for elements on outer wall
	public List<WallCell> onStickyWallCells;
	public List<WallCell> onCorrectStickyWallCells;
	//flags
	//base class flags
	public bool isHouseElement;
	public bool isWindow;
	public bool correctPostionOrRotation;
	public bool onlyOnOuterWall;
	public bool coverMoreThanOneSpace;
	public int covetSpace = 1;
	//wall element flags
	public bool stickyElement;
	public bool up;
	public ElementObject refToHolderElement;
	public float yPosForUpperElement;
	public float startYPosForUpperElement;
	//floor element flags
	public bool floorElement;
	//upper element flags
	public bool isHolderForUpperElement;
	public bool isHolderForSink;
	public bool isSink;
	public ElementObject refToUpperElement;
	//price and buy options 
	public int exp;
	public int price;
	public bool purchased;
	public bool elementForCustomer;
	//rack and rackManager
	public GameObject panelForRack;
	public bool rackForDresses;
	public RackManager refToRackManager;
	//dress room
	public bool dressingRoom;
	//cash register flag
	public bool cashRegister;
	public int amountOfCash = 0;
	//mirror
	public bool mirror;
	//storage shelf
	public bool storageShelf;
	//wall materials
	public List<ElementObjectMaterial> listOfMaterials;
	public QueueManager refToQueueManager;
	public bool lerpRotation = false;


	/// <summary>
	/// Each new instance takes the next value of the global counter as its id. SetValues later
	/// overwrites it, so a copy shares its source's id, and the id comparisons in the collision
	/// checks then treat the two as the same element.
	/// </summary>
	public ElementObject()
	{
		GlobalVariables.idForInitialize++;
		id = GlobalVariables.idForInitialize;
	}

	//
	// Set values from element from parameter to this instance
	//
	public void SetValues(ElementObject el)
	{
		// Value fields and object references are assigned directly, so GameObjects, managers and
		// holder or upper elements are shared with the source. name, tumbSprite and lerpRotation
		// are not copied. Private fields are reachable here because el is the same class.
		this.amountOfCash = el.amountOfCash;
		this.wait = el.wait;
		this.storageShelf = el.storageShelf;
		this.panelForRack = el.panelForRack;
		this.mirror = el.mirror;
		this.refToQueueManager = el.refToQueueManager;
		this.dressingRoom = el.dressingRoom;
		this.cashRegister = el.cashRegister;
		this.onFloor = el.onFloor;
		this.rackForDresses = el.rackForDresses;
		this.refToRackManager = el.refToRackManager;
		this.numOfSecForCreation = el.numOfSecForCreation;
		this.createdAt = el.createdAt;
		this.finishCreation = el.finishCreation;
		this.unlockAfterLvl = el.unlockAfterLvl;
		this.purchased = el.purchased;
		this.price = el.price;
		this.exp = el.exp;
		this.elementForCustomer = el.elementForCustomer;
		this.isHolderForUpperElement = el.isHolderForUpperElement;
		this.up = el.up;
		this.isWindow = el.isWindow;
		this.isHouseElement = el.isHouseElement;
		this.coverMoreThanOneSpace = el.coverMoreThanOneSpace; 
		this.covetSpace = el.covetSpace;
		this.onlyOnOuterWall = el.onlyOnOuterWall;
		this.category = el.category;
		this.XML_ID = el.XML_ID;
		this.stickyElement = el.stickyElement;
		this.direction = el.direction;
		this.refToModel = el.refToModel;
		this.refToFloorSprite = el.refToFloorSprite;
		this.id = el.id;
		this.floorElement = el.floorElement;
		this.refToHolderElement = el.refToHolderElement;
		this.yPosForUpperElement = el.yPosForUpperElement;
		this.startYPosForUpperElement = el.startYPosForUpperElement;
		this.isSink = el.isSink;
		this.isHolderForSink = el.isHolderForSink;
		this.refToUpperElement = el.refToUpperElement;

		// Each list is rebuilt as a new list, so adding to or removing from one instance's list
		// leaves the other's alone, though the items in it stay shared. A null source list leaves
		// this instance's list as it was instead of nulling it.
		if (el.listOfMaterials != null)
		{
			this.listOfMaterials = new List<ElementObjectMaterial>(el.listOfMaterials);
		}

		if (el.busyPositions != null)
		{
			this.busyPositions = new List<GameObject>(el.busyPositions);
		}

		if (el.onStickyWallCells != null)
		{
			this.onStickyWallCells = new List<WallCell>(el.onStickyWallCells);
		}

		if (el.onCorrectStickyWallCells != null)
		{
			this.onCorrectStickyWallCells = new List<WallCell>(el.onCorrectStickyWallCells);
		}

		if (el.positionForHuman != null)
		{
			this.positionForHuman = new List<GameObject>(el.positionForHuman);
		}

		if (el.freePositionForHuman != null)
		{
			this.freePositionForHuman = new List<bool>(el.freePositionForHuman);
		}

		this.currentPosition = el.currentPosition;
		this.currentRotation = el.currentRotation;
		this.correctPosition = el.correctPosition;
		this.correctRotation = el.correctRotation;
		this.correctPostionOrRotation = el.correctPostionOrRotation;
	}
	//
	// Calculate center position of element
	// return value center position in Vector3
	//
	public Vector3 CalculateCenterOfModel()
	{
		// Averages the marker positions and then flattens the result to y = 0. For example,
		// markers at (0,1,0) and (2,1,4) give (1,0,2). busyPositions must be non-null, and with
		// zero markers the division gives NaN components.
		Vector3 center = Vector3.zero;
		//center position = summ all positions / num of positions
		foreach (var pos in busyPositions)
		{
			center += pos.transform.position;
		}
		center /= busyPositions.Count;
		//ignore height of position
		center.y = 0;

		return center;
	}
	//
	//	method for update  element in commonly list
	//
	public void UpdateCashRegister()
	{
		// Searches floor 0 only, matching by id, and the last match wins. If no entry has this id,
		// nothing changes.
		int indexOfElement = -1;

		for (int i = 0; i < GlobalVariables.house.listOfFloors[0].listOfElements.Count; i++)
		{
			if (GlobalVariables.house.listOfFloors[0].listOfElements[i].id == this.id)
			{
				indexOfElement = i;
			}
		}

		if (indexOfElement != -1)
		{
			// Pushes this instance's current values into the stored entry, including cash amount
			// and flags.
			GlobalVariables.house.listOfFloors[0].listOfElements[indexOfElement].SetValues(this);
		}
	}
	//
	// Set sticky house element to second (perpendicular) wall
	//
	public void MoveStickyHouseElementToSeconfWall()
	{
		Vector3 start = refToModel.transform.position;
		Vector3 dir = refToModel.transform.forward;

		// The ray starts at height 1 above the model's origin and points along the model's forward
		// axis. It only tests the wall layer and has no length limit.
		start.y = 1;

		Debug.DrawRay (start, dir * 20, Color.blue, 12);
		RaycastHit hit;
		if (Physics.Raycast(start, dir, out hit,float.PositiveInfinity, GlobalVariables.layerWall))
		{
			Vector3 wallPosition = hit.transform.position;

			// The move call works on the selected element, so this instance is made the selection
			// for the duration of the call. The selection is then set to null rather than restored
			// to what it was before.
			GlobalVariables.house.currentSelectedElement = this;
			SC.editElementManager.MoveElement(wallPosition);
			GlobalVariables.house.currentSelectedElement = null;
		}
	}

	//
	// Open rack panel to choose clothes
	//
	public void ShowRackPanel()
	{
		// Requires refToRackManager and panelForRack to be set. The count label is reached through
		// the child path Panel/Button/Text, so renaming those children breaks it.
		if (refToRackManager.countOfClothes != 0)
		{
			panelForRack.transform.Find("Panel").Find("Button").Find("Text").GetComponent<Text>().text = refToRackManager.countOfClothes.ToString();
			panelForRack.GetComponent<Animator>().SetTrigger("Show");
		}
		else
		{
			panelForRack.GetComponent<Animator>().SetTrigger("Empty");
		}

	}

	//
	// Find all materials that need to be changed with texture and color
	//
	public List<Material> GetMaterialsForModel()
	{
		List<Material> matList = new List<Material>();
		// Walks the hierarchy below the model's "Model" child depth-first, parent before children.
		// SetMaterial depends on this order to pair materials with listOfMaterials entries by
		// index.
		GetMaterialsForModelRec(refToModel.transform.Find("Model").transform, matList);
		return matList;
	}
	
	//
	// Find materials (recursion)
	//
	private void GetMaterialsForModelRec(Transform root, List<Material> matList)
	{
		if (root.GetComponent<MeshRenderer>() != null) 
		{
			// Turns the layer index into a one-bit mask before comparing. For example, layer 9
			// becomes 512. This means the GlobalVariables layer values are masks.
			int layerOfRoot = (1 << root.gameObject.layer);

			if (layerOfRoot == GlobalVariables.layerElement || layerOfRoot == GlobalVariables.layerWallElement || layerOfRoot == GlobalVariables.layerHolder) {
				
				// sharedMaterials returns the assigned material objects themselves. Anything
				// SetMaterial later changes on them is seen by every renderer using the same
				// material, which is why InstantiateMaterials first gives each renderer new ones.
				Material[] tMat = root.GetComponent<MeshRenderer> ().sharedMaterials;

				List<Material> tmpMats = new List<Material>();
				foreach (Material tmpMat in tMat) {
					
					// A null slot becomes an empty name, passes the filter and is added as null.
					// SetMaterial skips it but still uses up one listOfMaterials entry.
					string tmpStringOfMaterial = tmpMat != null ? tmpMat.name : string.Empty;
					// These five names are left out of painting. InstantiateMaterialsRec skips the
					// same names, so the two lists have to stay identical.
					if (tmpStringOfMaterial != "Glass" 
						&& tmpStringOfMaterial != "FloorOut"
						&& tmpStringOfMaterial != "InnerWall"
						&& tmpStringOfMaterial != "OuterWall"
						&& tmpStringOfMaterial != "Crossection") {
							tmpMats.Add (tmpMat);
					}
				}
				matList.AddRange (tmpMats.ToArray ());

			}
		}

		// Recurses into every child, active or not and with or without a renderer, so nested parts
		// are also collected.
		foreach (Transform item in root) 
		{
			GetMaterialsForModelRec (item.transform, matList);
		}
	}
	
	//
	// Set recorded materials for element
	//
	public void SetMaterial()
	{
		// Pairs the i-th collected material with the i-th recorded entry. Materials past the end
		// of listOfMaterials are left untouched, and listOfMaterials must not be null.
		string pathToFolder = "Textures/";
		Material[] allMaterials = GetMaterialsForModel().ToArray();
	
		int counter = 0;

		if (allMaterials != null) {
			foreach (Material itemMaterial in allMaterials) {
				if (counter < listOfMaterials.Count) {
				
					ElementObjectMaterial tmpStruct = listOfMaterials [counter];
					counter++;
					
					if (itemMaterial != null) 
					{
						// The shader is looked up by name, and an unknown name throws
						// KeyNotFoundException.
						itemMaterial.shader = GlobalVariables.dicOfShaders[tmpStruct.nameOfShader];
						
						if (tmpStruct.nameOfMainTex != string.Empty) {
							// Resources.Load returns null when "Textures/<name>" does not exist.
							// The following else branch runs only when the shader has no _MainTex
							// property, so a missing texture is simply set as null.
							Texture2D texture = Resources.Load(pathToFolder+tmpStruct.nameOfMainTex) as Texture2D;
							if (itemMaterial.HasProperty("_MainTex")) {
								itemMaterial.SetTexture("_MainTex", texture);
								// Tiling comes from the entry. For example, (2,1) repeats the
								// texture twice across and once down.
								itemMaterial.SetTextureScale("_MainTex", new Vector2(tmpStruct.mainTileX, tmpStruct.mainTileY));

							} else {
								Debug.Log("***TEXTURE IS NOT IN RESOURCES/TEXTURE FOLDER***");
							}

						} else {
							// An empty texture name clears any main texture the material had.
							itemMaterial.SetTexture("_MainTex", null);
						}


						// Color and specular are applied whether or not a texture was set.
						itemMaterial.SetColor("_Color", tmpStruct.color);
						itemMaterial.SetFloat("_Specular", tmpStruct.specular);
					}
				}
			}
		}
	}

	//
	// Enable only positions for humans that stand on a floor cell
	//
	public void DisablePositionForHumans() 
	{	
		RaycastHit hit;
		hit = new RaycastHit();
		
		if (positionForHuman != null) 
		{
			// Each marker is first turned off and marked busy, and only a downward hit on the
			// floor-cell layer turns it back on. Markers over no floor cell therefore end up
			// inactive. Every marker needs at least one child, and freePositionForHuman must have
			// the same length.
			for (int i = 0; i < positionForHuman.Count; i++) 
			{
				positionForHuman [i].SetActive (false);
				freePositionForHuman [i] = false;
				
				if (Physics.Raycast (positionForHuman [i].transform.GetChild (0).position, Vector3.down, out hit, float.PositiveInfinity, GlobalVariables.layerFloorCell)) 
				{
					positionForHuman [i].SetActive (true);
					freePositionForHuman [i] = true;
				}
			}
		}
	}
	//
	// Update list with wall cells
	// tmpList - List with wall cells
	//
	public void UpdateWallCells(List<WallCell> tmpList)
	{
		// Replaces the list instead of appending, and requires currentSelectedElement to be set.
		// Every cell passed in is tagged with the selected element when that element is a sticky
		// non-house item, but only cells with this element's rotation are kept.
		onStickyWallCells = new List<WallCell>();

		foreach (WallCell item in tmpList)
		{
			if (!GlobalVariables.house.currentSelectedElement.isHouseElement && GlobalVariables.house.currentSelectedElement.stickyElement)
			{
				item.refToWallElement = GlobalVariables.house.currentSelectedElement;
			}
			if (item.GetCurrentRotation() == this.GetCurrentRotation())
			{
				onStickyWallCells.Add(item);
			}
		}
	}
	//
	// Show wall cell for side wall element
	// show - Show, Hide - hide
	//
	public void ShowHideWallCells(bool show)
	{
		if (onStickyWallCells != null)
		{
			foreach (WallCell item in onStickyWallCells)
			{
				// The flag is inverted before it is passed: show = true calls
				// DisableEnableWallCell(false).
				item.DisableEnableWallCell(!show);
			}
		}
	}

	//
	// Set Wall material to wall element
	//
	public void UseMaterialsFromWall()
 {

		// Gathers distinct wall materials, keyed by instance id, from the direct children of each
		// sticky wall cell's model (one level only). These then replace this element's matching
		// material slots by name.
		Dictionary<int, Material> tmpMaterials = new Dictionary<int, Material> ();

		foreach (WallCell wc in this.onStickyWallCells) {
			foreach (Transform root in wc.refToModel.transform) {
				if (root.GetComponent<MeshRenderer> () != null) {
					foreach (Material item in root.GetComponent<MeshRenderer> ().sharedMaterials) {
						if (!tmpMaterials.ContainsKey(item.GetInstanceID())) {
							tmpMaterials.Add (item.GetInstanceID(), item);
						}
					}
				}
			}
		}
		
		UseMaterialsFromWallRec(this.refToModel.transform.Find("Model").transform, tmpMaterials);

	}
	/// <summary>
	/// Only children without a MeshRenderer are recursed into, so a part that has a renderer is
	/// repainted but its own children are not visited.
	/// </summary>
	private void UseMaterialsFromWallRec(Transform root, Dictionary<int, Material> tmpMaterials)
 {
		foreach (Transform item in root) {
			MeshRenderer mr = item.GetComponent<MeshRenderer> ();
			if (mr != null) {
				Material[] tmpMats = mr.sharedMaterials;
				for (int i = 0; i < tmpMats.Length; i++) {
					foreach (var itemMat in tmpMaterials.Values) {
						if(mr.sharedMaterials[i] != null) {
							// A "Crossection" slot takes a wall material whose name contains the
							// slot's current name. Because tmpMats[i] is updated as the loop goes
							// on, later checks test the replacement's name.
							if (mr.sharedMaterials[i].name == "Crossection") {
								if (itemMat.name.Contains(tmpMats[i].name)) {
									tmpMats[i] = itemMat;
								}
							} else {
								// Other slots match on the part of the original name before the
								// first '_'. For example, "Brick_3" matches any wall material
								// whose name contains "Brick", and a name without '_' is used
								// whole. When several wall materials match, the last one in
								// dictionary order wins.
								if (itemMat.name.Contains(mr.sharedMaterials[i].name.Split('_')[0])) {
									tmpMats[i] = itemMat;
								}
							}
						}
					}
				}
				// Assigned once per renderer after all slots are resolved, because changing the
				// array returned by sharedMaterials has no effect until it is assigned back.
				mr.sharedMaterials = tmpMats;
			} else {
				UseMaterialsFromWallRec(item, tmpMaterials);
			}

		}
	}
	//
	// Instantiate materials for element model
	//
	public void InstantiateMaterials() 
	{
		// Starts numbering at 0 from the model root. This is meant to run before SetMaterial so
		// that the painted materials belong to this element alone.
		InstantiateMaterialsRec (this.refToModel.transform, 0);
	}
	private void InstantiateMaterialsRec(Transform root, int id) 
	{
			
		// Children are visited once for each of these three layers in this order, so a child is
		// handled under the single layer it is on. Children on any other layer are skipped
		// together with everything below them.
		List<int> tmpLayersList = new List<int> ();
		tmpLayersList.Add (GlobalVariables.layerElement);
		tmpLayersList.Add (GlobalVariables.layerWallElement);
		tmpLayersList.Add (GlobalVariables.layerHolder);
			
			
		// An inactive object is skipped with its whole subtree. An inactive child still has its
		// own renderer handled by its parent's loop before its recursion returns here.
		if (root.gameObject.activeSelf) {
			
			
			foreach (int item in tmpLayersList) {
				
				foreach (Transform itemInRoot in root.transform) {
					if (1 << itemInRoot.gameObject.layer == item) {
						
						MeshRenderer mr = itemInRoot.GetComponent<MeshRenderer> ();
						MeshFilter mf = itemInRoot.GetComponent<MeshFilter> ();
						
						if (mr != null && mf != null) {
							// The array has one slot per submesh, and existing materials are
							// copied in. For example, 3 submeshes with 2 materials leave the third
							// slot null, and it then receives a new material. The MeshFilter must
							// have a mesh.
							Material[] mats = new Material[mf.sharedMesh.subMeshCount];
							for (int j = 0; j < mr.sharedMaterials.Length && j < mats.Length; j++) {
								mats [j] = mr.sharedMaterials [j];
							}
							
							for (int i = 0; i < mf.sharedMesh.subMeshCount; i++) {
								
								string tmpStr = string.Empty; 
								if (mats [i] != null) {			
									tmpStr = mats [i].name;
								}
								
								if (tmpStr != "Glass" 
								    && tmpStr != "FloorOut"
								    && tmpStr != "InnerWall"
								    && tmpStr != "OuterWall"
								    && tmpStr != "Crossection") {
									// Each replaced slot gets a fresh material on "ElementShader",
									// named from the counter and submesh index. For example,
									// counter 2 and submesh 1 give "mat_2_1". The excluded wall
									// and glass materials stay shared.
									Material mat = new Material (GlobalVariables.dicOfShaders ["ElementShader"]);
									mat.name = "mat_" + id + "_" + i;
									mats [i] = mat;
								}
							}
							mr.materials = mats;
						}
						// The post-increment passes the current value to the child, then raises it
						// for the next sibling. Siblings are numbered 0, 1, 2..., and a child's
						// subtree restarts from its own number, so names can repeat across depths.
						InstantiateMaterialsRec (itemInRoot, id++);
							
					}
						
				}
					
			}
				
		}
	}

	//
	// check if collop the walls
	//
	public bool IsCollidingWithWalls()
	{
		// Collects every cell of the current floor's outer walls. A cell counts as a collision
		// when at least two of its intersection spaces lie within 0.1 of this element's markers.
		// For example, two markers on one cell give 2 and return true, while one marker on each of
		// two cells returns false, because the count resets for each cell.
		bool result = false;
		
		List<WallCell> outerWalls = new List<WallCell> ();
		List<Vector3> spaceList = new List<Vector3>();
		Floor floor = new Floor ();
		floor = GlobalVariables.house.listOfFloors [GlobalVariables.house.currentFloor];
		foreach (Wall item in floor.listOfOuterWalls) {
			foreach (WallCell itemInWall in item.listOfWallCells) {
				outerWalls.Add (itemInWall);
			}
		}
		
		int points = 0;
		foreach (WallCell item in outerWalls) {
			
			foreach (var itemInWall in item.spacesForIntersecionWithEl) {
				Vector3 tmpPos = itemInWall;
				// Each floor is 20 units above the one below, so floor 2 compares at y = 40. The
				// same height rule is used for markers in the wall-cell searches below.
				tmpPos.y = GlobalVariables.house.currentFloor * 20;
				
				foreach (var itemInElement in busyPositions) {
					
					if (Vector3.Distance (itemInElement.transform.position, tmpPos) < 0.1f) {
						points++;
					}
				}
			}
			if (points >= 2) {
				result = true;
				break;
			}
			points = 0;
		}

		
		return result;
	}
	//
	// check if collop garden or locked room in scene 
	//
	public bool IsCollidingWithGardenOrLockedRoom() 
	{
		bool result = false;

		foreach (var pos in busyPositions) 
		{
			// Casts down from 5 units above each marker onto the locked-room layer. A hit under
			// any single marker makes the result true.
			Vector3 ray = pos.transform.position;
			ray.y += 5;
			if (Physics.Raycast (ray ,Vector3.down,float.PositiveInfinity, GlobalVariables.layerLockedRoom)) 
			{
				result = true;
			}
		}

		return result;
	}
	
	//
	// general method for checking collider with another element
	//
	public bool IsCollidingWithOtherElements()
	{
		bool isColiding = false;
		
		List<Vector3> otherPositions = new List<Vector3>();
		
		//floor elements
		if (floorElement) {
			foreach (var item in GlobalVariables.house.listOfFloors[GlobalVariables.house.currentFloor].listOfElements) 
			{
				if (item.id != this.id && item.floorElement) 
				{
					foreach (var itemInElement in item.busyPositions) 
					{
						otherPositions.Add(itemInElement.transform.position);
					}
				}
			}
		}
		//'up' elements
		else if (up)
		{
			//other normal  element
			foreach (var item in GlobalVariables.house.listOfFloors[GlobalVariables.house.currentFloor].listOfElements) 
			{
				if (item.stickyElement) {
					if (item.id != this.id && item.busyPositions.Count > 1) 
					{
						foreach (var itemInElement in item.busyPositions) 
						{
							otherPositions.Add(itemInElement.transform.position);
						}
					}
				} else 
				{
					if (item.id != this.id && !item.floorElement) 
					{
						foreach (var itemInElement in item.busyPositions) 
						{
							otherPositions.Add(itemInElement.transform.position);
						}
					}	
				}
			}
			//wall elements
			foreach (var item in GlobalVariables.house.listOfFloors[GlobalVariables.house.currentFloor].listOfWallElements) 
			{
				if (item.id != this.id && !item.floorElement && item.busyPositions.Count > 1) 
				{
					foreach (var itemInElement in item.busyPositions) 
					{
						otherPositions.Add(itemInElement.transform.position);
					}
				}
			}
		}
		//other elements
		else
		{
			//other normal  element
			foreach (var item in GlobalVariables.house.listOfFloors[GlobalVariables.house.currentFloor].listOfElements) 
			{
				if (item.id != this.id && !item.floorElement) 
				{
					foreach (var itemInElement in item.busyPositions) 
					{
						otherPositions.Add(itemInElement.transform.position);
					}
				}	
			}
			//wall elements
			foreach (var item in GlobalVariables.house.listOfFloors[GlobalVariables.house.currentFloor].listOfWallElements) 
			{
				if (item.id != this.id && !item.floorElement) 
				{
					foreach (var itemInElement in item.busyPositions) 
					{
						otherPositions.Add(itemInElement.transform.position);
					}
				}
			}
		}
			
		foreach (var itemPosition in this.busyPositions) 
		{
			foreach (var other in otherPositions) 
			{
				// Markers closer than 0.5 collide. For example, 0.3 apart collides and 0.6 apart
				// does not. The break ends only the inner loop, but once the flag is true it stays
				// true.
				if (Vector3.Distance (other, itemPosition.transform.position) < 0.5f) {
					isColiding = true;
					break;
				}

			}
		}

		return isColiding;
	}

	/// <summary>
	/// Uses the item filters of the 'up' branch on the normal element list only, leaving out wall
	/// elements. It returns the first colliding item in list order, or null if none collides. Once
	/// one is found, the null checks stop any further matching.
	/// </summary>
	public ElementObject ReturnCollidingElements() 
	{
		ElementObject colidingElement = null;
		foreach (var item in GlobalVariables.house.listOfFloors[GlobalVariables.house.currentFloor].listOfElements) 
		{
			if (item.stickyElement) {
				if (item.id != this.id && item.busyPositions.Count > 1) 
				{
					foreach (var itemInElement in item.busyPositions) 
					{
						if(colidingElement == null) {
							foreach (var itemPosition in this.busyPositions) 
							{
								if (Vector3.Distance(itemInElement.transform.position, itemPosition.transform.position) < 0.5f) {
									colidingElement = item;
								}
							}
						}
					}
				}
			} else {
				if (item.id != this.id && !item.floorElement) 
				{
					foreach (var itemInElement in item.busyPositions) 
					{
						if(colidingElement == null) {
							foreach (var itemPosition in this.busyPositions) 
							{
								if (Vector3.Distance(itemInElement.transform.position, itemPosition.transform.position) < 0.5f) {
									colidingElement = item;
								}
							}
						}
					}	
				}
			}
		}
		return colidingElement;
	}

	//
	// Set if the position where you place the element is correct (no collider with active collider in scene (walls, other elements, garden or locked room))
	//
	public bool IsOnCorrectPosition()
	{
		bool isCorrect = true;
		
		// Every element is checked against other items. House elements are also checked against
		// walls and then locked rooms, and each later check runs only if the earlier ones passed.
		isCorrect = IsCollidingWithOtherElements() == true ? false : true;
						
		if (isHouseElement) {
			if (isCorrect)
			{
				isCorrect = IsCollidingWithWalls () == true ? false : true;
			
			} 
			if (isCorrect) 
			{
				isCorrect = IsCollidingWithGardenOrLockedRoom () == true ? false : true;
			}
		} 
						
		// The result is stored as well as returned, so SetValues carries it into copies.
		this.correctPostionOrRotation = isCorrect;
		
		return this.correctPostionOrRotation;
	}
		//
		// Change layer on element recursively
		//
		public void ChangeLayerOnElement(int layerId, Transform root)
		{
			// Expects a layer index from 0 to 31, not one of the GlobalVariables layer masks.
			// Every descendant is set, including inactive ones.
			root.gameObject.layer = layerId;
			
			foreach (Transform item in root) 
			{
				ChangeLayerOnElement (layerId, item);
			}
		}
		//
		// Return game object's ElementObject from game object's hit
		//
		public ElementObject ReturnElement(Transform hitObj)
		{
			// Climbs parent by parent until a transform carries ElementObjectInspector, so a hit
			// on any nested part of the model resolves to its element.
			if (hitObj.GetComponent<ElementObjectInspector> () != null) 
			{
				return hitObj.GetComponent<ElementObjectInspector> ().element;
			} else {
				return ReturnElement(hitObj.parent);
			}
		}
		//
		// Check if wall element is on correct position and has same rotation as another element (unity error with rotation in original version without sticky elements)
		//
		private bool IsWallElementAreWithSameRotation()
		{
			bool result = false;
			foreach (var item in GlobalVariables.house.listOfFloors[GlobalVariables.house.currentFloor].listOfWallElements) 
			{
				// Vector3 == uses Unity's small tolerance, so positions must match almost exactly.
				// True means another wall element's stored correct position and rotation equal
				// this element's current ones.
				if (item.GetCorrectPosition() == this.GetCurrentPosition() && item.id != this.id
				   && item.GetCorrectRotation() == this.GetCurrentRotation()) {
					result = true;
				}
			}
			return result;
		}
		//
		// Set current rotation and convert direction
		//
		public void SetCurrentRotation(int rotation)
		{
			// Only 0, 90, 180 and 270 update direction. Any other value, such as 360, is still
			// stored but leaves direction unchanged. The model is not rotated here, because
			// RotateCorutine applies the rotation.
			switch (rotation) {
			case 0:        // North
				this.direction = 'N';
				break;
			case 90:       // East
				this.direction = 'E';
				break;
			case 180:      // South
				this.direction = 'S';
				break;
			case 270:      // West
				this.direction = 'W';
				break;
			default:       // North - Impossible
				break;
			}

			this.currentRotation = rotation;

		}

		//
		// Smoothly rotate model to current rotation
		//
		public IEnumerator RotateCorutine()
		{
			// Must be started by a MonoBehaviour, since this class is not one. The target is found
			// by setting the euler angles, reading the rotation and then restoring the start.
			float duration = 0.4f;
			float currentTime = 0; 
			
			lerpRotation = true;
			
			Quaternion startrot = refToModel.transform.rotation;
			refToModel.transform.localEulerAngles = new Vector3 (0, currentRotation, 0);
			
			Quaternion endrot = refToModel.transform.rotation;
			refToModel.transform.rotation = startrot;
			
			
			while (currentTime / duration <= 1){
				// Lerps from the current rotation, not the start, with t = elapsed / 0.4. This
				// eases out: at 0.2 s it covers half of the remaining angle. The loop ends after
				// about 0.4 s.
				refToModel.transform.rotation = Quaternion.Lerp (refToModel.transform.rotation, endrot, currentTime / duration);
				currentTime += Time.deltaTime;
				
				yield return new WaitForEndOfFrame();
				
			}
			
			// A rotation of 360 is normalized to 0 only after the animation, so it turns the short
			// way and then stores 0.
			if (currentRotation == 360)
			{
				currentRotation = 0;
			}

			// Snaps to the exact angle to remove any gap the eased lerp leaves.
			refToModel.transform.localEulerAngles = new Vector3 (0, currentRotation, 0);
			
			lerpRotation = false;
		}

		//
		// Set current rotation from char
		//
		public void SetCurrentRotation(char direction)
		{
			// An unknown character leaves currentRotation unchanged but is still stored as
			// direction. Unlike the int overload, this one rotates the model at once.
			switch (direction) {
			case 'N':        // North
				this.currentRotation = 0;
				break;
			case 'E':       // East
				this.currentRotation = 90;
				break;
			case 'S':      // South
				this.currentRotation = 180;
				break;
			case 'W':      // West
				this.currentRotation = 270;
				break;
			default:       // North - Impossible
				break;
			}
			
			this.direction = direction;
			refToModel.transform.localEulerAngles = new Vector3 (0, currentRotation, 0);
		}
		//
		// return currentRotation
		//
		public int GetCurrentRotation()
		{
			return currentRotation;
		}
		//
		// return currentPosition
		//
		public Vector3 GetCurrentPosition()
		{
			return currentPosition;
		}
		//
		// set current position
		//
		public void SetCurrentPosition(Vector3 currentPosition)
		{
			this.currentPosition = currentPosition;
			// Moves the model as well. SetCorrectPosition does the same, so whichever of the two
			// is called last sets where the model stands.
			refToModel.transform.position = currentPosition;
		}
		//
		// set correct rotation
		//
		public void SetCorrectRotation(int rotation)
		{
			correctRotation = rotation;
		
			// Rotates the model as well as storing the value.
			refToModel.transform.localEulerAngles = new Vector3 (0, rotation, 0);

		}
		//
		// get correct current rotation
		//
		public int GetCorrectRotation()
		{
			return correctRotation;
		}
		//
		// get current correct position
		//
		public Vector3 GetCorrectPosition()
		{
			return correctPosition;
		}
		//
		// set current correct position
		//
		public void SetCorrectPosition(Vector3 pos)
		{
			correctPosition = pos;
			refToModel.transform.position = pos;
		}

		//
		// Initialize new element after instantiate - set variables
		// root - game object rott element
		// sticky - sticky on side wall - need variable list with WallCells
		// isHouseElement - Element from home constructor
		//
		public void InitializeElement(GameObject root, bool sticky, bool isHouseElement)
		{

			// The marker used for position feedback is found by child name and hidden at start.
			if (root.transform.Find ("IsCorrectPosition") != null) 
			{
				refToFloorSprite = root.transform.Find ("IsCorrectPosition").gameObject;
				refToFloorSprite.SetActive (false);
			}
			
			
			stickyElement = sticky;
			
			if (sticky && !isHouseElement) 
			{
				// Only sticky non-house items get an empty list here. Other items keep whatever
				// the list already held.
				onStickyWallCells = new List<WallCell>();	
			}
			
			this.isHouseElement = isHouseElement;
			
			refToModel = root;		
			
			List<Vector3> busyPositionsPositions = new List<Vector3>();
			
			//Get busy positions
			if (root.transform.Find ("BusyPositions") != null) 
			{
				busyPositions = new List<GameObject> ();
				
				foreach (Transform item in root.transform.Find ("BusyPositions")) 
				{
					// The visual child of each busy marker is hidden, while the marker itself
					// stays active for its position.
					if(item.childCount != 0 && item.GetChild(0) != null) 
					{
						item.GetChild(0).gameObject.SetActive(false);
					}
					
					busyPositions.Add (item.gameObject);
					
					
					Vector3 tmpPos = item.transform.position;
					
					busyPositionsPositions.Add (tmpPos);
				}
			}

			
			busyPositionsPositions = busyPositionsPositions.Distinct().ToList();
			
			//Get map of position for human to prevent collider on model with human path
			if (root.transform.Find ("PositionForHuman") != null) 
			{
				positionForHuman = new List<GameObject> ();
				freePositionForHuman = new List<bool> ();

				foreach (Transform item in root.transform.Find("PositionForHuman")) 
				{
					positionForHuman.Add(item.gameObject);
					// Every human position starts free. DisablePositionForHumans can later turn
					// some off.
					freePositionForHuman.Add(true);
				}
			}
			
			//Calculate element direction
			CalculateDirection ();
			
			//Set rotation and position in cell width
			
			SetCurrentRotation (Mathf.RoundToInt (refToModel.transform.localEulerAngles.y));
			// Rotation is rounded from the model's euler y, for example 89.99 becomes 90. Current
			// and correct values start equal. Setting the position to the model's own position
			// leaves the model in place.
			SetCurrentPosition (refToModel.transform.position);
			
			SetCorrectRotation (Mathf.RoundToInt (refToModel.transform.localEulerAngles.y));
			SetCorrectPosition (refToModel.transform.position);

		}

		//
		// Check if sticky element is on correct wall 
		// listOfWallCells - List with wall cells with exact positions and rotation for element
		//
		public bool FindWallCellForWallElement (List<WallCell> listOfWallCells)
		{
			if (listOfWallCells == null)
			{
				// A null argument is replaced by a local list, so the caller never sees the cells
				// added. A non-null list is extended in place.
				listOfWallCells = new List<WallCell>();
			}

			if (stickyElement && !isWindow && !isHouseElement) {

				// Adds cells near the element's center, in any direction, occupied or not, using
				// only the cells' own positions.
				listOfWallCells.AddRange(FindWallCellsWhereIsWallElement(false, true, true, false));
			}

			bool result = true;

			char tmpDir = 'N';
			if (listOfWallCells != null)
			{
				if (listOfWallCells.Count != 0)
				{
					tmpDir = listOfWallCells[0].direction;
				}
			}

			// True when every cell shares the first cell's direction. An empty list gives true.
			foreach (var item in listOfWallCells)
			{
				if (item.direction != tmpDir)
				{
					result = false;
				}
			}

			return result;
		}
		//
		// General method for check if element is on one wall - for house element
		//
		public bool IsElementOnOneWall()
		{
			// Uses all markers, so true means every wall cell touched faces one direction. No
			// cells also gives true.
			List<WallCell> wallCells = ReturnWallCellsWhereIsElement(false);
			bool result = true;

			if (wallCells.Count > 0)
			{
				char tmpDir = wallCells[0].direction;
				foreach (var item in wallCells)
				{
					if (tmpDir != item.direction)
					{
						result = false;
					}
				}
			}

			return result;
		}
		//
		// Return wall cell where car object is
		//
		public List<WallCell> ReturnWallCellsWhereIsElement(bool onlyCenter)
		{
			//Find all wallcells
			
			List<WallCell> outerWalls = ReturnWallCells ();
			//Find point for car object
			List<Vector3> positions = new List<Vector3>();

			// With onlyCenter the stored current position is used as it is. Otherwise the distinct
			// marker positions at floor height are used.
			if (onlyCenter)
			{
				positions.Add(GetCurrentPosition());
			}
			else
			{
				foreach (GameObject item in busyPositions)
				{
					Vector3 pos = item.transform.position;
					pos.y = GlobalVariables.house.currentFloor * 20;
					positions.Add(pos);
				}
				positions = positions.Distinct().ToList();
			}
			
			List<WallCell> listOfWallCellsWhereCarIs = new List<WallCell> ();
			
			foreach (var item in outerWalls) 
			{
				foreach (var itemInPos in positions) 
				{
					// House sticky elements match against each cell's sticky spaces, and others
					// against the cell's position, within 0.5. A cell is added once for every
					// matching point, so the result can hold duplicates.
					if (isHouseElement && stickyElement)
					{
						foreach (var tmpPos in item.stickySpaces)
						{
							if (Vector3.Distance(tmpPos, itemInPos) < 0.5f)
							{
								listOfWallCellsWhereCarIs.Add(item);
							}
						}

					}
					else
					{
						if (Vector3.Distance (item.GetCurrentPosition(), itemInPos) < 0.5f) 
						{
							listOfWallCellsWhereCarIs.Add(item);
						}
					}
				}
			} 
			
			return listOfWallCellsWhereCarIs;
		}
		//
		// Return only wall cells with correct direction (N,S,E,W) for actual element
		//
		public List<WallCell> ReturnWallCellsFromCorrectWall()
		{
			List<WallCell> wallCells = ReturnWallCellsWhereIsElement (false);
			
			List<WallCell> resultList = new List<WallCell> ();

			foreach (var item in wallCells) 
			{
				// Keeps only cells that face the element's direction and have no wall element
				// attached. Duplicates from the search pass through.
				if(item.direction == this.direction && item.refToWallElement == null) {
					resultList.Add(item);
				}
			}
			
			return resultList;
		}
	
		//
		// Return wall cells positions for element (sticky or center positions include)
		//
		public List<Vector3> ReturnWallCellPositions(bool stickyPlaces)
		{
			// With stickyPlaces every sticky space of every cell is returned, otherwise one
			// position per cell. The cells come from ReturnWallCells, so they follow the selected
			// element's rules.
			List<WallCell> listOfWallCell = ReturnWallCells();
			List<Vector3> listOfPositions = new List<Vector3>();

			foreach (var itemInList in listOfWallCell) 
			{
				if (stickyPlaces) {
					foreach (var itemPosInWall in itemInList.stickySpaces) {
						listOfPositions.Add(itemPosInWall);
					}
				} else {
					listOfPositions.Add(itemInList.GetCurrentPosition());
				}
			}

			return listOfPositions;
		}


		//
		// Return outer wall cells of the house (none for doors on upper floors)
		//
		public List<WallCell> ReturnWallCells() 
		{
			List<WallCell> walls = GlobalVariables.house.GetOuterWallCells();

			// The check uses the selected element's category, not this instance's. Doors above
			// floor 0 get no wall cells, which makes the later searches find nothing.
			if (GlobalVariables.house.currentSelectedElement.category == "Doors" && GlobalVariables.house.currentFloor > 0) {
				walls.Clear ();
			}

			return walls;
		}
		//
		// Return true if element is not placed on any wall cell
		//
		public bool ResetPositionPosition()
		{
			// Acts on the selected element, not on this instance. It returns true when that
			// element's model lies more than 0.5 from every cell point, using sticky spaces for
			// house elements and the cell model position for others.
			ElementObject tmpElement = GlobalVariables.house.currentSelectedElement;
			List<WallCell> wallCells = tmpElement.ReturnWallCells();
			
			bool result = true;
			foreach (WallCell item in wallCells)
			{
				// After one match is found, the remaining cells are passed over and the result
				// stays false.
				if (result) {
					if (tmpElement.isHouseElement) {
						foreach (Vector3 tmpPos in item.stickySpaces){
							if (Vector3.Distance (tmpPos, tmpElement.refToModel.transform.position) < 0.5f) {
								result = false;
							}
						}
					} else {
						
						if (Vector3.Distance (item.refToModel.transform.position, tmpElement.refToModel.transform.position) < 0.5f) {
							result = false;
						}
					}
				}
			}
			
			return result;
		}
	
		//
		// General method for picking wall cells where is wall element
		// sameDirections - wallCell and this element must have direction (N,E,S,W)
		// isWallCellEmpty - only empty wall cells for sticky element
		// onlyCenterOfElement - only center position of element, prevent to collider with elements
		// stickyPosOfWC - if use sticky positoins
		//
		public List<WallCell> FindWallCellsWhereIsWallElement(bool sameDirections, bool isWallCellEmpty, bool onlyCneterOfElement, bool stickyPosOfWC)
		{
			List<WallCell> walls = GlobalVariables.house.GetOuterWallCells();
			Floor floor = GlobalVariables.house.listOfFloors [GlobalVariables.house.currentFloor];

			List<Vector3> positions = new List<Vector3>();

			if (onlyCneterOfElement)
			{
				Vector3 pos = GetCurrentPosition();
				positions.Add(pos);
			}
			else
			{
				foreach (GameObject item in busyPositions)
				{
					Vector3 pos = item.transform.position;
					pos.y = GlobalVariables.house.currentFloor * 20;
					positions.Add(pos);
				}
				positions = positions.Distinct().ToList();
			}

			List<WallCell> tmpList = new List<WallCell> ();

			foreach (var itemWC in walls) {

				List<Vector3> checkPositions = new List<Vector3>();

				// Each cell is tested at its own position, plus its sticky spaces when
				// stickyPosOfWC is set.
				checkPositions.Add(itemWC.GetCurrentPosition());

				if (stickyPosOfWC) {
					
					foreach (var itemSticky in itemWC.stickySpaces) {
						
						checkPositions.Add(itemSticky);
					}
				}

				foreach (var itemCheck in checkPositions)
				{

					foreach (var itemPos in positions) {

						if (Vector3.Distance (itemCheck, itemPos) < 0.5f) {


							// isWallCellEmpty takes effect only together with sameDirections.
							// Without sameDirections every nearby cell is taken. The Contains
							// checks keep each cell at most once.
							if (sameDirections) {

								if (itemWC.direction == direction) {

									if (isWallCellEmpty) {
										if (itemWC.refToWallElement == null && !tmpList.Contains(itemWC)) {

											tmpList.Add (itemWC);

										}

									} else {
										if(!tmpList.Contains(itemWC)) {
											tmpList.Add(itemWC);
										}
									}
								}
							} else {

								if(!tmpList.Contains(itemWC)) {
									tmpList.Add(itemWC);
								}
							}
						}
					}
				}
			}
			return tmpList;
		}


		//
		// Only one method for calculate element direction
		//
		private void CalculateDirection()
		{
			// Exact comparisons with the four axis vectors, using Unity's tolerance. Any other
			// forward, for example at 45 degrees, leaves direction unchanged.
			Vector3 dir = refToModel.transform.forward;
			if (dir == Vector3.right) {
				direction = 'E';
			}

			if (dir == Vector3.left) {
				direction = 'W';
			}

			if (dir == Vector3.forward) {
				direction = 'N';
			}

			if (dir == Vector3.back) {
				direction = 'S';
			}
		}


		//
		// Return forward direction
		//
		public Vector3 ReturnDirenction()
		{
			// The inverse of CalculateDirection. A direction outside N, E, S and W returns the
			// zero vector.
			Vector3 tmpForward = Vector3.zero;
			if (direction == 'S') {
				tmpForward = Vector3.back;
			}

			if (direction == 'N') {
				tmpForward = Vector3.forward;
			}

			if (direction == 'W') {
				tmpForward = Vector3.left;
			}
	
			if (direction == 'E') {
				tmpForward = Vector3.right;
			}
			
			return tmpForward;
		}



}
