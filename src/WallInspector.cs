/*
 * On Awake, gathers the WallCells from child WallCellInspectors into a new Wall, links each cell
 * back to that wall and removes its inspector. It then takes the wall's direction from the first
 * cell and adds both poles.
 */
using UnityEngine;


public class WallInspector : MonoBehaviour 
{
	public bool wallForDisable;
	public WallCellInspector startPole;
	public WallCellInspector endPole;
	public Wall wall;

	void Awake()
	{
		wall = new Wall();

		foreach(Transform child in transform)
		{

			if(child.GetComponent<WallCellInspector>() != null)
			{
				WallCell tmpCell = child.GetComponent<WallCellInspector>().cell;
				tmpCell.refToParentWall = new Wall();
				tmpCell.refToParentWall = wall;
				wall.AddWallCell(tmpCell);

				Destroy(child.GetComponent<WallCellInspector>());
			}
		}

		// Needs at least one child cell, or the index fails.
		wall.direction = wall.listOfWallCells[0].direction;
		wall.AddEndPole(endPole.cell);
		wall.AddStartPole(startPole.cell);

		wall.refToModel = gameObject;
		wall.wallForDisable = wallForDisable;
	}
}
