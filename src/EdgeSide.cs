/*
 * The four edges, with `None` as the zero default.
 */
using UnityEngine;

public enum EdgeSide
{
	None = 0,
	Left = 1,
	Right = 2,
	Top = 3,
	Bottom = 4
}
