/*
 * Contents of a level grid cell, with `Empty` as zero.
 */
using UnityEngine;

public enum Tile
{
    Empty = 0,
    Player = 1,
    Pest = 2,
    Wall = 3,
    Food = 4,
    Pesticide = 5,
    FoodGenerator = 6,
    Door = 7,
    Mixture = 8,
    Anchor = 9,
    BackDoor = 10,
    Portal = 11
}
