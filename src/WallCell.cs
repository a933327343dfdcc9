/*
 * Models one cell of a wall or a pole. InitializeElement caches its wall and base children and,
 * for non-poles, a sticky point and two side points; DisableEnableWallCell toggles those children
 * and any Obstacle child together.
 */
using UnityEngine;
using System.Collections.Generic;

public class WallCell : ElementObject
{
	public List<ElementObject> listOfElementsOnCell;
	public ElementObject refToWallElement;
	public bool disabledWallCell;
	public bool isPole;

	public List<Vector3> spacesForIntersecionWithEl;
	public List<Vector3> stickySpaces;
	public Wall refToParentWall;

	public GameObject refToWallObj;
	public GameObject refToBaseObj;

	public WallCell () : base ()
	{
		listOfElementsOnCell = new List<ElementObject> ();
	}

	/// <summary>
	/// The root must have wallCell and base children, since gameObject is read from each Find
	/// result directly.
	/// </summary>
	public void InitializeElement(GameObject root)
	{
		InitializeElement (root, true, true);

		if (!isPole) {
			FindStickyPlaces();
			FindSpacesForIntersectionWithEl ();
		}
		refToWallObj = root.transform.Find ("wallCell").gameObject;
		refToBaseObj = root.transform.Find ("base").gameObject;
	}

	public void FindStickyPlaces()
	{
		// Only one sticky point is stored: the cell's own world position when the method runs.
		Vector3 pos = refToModel.transform.position;
		stickySpaces = new List<Vector3> ();

		stickySpaces.Add (pos);
	}

	public void DisableEnableWallCell(bool disable)
	{
		if (disabledWallCell != disable) {
			disabledWallCell = disable;
			if (refToWallObj != null) {
				refToWallObj.SetActive (!disable);
			}
			if (refToBaseObj != null) {
				refToBaseObj.SetActive (!disable);
			}
			if (refToModel != null && refToModel.transform.Find ("Obstacle") != null) {
				refToModel.transform.Find ("Obstacle").gameObject.SetActive (!disable);
			}
		}
	}

	/// <summary>
	/// Example: a W cell at x=2 gives x=-8 and x=2; an E cell at x=2 gives x=2 and x=12; N moves
	/// the first point +10 on z, S moves the second -10; other directions return two copies of the
	/// position.
	/// </summary>
	public List<Vector3> FindBothSides()
	{
		List<Vector3> listOfSides = new List<Vector3> ();
		Vector3 w1 = refToModel.transform.position;
		Vector3 w2 = refToModel.transform.position;
		if (direction == 'W' || direction == 'E') {
			if (direction == 'W') {
				w1.x -= 10;
			}
			if (direction == 'E') {
				w2.x += 10;
			}
		}

		if (direction == 'N' || direction == 'S') {
			if (direction == 'N') {
				w1.z += 10;
			}

			if (direction == 'S') {
				w2.z -= 10;
			}
		}

		listOfSides.Add (w1);
		listOfSides.Add (w2);

		return listOfSides;
	}

	public void FindSpacesForIntersectionWithEl()
	{
		spacesForIntersecionWithEl = new List<Vector3> (FindBothSides ());
	}
}
