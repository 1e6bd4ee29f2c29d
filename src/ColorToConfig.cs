/*
 * Serializable pairing of a tile with a colour, defaulting to black.
 */
using UnityEngine;

[System.Serializable]
public class ColorToConfig
{
    public Tile tile;
    public Color color = Color.black;
}
