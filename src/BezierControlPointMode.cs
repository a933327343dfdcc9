/*
 * Names the three ways a Bezier control point can be constrained.
 */
using UnityEngine;

public enum BezierControlPointMode {
	Free,
	Aligned,
	Mirrored
}
