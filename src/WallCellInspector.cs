/*
 * Creates a WallCell on Awake, passes the pole flag to it and mirrors its direction.
 */
using UnityEngine;


public class WallCellInspector : MonoBehaviour 
{
	public bool isPole;
	public WallCell cell;
	public char currentDirrection;

	void Awake()
	{
		cell = new WallCell();
		cell.isPole = isPole;
		cell.InitializeElement(gameObject);
		currentDirrection = cell.direction;
	}
}
