/*
 * Builds a level from a pixel-art sprite, turning each pixel into one grid cell centred on this
 * object. Coloured pixels spawn ground tiles, and colours listed in colorMappings spawn walls,
 * doors, items, pests, anchors, portals or food generators, all recorded in a MapData.
 * GenerateLevel clears old children, makes containers, reuses or adds the title, then scans the
 * texture. For real levels it also adds the battle trigger and floor, bakes the nav mesh and
 * places a door marker. Two static tables keyed by rounded world x/z are shared by every
 * generator, so neighbouring rooms don't double up ground, walls and doors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Handles to everything one generation produced. GenerateLevel returns it, and ClearLevel swaps in
/// a fresh instance, so an earlier instance still refers to objects that ClearLevel destroyed.
/// </summary>
[Serializable]
public class MapData {
    public Anchor               anchor;
    public DumbAnchor           doorAnchor;
    public Material             blackOverlay;
    public Transform            itemsParent;
    public BattleAreaTrigger    battleAreaTrigger;
    public Transform            levelTitle;
    public List<FoodGenerator>  foodGenerators = new List<FoodGenerator>();
    public List<PestManager>    pests          = new List<PestManager>();
    public List<Item>           foods          = new List<Item>();
    public List<Item>           pesticides     = new List<Item>();
    public List<Item>           mixtures       = new List<Item>();
    public List<Portal>         portals        = new List<Portal>();
    public List<DoorControl>    doors          = new List<DoorControl>();
    public List<Placeholder>    placeholders   = new List<Placeholder>();
}

[SelectionBase]
[ExecuteInEditMode]
public class LevelGenerator : MonoBehaviour
{
    [TextArea(1,1)]
    public string               title;
    [TextArea(2,10)]
    public string               notes;

    public bool                 update;
    public Sprite               mapSprite;
    public bool                 flipX;
    public bool                 flipY;
    /// <summary>
    /// When false, the generator makes no ground, battle trigger, floor, nav mesh or door marker,
    /// and Start builds the map by itself once play begins.
    /// </summary>
    public bool                 forLevel            = true;
    public bool                 shouldRenderGround  = true;
    Texture2D                   map;
    public float                titleOffsetX;
    public float                titleOffsetZ;
    public int                  theme;
    public bool                 keepUsingOuterWall = false;
    public List<ColorToConfig>  colorMappings = new List<ColorToConfig>();

    /// <summary>
    /// Static, so every generator in the scene shares one table of occupied wall and door cells. A
    /// cell keeps the first wall that claimed it, and a door takes a cell over from a wall.
    /// </summary>
    static Dictionary<string, GameObject> allWallsDoors = new Dictionary<string, GameObject>();
    /// <summary>
    /// Also static, so a ground tile is created at most once per world cell across all generators.
    /// Only the keys matter; the stored value is always true.
    /// </summary>
    static Hashtable allGrounds = new Hashtable();
    Transform               walls;
    Transform               items;
    Transform               grounds;
    Transform               placeholders;


    public MapData          mapData             = new MapData();

    void Start () {
        if (!forLevel && Application.isPlaying) {
            GenerateLevel();
        }
        if (transform.position.y != 0f) {
            Debug.LogWarning(name + "'s Y is not 0");
        }
    }

    /// <summary>
    /// Rounds to tenths so tiny float differences map to one key. For example, x 3.5 and z −2.04
    /// give "35,-20".
    /// </summary>
    string posKey(float x, float z) {
        var xStr = Mathf.RoundToInt(x * 10).ToString();
        var zStr = Mathf.RoundToInt(z * 10).ToString();
        return xStr + "," + zStr;
    }

    /// <summary>
    /// Walks the children from the last index down, so a child removed by DestroyImmediate doesn't
    /// shift the ones still to visit.
    /// </summary>
    public void ClearLevel() {
        // mapData is replaced first. Only the overlay material is re-read here; the trigger, title
        // and fake ground survive as objects and are found again by name in GenerateLevel.
        mapData = new MapData();
        for ( int c = transform.childCount - 1; c >= 0; c-- ) {
            GameObject child = transform.GetChild(c).gameObject;
            if (child.name == "BlackOverlay") {
                mapData.blackOverlay = child.GetComponent<Renderer>().material;
                continue;
            }
            if (child.name == "BattleAreaTrigger" || child.name == "LevelName" || child.name == "FakeGround") {
                continue;
            }
            if (child.name == "Walls") {
                for( int i = child.transform.childCount - 1; i >= 0; i-- ) {
                    var childTransform = child.transform.GetChild(i);
                    Vector3 pos = childTransform.position;
                    var localKey = posKey(pos.x, pos.z);
                    if (allWallsDoors.ContainsKey(localKey)) {
                        // Removes the key only if this very wall owns the cell, since a
                        // neighbouring generator's wall may hold the same key.
                        if (allWallsDoors[localKey] == childTransform.gameObject) {
                            allWallsDoors.Remove(localKey);
                        }
                    }
                }
            }

            if (child.name == "Grounds") {
                for (int i = child.transform.childCount - 1; i >= 0; i--) {
                    var childTransform = child.transform.GetChild(i);
                    Vector3 pos = childTransform.position;
                    // Ground keys are removed without checking which tile owns them, unlike the
                    // wall and door keys.
                    allGrounds.Remove(posKey(pos.x, pos.z));
                }
            }

            // Like walls, a door only unregisters the cell it owns.
            if (child.tag == "Door") {
                Vector3 pos = child.transform.position;
                var doorKey = posKey(pos.x, pos.z);
                if (allWallsDoors.ContainsKey(doorKey) && allWallsDoors[doorKey] == child) {
                    allWallsDoors.Remove(doorKey);
                }
            }
            // Destroy is refused in edit mode, where the editor rebuilds maps.
            if (Application.isPlaying) {
                Destroy(child);
            } else {
                DestroyImmediate(child);
            }
        }
    }

    /// <summary>
    /// The ground container sits 0.01 above the walls' plane and is made only for levels. The
    /// forLevel check in the scan keeps GenerateGround from running without it.
    /// </summary>
    void GenerateContainers() {
        walls = new GameObject("Walls").transform;
        walls.parent = transform;
        walls.localPosition = Vector3.zero;

        if (forLevel) {
            grounds = new GameObject("Grounds").transform;
            grounds.parent = transform;
            grounds.localPosition = new Vector3(0f, 0.01f, 0f);
        }

        items = new GameObject("Items").transform;
        items.parent = transform;
        items.localPosition = Vector3.zero;

        placeholders = new GameObject("Placeholders").transform;
        placeholders.parent = transform;
        placeholders.localPosition = Vector3.zero;

        mapData.itemsParent = items.parent;
    }

    public MapData GenerateLevel(bool isEmpty = false) {
        // Clearing must come first, because it frees this generator's cells in the static tables
        // before the scan claims them again.
        ClearLevel();
        GenerateContainers();


        // The title is made only once. Later regenerations reuse the kept LevelName child, so its
        // text is not refreshed from title.
        if (transform.Find("LevelName") == null) {
            GameObject tempTitle = Instantiate(ResourceCenter.i.LevelTitlePrefab);
            tempTitle.name = "LevelName";
            tempTitle.transform.parent = transform;
            var titleProp = tempTitle.GetComponent<TextMesh>();

            tempTitle.transform.localPosition = new Vector3(titleOffsetX, 0.45f, -5.45f + titleOffsetZ);
            titleProp.text = title;
            titleProp.alignment = TextAlignment.Center;
            titleProp.anchor = TextAnchor.MiddleCenter;

            var material = tempTitle.GetComponent<MeshRenderer>().material;
            material.color = new Color32(0xFF, 0xF7, 0x8D, 0xFF);

            mapData.levelTitle = tempTitle.transform;
            mapData.levelTitle.localScale = new Vector3(0.015f, 0.015f, 1f);
        }
        else {
            mapData.levelTitle = transform.Find("LevelName");
        }


        map = mapSprite.texture;
        int width = map.width;
        int height = map.height;
        EdgeSide side = EdgeSide.None;
        for (int x = 0; x < width; x++) {
            var posX = flipX ? width - 1 - x : x;
            for (int y = 0; y < height; y++) {
                var posY = flipY ?  height - 1 - y : y;
                // Edges are judged on the flipped coordinates, and bottom or top overrides left or
                // right. So the corner posX 0, posY 0 counts as Bottom.
                side = posX == 0 ? EdgeSide.Left : (posX == width - 1 ? EdgeSide.Right : EdgeSide.None);
                side = posY == 0 ? EdgeSide.Bottom : (posY == height - 1 ? EdgeSide.Top : side);
                // The pixel is read at the unflipped x, y but placed at the flipped position,
                // which mirrors the map.
                Color pixelColor = map.GetPixel(x, y);
                // Centres the grid on this object. With width 8, posX 0 lands at 0 − 4 + 0.5 =
                // −3.5 and posX 7 at 3.5.
                var pos = new Vector2(posX - width / 2f + 0.5f, posY - height / 2f + 0.5f);
                // Transparent and black pixels get no ground. White pixels still get ground, even
                // though GenerateTile spawns nothing for them.
                if (pixelColor.a != 0 && pixelColor != Color.black && forLevel) {
                    GenerateGround(x, y, pos.x, pos.y);
                }
                GenerateTile(pos.x, pos.y, pixelColor, side, isEmpty);
            }
        }

        if (forLevel) {
            if (transform.Find("BattleAreaTrigger") == null) {
                GameObject battleAreaTrigger = Instantiate(ResourceCenter.i.BattleAreaTriggerPrefab, transform, false);
                battleAreaTrigger.transform.localPosition = Vector3.zero;
                // The trigger spans (width − 1) by (height − 1) in its local x and y, keeping the
                // prefab's z scale.
                battleAreaTrigger.transform.localScale = new Vector3(width - 1, height - 1, battleAreaTrigger.transform.localScale.z);
                mapData.battleAreaTrigger = battleAreaTrigger.GetComponent<BattleAreaTrigger>();
            }
            else {
                mapData.battleAreaTrigger = transform.Find("BattleAreaTrigger").GetComponent<BattleAreaTrigger>();
            }

            if (transform.Find("FakeGround") == null) {
                GameObject fakeGround = Instantiate(ResourceCenter.i.FakeGroundPrefab, transform, false);
                fakeGround.transform.localPosition = new Vector3(0f, 0.01f, 0f);
                fakeGround.transform.localScale = new Vector3(width, height, fakeGround.transform.localScale.z);
                if (!shouldRenderGround) {
                    fakeGround.GetComponent<Renderer>().enabled = false;
                }
            }

            // The nav mesh is baked only after every tile exists, so the walls and doors just
            // spawned are part of it.
            GetComponent<NavMeshSurface>().BuildNavMesh();

            // Takes the first door not marked as a back door, in scan order (column by column,
            // bottom to top within each).
            var frontDoor = mapData.doors.Find((door) => !door.isBackDoor);
            if (frontDoor) {
                var tempAnchor = (Instantiate(ResourceCenter.i.DumbAnchorPrefab, transform, false)).transform;
                tempAnchor.position = frontDoor.doorInside + Vector3.up * 0.02f;
                mapData.doorAnchor = tempAnchor.GetComponent<DumbAnchor>();
            }
        }
        return mapData;
    }

    void GenerateGround (int x, int y, float posX, float posY) {
        // Adds this object's world x/z to the cell offset, so cells of two generators that fall on
        // the same world point share one key.
        string key = posKey(transform.position.x + posX, transform.position.z + posY);
        if (allGrounds.Contains(key)) {
            return;
        }

        allGrounds.Add(key, true);
        GameObject temp = Instantiate(ResourceCenter.i.RoomGroundPrefab);
        temp.transform.parent = grounds;
        temp.transform.localPosition = new Vector3(posX, 0f, posY);
    }

    void GenerateTile (float x, float y, Color pixelColor, EdgeSide side, bool isEmpty) {
        // Transparent and white pixels are empty cells.
        if (pixelColor.a == 0 || pixelColor == Color.white) {
            return;
        }

        // Every mapping whose colour matches is applied, so a colour listed twice spawns twice. A
        // continue inside the switch moves on to the next mapping, not the next pixel.
        foreach (var pair in colorMappings) {
            if (pair.color.Equals(pixelColor)) {
                GameObject existWall = null;
                var pos = new Vector3(x, 0, y);
                var localKey = posKey(transform.position.x + pos.x, transform.position.z + pos.z);
                // A stored object that Unity reports as null, such as a destroyed one, counts as
                // no holder.
                if (allWallsDoors.ContainsKey(localKey) && allWallsDoors[localKey] != null) {
                    existWall = allWallsDoors[localKey];
                    // A wall never replaces a door in the same cell.
                    if (pair.tile == Tile.Wall && existWall.tag == "Door") {
                        continue;
                    } else if (pair.tile == Tile.Door || pair.tile == Tile.BackDoor) {
                        if (existWall.tag == "Wall") {
                            if (Application.isPlaying) {
                                Destroy(existWall);
                            } else {
                                DestroyImmediate(existWall);
                            }
                            allWallsDoors.Remove(localKey);
                        }
                    }
                }
                switch (pair.tile) {
                    case Tile.Pest: {
                            // Placeholders are recorded in both modes; with isEmpty only the
                            // actual pest is skipped.
                            mapData.placeholders.Add(Placeholder.Create(pos, "Pest", placeholders, !isEmpty));
                            if (isEmpty) {
                                continue;
                            }
                            var temp = PestManager.Create(pos, transform);
                            mapData.pests.Add(temp);
                        }
                        break;
                    case Tile.Food: {
                            mapData.placeholders.Add(Placeholder.Create(pos, "Food", placeholders, !isEmpty));
                            if (isEmpty) {
                                continue;
                            }
                            var temp = Instantiate(ResourceCenter.i.ItemPrefab, items, false);
                            temp.transform.localPosition = pos;
                            var item = temp.GetComponent<Item>();
                            item.SetupAsFood();
                            mapData.foods.Add(item);
                        }
                        break;
                    case Tile.Pesticide: {
                            mapData.placeholders.Add(Placeholder.Create(pos, "Pesticide", placeholders, !isEmpty));
                            if (isEmpty) {
                                continue;
                            }
                            var temp = Instantiate(ResourceCenter.i.ItemPrefab, items, false);
                            temp.transform.localPosition = pos;
                            var item = temp.GetComponent<Item>();
                            item.SetupAsPesticide();
                            mapData.pesticides.Add(item);
                        }
                        break;
                    case Tile.Mixture: {
                            mapData.placeholders.Add(Placeholder.Create(pos, "Mixture", placeholders, !isEmpty));
                            if (isEmpty) {
                                continue;
                            }
                            var temp = Instantiate(ResourceCenter.i.ItemPrefab, items, false);
                            temp.transform.localPosition = pos;
                            var item = temp.GetComponent<Item>();
                            item.SetupAsMixture();
                            mapData.mixtures.Add(item);
                        }
                        break;
                    // Food generators sit under the level object itself, but drop their food into
                    // the items container.
                    case Tile.FoodGenerator: {
                            var temp = Instantiate(ResourceCenter.i.FoodGeneratorPrefab, transform, false);
                            temp.transform.localPosition = pos;
                            var fg = temp.GetComponent<FoodGenerator>();
                            fg.foodParent = items;
                            mapData.foodGenerators.Add(fg);
                        }
                        break;
                    case Tile.Wall: {
                            var temp = Instantiate(ResourceCenter.i.WallPrefab, walls, false);
                            temp.transform.localPosition = pos;
                            var wall = temp.GetComponent<Wall>();
                            // Another wall already holds this cell, so the new wall is kept but
                            // hidden and left unregistered, and the first wall stays the owner.
                            if (existWall != null) {
                                wall.Hide();
                                continue;
                            }
                            wall.keepUsingOuterWall = keepUsingOuterWall;
                            wall.side = side;
                            wall.Theme = theme;
                            // Assigned, as a key left by a destroyed wall (e.g. after a scene
                            // reload) reads as empty above.
                            allWallsDoors[localKey] = temp;
                        }
                        break;
                    case Tile.Door:
                    case Tile.BackDoor: {
                            var door = (Instantiate(ResourceCenter.i.DoorPrefab, transform, false)).transform;
                            door.localPosition = pos;
                            // For a level object named Final, every door is treated as being on
                            // the right edge.
                            if(name == "Final") {
                                side = EdgeSide.Right;
                            }
                            float rotateY = 0;
                            // Left-edge and interior doors keep 0°. Top doors turn 270°, right
                            // doors 180° and bottom doors 90° around Y.
                            switch (side) {
                                case EdgeSide.Top:
                                    rotateY = 270;
                                    break;
                                case EdgeSide.Right:
                                    rotateY = 180;
                                    break;
                                case EdgeSide.Bottom:
                                    rotateY = 90;
                                    break;
                                default:
                                    break;
                            }
                            door.Rotate(Vector3.up * rotateY);
                            
                            var doorControl = door.GetComponent<DoorControl>();
                            doorControl.level = this.name;
                            if (pair.tile == Tile.BackDoor) {
                                doorControl.SetAsBackDoor();
                            }
                            doorControl.doorSide = side;
                            mapData.doors.Add(doorControl);
                            // The door claims the cell when it was free or held by a wall just
                            // displaced; an existing door keeps it.
                            if (existWall == null || existWall.tag == "Wall") {
                                allWallsDoors[localKey] = door.gameObject;
                            }
                            // In empty mode the door is still created and recorded, but left
                            // inactive.
                            if (isEmpty) {
                                doorControl.gameObject.SetActive(false);
                            }
                        }
                        break;
                    case Tile.Anchor: {
                            var anchor = (Instantiate(ResourceCenter.i.AnchorPrefab, transform, false)).transform;
                            // Markers sit 0.02 above the floor. If the map has several Anchor
                            // pixels, the last one scanned becomes mapData.anchor.
                            anchor.localPosition = pos + Vector3.up * 0.02f;
                            mapData.anchor = anchor.GetComponent<Anchor>();
                        }
                        break;
                    case Tile.Portal: {
                            var portal = (Instantiate(ResourceCenter.i.PortalPrefab, transform, false)).transform;
                            portal.localPosition = pos + Vector3.up * 0.02f;
                            // Portals are listed in scan order, and Portal.SetupLevel uses that
                            // order to chain each portal to the next.
                            mapData.portals.Add(portal.GetComponent<Portal>());
                        }
                        break;
                    default: {
                            // A mapped tile type with no case here spawns nothing and only prints
                            // a message.
                            print("Meet some thing strange");
                        }
                        break;
                }
            }
        }
    }
}
