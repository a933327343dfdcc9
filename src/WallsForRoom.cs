/*
 * Wraps a WallInspector reference in a serializable struct for the Inspector.
 */
using UnityEngine;

[System.Serializable]
public struct WallsForRoom {
	public WallInspector wallInspector;
}
