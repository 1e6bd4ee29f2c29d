/*
 * Ground tile shapes named by compass letters; `None` is zero.
 */
using UnityEngine;

public enum GroundTileType
{
    None = 0, N = 1, S = 2, W = 3, E = 4, NS = 5,
    WE = 6, NW = 7, NE = 8, SW = 9, SE = 10
}
