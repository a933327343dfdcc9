/*
 * Represents one wall as an ordered list of cells plus an id dictionary and optional start and end
 * poles. Visibility is kept in three flags, and each toggle swaps a part's wall object against its
 * base object, one shown and the other hidden. The ShowHide methods do nothing while the wall
 * model is inactive or the flag already matches, while Show sets every part and then syncs all
 * three flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class Wall : ElementObject
{
	public bool wallForDisable;
	public List<WallCell> listOfWallCells;
	public Dictionary<int, WallCell> dicOfWallCells;
	public WallCell startPole, endPole;
	public bool showWall, showEndPole, showStartPole;
	public Wall () : base ()
	{
		listOfWallCells = new List<WallCell> ();
		dicOfWallCells = new Dictionary<int, WallCell> ();
	}

	public void AddWallCell(WallCell cell)
	{
		listOfWallCells.Add (cell);
		dicOfWallCells.Add (cell.id, cell);
	}

	public void AddStartPole(WallCell pole)
	{
		startPole = pole;
	}

	public void AddEndPole(WallCell pole)
	{
		endPole = pole;
	}

	public void ShowHideEndPole(bool show)
	{
		// Because of this early exit, the flag is not updated while the wall model is inactive.
		if (!refToModel.activeSelf || showEndPole == show) {
			return;
		}
		showEndPole = show;
		if (endPole != null && endPole.refToModel != null) {
			if (endPole.refToWallObj != null && endPole.refToWallObj.activeSelf != show) {
				endPole.refToWallObj.SetActive (show);
			}
			if (endPole.refToBaseObj != null && endPole.refToBaseObj.activeSelf != !show) {
				endPole.refToBaseObj.SetActive (!show);
			}
		}
	}

	public void ShowHideStartPole(bool show)
	{
		if (!refToModel.activeSelf || showStartPole == show) {
			return;
		}
		showStartPole = show;
				
		if (startPole != null && startPole.refToModel != null) {
			if (startPole.refToWallObj != null && startPole.refToWallObj.activeSelf != show) {
				startPole.refToWallObj.SetActive (show);
			}
			if (startPole.refToBaseObj != null && startPole.refToBaseObj.activeSelf != !show) {
				startPole.refToBaseObj.SetActive (!show);
			}
		}
	}

	public void ShowHideWall(bool show)
	{
		if (!refToModel.activeSelf || showWall == show) {
			return;
		}
		showWall = show;

		// Disabled cells are left as they are.
		foreach (WallCell wc in listOfWallCells) {
			if (!wc.disabledWallCell) {
				// A wall element counts only when its rotation matches the cell's. A window swaps
				// its model against the cell model, and other elements swap their Model/wall and
				// Model/base children as a cell does.
				if (wc.refToWallElement != null && wc.refToWallElement.GetCorrectRotation () == wc.GetCorrectRotation ()) {
					if (wc.refToWallElement.isWindow) {
						wc.refToWallElement.refToModel.SetActive (show);
						wc.refToModel.SetActive (!show);
					}
					else {
					if (wc.refToWallElement.refToModel.transform.Find("Model").Find("wall") != null && wc.refToWallElement.refToModel.transform.Find("Model").Find("wall").gameObject.activeSelf != show) {
							wc.refToWallElement.refToModel.transform.Find("Model").Find("wall").gameObject.SetActive (show);
						}
					if (wc.refToWallElement.refToModel.transform.Find("Model").Find("base") != null && wc.refToWallElement.refToModel.transform.Find("Model").Find("base").gameObject.activeSelf != !show) {
							wc.refToWallElement.refToModel.transform.Find("Model").Find("base").gameObject.SetActive (!show);
						}
					}
				}
				if (wc.refToWallObj != null && wc.refToWallObj.activeSelf != show) {
					wc.refToWallObj.SetActive (show);
				}
				if (wc.refToBaseObj != null && wc.refToBaseObj.activeSelf != !show) {
					wc.refToBaseObj.SetActive (!show);
				}
			}
		}

		// The pole calls keep their own flag checks, so a pole already in the requested state is
		// left untouched.
		if (startPole != null) {
			ShowHideStartPole (show);
		}
		if (endPole != null) {
			ShowHideEndPole (show);
		}
	}

	/// <summary>
	/// Unlike ShowHideWall, it ignores the flags and disabled cells and never touches wall
	/// elements; only an inactive wall model stops it.
	/// </summary>
	public void Show(bool show)
	{
		if (!refToModel.activeSelf) {
			return;
		}
		
		foreach (WallCell wc in listOfWallCells) {
			if (wc.refToWallObj != null && wc.refToWallObj.activeSelf != show) {
				wc.refToWallObj.SetActive (show);
			}
			if (wc.refToBaseObj != null && wc.refToBaseObj.activeSelf != !show) {
				wc.refToBaseObj.SetActive (!show);
			}
		}
		
		if (startPole != null && startPole.refToModel != null) {
			if (startPole.refToWallObj != null && startPole.refToWallObj.activeSelf != show) {
				startPole.refToWallObj.SetActive (show);
			}
			if (startPole.refToBaseObj != null && startPole.refToBaseObj.activeSelf != !show) {
				startPole.refToBaseObj.SetActive (!show);
			}
		}

		if (endPole != null && endPole.refToModel != null) {
			if (endPole.refToWallObj != null && endPole.refToWallObj.activeSelf != show) {
				endPole.refToWallObj.SetActive (show);
			}
			if (endPole.refToBaseObj != null && endPole.refToBaseObj.activeSelf != !show) {
				endPole.refToBaseObj.SetActive (!show);
			}
		}
		showWall = showStartPole = showEndPole = show;
	}

}
