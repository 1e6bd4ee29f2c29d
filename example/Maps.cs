/*
 * Converts text maps into pixel textures for LevelGenerator. Load reads maps/<name>.txt, looks
 * each character up in tiles, colours its Tile with ColorOf and writes it as one pixel; spaces
 * become transparent and unknown characters white. Mappings hands LevelGenerator the same
 * tile-to-colour pairs, so the tiles can be read back from the colours.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Turns the text maps in example/maps into the pixel maps LevelGenerator reads: one char per tile,
/// the first line at the top (largest y).
/// </summary>
public static class Maps
{
    /// <summary>
    /// The same characters Host.Show prints, so a map file and the printed view look alike.
    /// </summary>
    public static readonly Dictionary<char, Tile> tiles = new Dictionary<char, Tile> {
        { '#', Tile.Wall }, { 'D', Tile.Door }, { 'B', Tile.BackDoor }, { 'P', Tile.Pest },
        { 'f', Tile.Food }, { 'p', Tile.Pesticide }, { 'm', Tile.Mixture }, { 'G', Tile.FoodGenerator },
        { 'A', Tile.Anchor }, { 'O', Tile.Portal }
    };

    public static Color ColorOf(Tile tile)
    {
        switch (tile) {
            case Tile.Wall: return Rgb(51, 51, 51);
            case Tile.Door: return Rgb(255, 0, 0);
            case Tile.BackDoor: return Rgb(128, 0, 0);
            case Tile.Pest: return Rgb(0, 255, 0);
            case Tile.Food: return Rgb(255, 128, 0);
            case Tile.Pesticide: return Rgb(0, 0, 255);
            case Tile.Mixture: return Rgb(0, 128, 0);
            case Tile.FoodGenerator: return Rgb(255, 255, 0);
            case Tile.Anchor: return Rgb(255, 0, 255);
            // Covers Portal, the only tile in the table without its own case.
            default: return Rgb(0, 255, 255);
        }
    }

    /// <summary>
    /// Scales 0–255 channel values to 0–1: 128 becomes about 0.502.
    /// </summary>
    static Color Rgb(int r, int g, int b) => new Color(r / 255f, g / 255f, b / 255f, 1f);

    public static List<ColorToConfig> Mappings()
    {
        var list = new List<ColorToConfig>();
        // One mapping for each entry in tiles, each with a distinct colour.
        foreach (var tile in tiles.Values) {
            list.Add(new ColorToConfig { tile = tile, color = ColorOf(tile) });
        }
        return list;
    }

    public static string[] Read(string name) =>
        File.ReadAllLines(Path.Combine(System.AppContext.BaseDirectory, "maps", name + ".txt"));

    public static Sprite Load(string name)
    {
        var rows = Read(name);
        int width = 0;
        foreach (var row in rows) {
            // The texture is as wide as the longest line; shorter lines are padded with spaces,
            // which become transparent.
            width = Mathf.Max(width, row.Length);
        }
        var map = new Texture2D(width, rows.Length);
        for (int r = 0; r < rows.Length; r++) {
            for (int x = 0; x < width; x++) {
                var c = x < rows[r].Length ? rows[r][x] : ' ';
                var color = c == ' ' ? Color.clear : (tiles.ContainsKey(c) ? ColorOf(tiles[c]) : Color.white);
                map.SetPixel(x, rows.Length - 1 - r, color);
            }
        }
        map.Apply();
        // The sprite covers the whole texture, with its pivot at the centre.
        return Sprite.Create(map, new Rect(0, 0, width, rows.Length), new Vector2(0.5f, 0.5f));
    }
}
