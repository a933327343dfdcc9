/*
 * Keeps one floor's rooms, outer walls, poles, placed elements and wall elements, each in a list
 * for ordered iteration and a dictionary keyed by id for lookup. Every Insert method adds to both,
 * so a repeated id makes Dictionary.Add throw. InsertElement also registers shelves, cash
 * registers and racks with the storage manager and links a holder to its upper element, while
 * RemoveElement follows those links before destroying models.
 */
using UnityEngine;
using System.Collections.Generic;

public class Floor : ElementObject
{
	public int currentLevel;
	public bool showed;
	public List<Room> listOfRooms;
	public Dictionary<int, Room> dicOfRooms;
	public List<Wall> listOfOuterWalls;
	public Dictionary<int, Wall> dicOfOuterWalls;
	public List<WallCell> listOfPoles;
	public Dictionary<int, WallCell> dicOfPoles;
	public List<ElementObject> listOfElements;
	public Dictionary<int, ElementObject> dicOfElements;
	public List<ElementObject> listOfWallElements;
	public Dictionary<int, ElementObject> dicOfWallElements;

	public GameObject planeForMoveing;
	public GameObject grid;
	/// <summary>
	/// Room.Unlock increments this on the first floor and uses it to pick the next room whose
	/// upgrade panels are shown.
	/// </summary>
	public int currentUpgradeOfRoom;
	public Floor () : base ()
	{
		listOfRooms = new List<Room> ();
		dicOfRooms = new Dictionary<int, Room> ();
		listOfOuterWalls = new List<Wall> ();
		dicOfOuterWalls = new Dictionary<int, Wall> ();
		listOfPoles = new List<WallCell> ();
		dicOfPoles = new Dictionary<int, WallCell> ();
		listOfElements = new List<ElementObject> ();
		dicOfElements = new Dictionary<int, ElementObject> ();
		listOfWallElements = new List<ElementObject> ();
		dicOfWallElements = new Dictionary<int, ElementObject> ();
	}

	/// <summary>
	/// Hiding a floor above level 0 hides whole walls through Wall.Show; otherwise the ShowHide
	/// methods run, and they skip walls whose model is inactive or already in the requested state.
	/// </summary>
	public void Show(bool show)
	{
		showed = show;
		if (!show && currentLevel > 0) {
			foreach(Wall w in listOfOuterWalls)
			{
				w.Show(show);
			}
		}
		else {
			foreach (Wall w in listOfOuterWalls) {
				w.ShowHideEndPole(show);
				w.ShowHideStartPole(show);
				w.ShowHideWall(show);
			}
		}
		foreach (ElementObject el in listOfWallElements) {
			el.refToModel.SetActive (show);
		}
		foreach (ElementObject el in listOfElements) {
			el.refToModel.SetActive (show);
		}
	}

	public void InsertOuterWall(Wall outerWall)
	{
		listOfOuterWalls.Add (outerWall);
		dicOfOuterWalls.Add (outerWall.id, outerWall);
	}

	public void SetGrid(GameObject grid)
	{
		this.grid = grid;
	}

	/// <summary>
	/// SetGrid must run first. The material is shared, so every renderer using it gets the new
	/// offsets too.
	/// </summary>
	public void ResetGrid()
	{
		grid.GetComponent<MeshRenderer>().sharedMaterial.SetTextureOffset ("_HorisontalLine", new Vector2 (-1, 0));
		grid.GetComponent<MeshRenderer>().sharedMaterial.SetTextureOffset ("_VerticalLine", new Vector2 (-1, 0));
	}

	public void SetPlaneForMoveing(GameObject planeForMove)
	{
		planeForMoveing = planeForMove;
	}

	public void InsertWallElement(ElementObject wallElement)
	{
		listOfWallElements.Add (wallElement);
		dicOfWallElements.Add (wallElement.id, wallElement);

	}

	/// <summary>
	/// Walks backwards so RemoveAt does not shift entries still to be checked; every list entry
	/// with the id has its model destroyed.
	/// </summary>
	public void RemoveWallElement(int elId)
	{
		dicOfWallElements.Remove(elId);
		for (int i = listOfWallElements.Count - 1; i >= 0; i--)
		{
			if (listOfWallElements[i].id == elId)
			{
				GameObject.Destroy(listOfWallElements[i].refToModel);	
				listOfWallElements.RemoveAt(i);
			}
		}
	}

	public void InsertPole(WallCell pole)
	{
		listOfPoles.Add (pole);
		dicOfPoles.Add (pole.id, pole);
	}

	/// <summary>
	/// Matches on XML_ID and category rather than id, returning the first placed element of that
	/// kind, or null when none matches.
	/// </summary>
	public ElementObject ReturnCreatedElement(ElementObject el)
	{
		foreach (ElementObject placedEl in listOfElements) {
			if (placedEl.XML_ID == el.XML_ID && placedEl.category == el.category) {
				return placedEl;
			}
		}

		return null;
	}

	public void InsertElement(ElementObject el)
	{
		listOfElements.Add (el);
		dicOfElements.Add (el.id, el);

		if (el.storageShelf) {
			SC.storageManager.AddStorageShelf(el);
		}

		if (el.cashRegister) {
			SC.storageManager.AddCashRegister(el);
		}

		if (el.rackForDresses) {
			SC.storageManager.AddRack(el);
		}
		// The upper element must already be in dicOfElements or the lookup throws; it gets a back
		// reference to this holder.
		if (el.isHolderForUpperElement && el.refToUpperElement != null) {
			ElementObject upperElement = dicOfElements[el.refToUpperElement.id];
			ElementObject holderElement = dicOfElements[el.id];
			upperElement.refToHolderElement = holderElement;
			dicOfElements.Remove(upperElement.id);
			dicOfElements.Add(upperElement.id, upperElement);
		}
	}

	/// <summary>
	/// elId must be in dicOfElements, since each step indexes it directly. A holder first removes
	/// its upper element recursively; an upper element or sink then clears its holder's link, and
	/// removing a sink shows the holder's board again.
	/// </summary>
	public void RemoveElement(int elId)
	{
		if (dicOfElements[elId].isHolderForSink || dicOfElements[elId].isHolderForUpperElement) {
			if (dicOfElements[elId].refToUpperElement != null) {
				RemoveElement(dicOfElements[elId].refToUpperElement.id);
			}
		}
		if (dicOfElements[elId].up || dicOfElements[elId].isSink) {
			ElementObject holderElement = dicOfElements[elId].refToHolderElement;
			if (holderElement != null) {
				if (elId == holderElement.refToUpperElement.id) {
					holderElement.refToUpperElement = null;
				}
				if (dicOfElements[elId].isSink) {
					holderElement.refToModel.transform.Find("Model").Find("board").gameObject.SetActive(true);
				}
			}
		}
		dicOfElements.Remove(elId);
		for (int i = listOfElements.Count - 1; i >= 0; i--)
		{
			if (listOfElements[i].id == elId)
			{
				GameObject.Destroy(listOfElements[i].refToModel);	
				listOfElements.RemoveAt(i);
			}
		}
	}

	public void InsertRoom(Room el)
	{
		// A room named Room_1 becomes the house's main room, which Room.Unlock later merges other
		// rooms into.
		if (el.name == "Room_1") {
			GlobalVariables.house.mainRoom = el;
		}
		listOfRooms.Add (el);
		dicOfRooms.Add (el.id, el);
	}
}
