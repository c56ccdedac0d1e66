/*
 * Declares the two pathfinding strategies: grid-based and waypoint-based.
 */
using UnityEngine;

public enum PathfinderType
{
	GridBased,
	WaypointBased
}
