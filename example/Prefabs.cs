/*
 * Creates every prefab ResourceCenter hands out, plus helpers that MainScene also uses. Child
 * makes a named object at a local position; Part adds an empty mesh and a coloured material; Text,
 * Collider, Particles and Clip add the other pieces. Build must run before any Mat call, because
 * it creates the shader every material uses. It keeps Engine.prefabMode on while the prefabs are
 * made and turns it off in a finally block, even if one of them throws. Item builds both the
 * pickup prefab and the player's hat, differing only by the pickup trigger.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The prefabs ResourceCenter names, built as the editor would hold them: blank meshes, plain
/// materials, each with the children and components its scripts look up.
/// </summary>
public static class Prefabs
{
    /// <summary>
    /// Set in Build; every material made by Mat uses it.
    /// </summary>
    static Shader shader;

    /// <summary>
    /// The item colours, shared by ResourceCenter, the item bodies and the Placeholder children.
    /// </summary>
    public static readonly Color food = new Color32(0xFD, 0xB1, 0x1E, 0xFF);
    public static readonly Color pesticide = new Color32(0x00, 0x5E, 0x90, 0xFF);
    public static readonly Color mixture = new Color32(0x43, 0xD0, 0x00, 0xFF);

    public static void Build(ResourceCenter rc)
    {
        shader = Engine.CreateShader("Standard");
        Engine.prefabMode = true;
        // The finally block turns prefabMode off even if building a prefab throws.
        try {
            rc.ItemPrefab = Item(null, true);
            rc.PlayerPrefab = Player();
            rc.PestPrefab = Pest();
            rc.WallPrefab = Wall();
            rc.DoorPrefab = Door();
            rc.FoodGeneratorPrefab = FoodGenerator();
            rc.BlackOverlayPrefab = Part("BlackOverlay", null, Color.black);
            rc.BattleAreaTriggerPrefab = BattleAreaTrigger();
            rc.FakeGroundPrefab = Part("FakeGround", null, Color.white);
            // FakeGround lies flat, rotated the same way as BattleAreaTrigger.
            rc.FakeGroundPrefab.transform.localRotation = Quaternion.Euler(90, 0, 0);
            rc.RoomGroundPrefab = RoomGround();
            rc.AnchorPrefab = Anchor();
            rc.DumbAnchorPrefab = DumbAnchor();
            rc.PortalPrefab = Portal();
            rc.ExposionPrefab = Exposion("Exposion");
            rc.PlayerExposionPrefab = Exposion("PlayerExposion");
            rc.PlayerBoostExposionPrefab = Exposion("PlayerBoostExposion");
            rc.LoveExposionPrefab = Exposion("LoveExposion");
            rc.ItemHudBgPrefab = Part("ItemHudBg", null, Color.white);
            rc.ItemHudBgPrefab.AddComponent<ItemHUDBg>();
            rc.PlaceholderPrefab = Placeholder();
            rc.LevelTitlePrefab = Text("LevelTitle", null, "");
        }
        finally {
            Engine.prefabMode = false;
        }
    }

    public static Material Mat(Color color)
    {
        var material = new Material(shader);
        material.color = color;
        return material;
    }

    public static GameObject Child(string name, Transform parent, Vector3 localPosition = default)
    {
        var go = new GameObject(name);
        if (parent) {
            // worldPositionStays is false, so the local position set next is relative to the
            // parent; with no parent it is the world position.
            go.transform.SetParent(parent, false);
        }
        go.transform.localPosition = localPosition;
        return go;
    }

    /// <summary>
    /// A visible piece: an empty mesh drawn with a material of the given colour.
    /// </summary>
    public static GameObject Part(string name, Transform parent, Color color, Vector3 localPosition = default)
    {
        var go = Child(name, parent, localPosition);
        // Each part gets its own new mesh and material, so colouring one never changes another.
        go.AddComponent<MeshFilter>().mesh = new Mesh();
        go.AddComponent<MeshRenderer>().material = Mat(color);
        return go;
    }

    public static GameObject Text(string name, Transform parent, string text)
    {
        var go = Child(name, parent);
        // The renderer is added before TextMesh, on the same object, with a white material.
        go.AddComponent<MeshRenderer>().material = Mat(Color.white);
        go.AddComponent<TextMesh>().text = text;
        return go;
    }

    public static T Collider<T>(GameObject go, bool isTrigger, float size) where T : Collider
    {
        var collider = go.AddComponent<T>();
        collider.isTrigger = isTrigger;
        // The size is the radius for a sphere and the edge length for a box; other collider types
        // ignore it. Callers may reshape the result, as Door and Placeholder do.
        if (collider is SphereCollider sphere) {
            sphere.radius = size;
        }
        if (collider is BoxCollider box) {
            box.size = Vector3.one * size;
        }
        return collider;
    }

    public static ParticleSystem Particles(GameObject go)
    {
        go.AddComponent<ParticleSystemRenderer>().material = Mat(Color.white);
        return go.AddComponent<ParticleSystem>();
    }

    /// <summary>
    /// Silent mono clips at 44100 Hz; the sample count is truncated, so the default 0.3 s gives
    /// 13230 samples.
    /// </summary>
    public static AudioClip Clip(string name, float seconds = 0.3f) =>
        AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    public static AudioClip[] Clips(string name, int count)
    {
        var clips = new AudioClip[count];
        for (int i = 0; i < count; i++) {
            // Names start at 1: Clips("hurt", 2) gives "hurt1" and "hurt2".
            clips[i] = Clip(name + (i + 1));
        }
        return clips;
    }

    static Mesh[] Meshes(int count)
    {
        var meshes = new Mesh[count];
        for (int i = 0; i < count; i++) {
            meshes[i] = new Mesh();
        }
        return meshes;
    }

    /// <summary>
    /// The hat on the player's head is built the same way, without the pickup trigger.
    /// </summary>
    public static GameObject Item(Transform parent, bool pickup)
    {
        var go = Child("Item", parent);
        go.layer = LayerMask.NameToLayer("Item");
        // The 0.3 pickup trigger is added only to the pickup prefab; the hat passes false.
        if (pickup) {
            Collider<SphereCollider>(go, true, 0.3f);
        }
        go.AddComponent<Item>();
        var render = go.AddComponent<ItemRender>();
        // One body per item kind, each in its item colour.
        render.foodBody = Part("FoodBody", go.transform, food);
        render.pesticideBody = Part("PesticideBody", go.transform, pesticide);
        render.mixtureBody = Part("MixtureBody", go.transform, mixture);
        go.AddComponent<TrickAnimation>();
        Part("Shadow", go.transform, Color.gray, new Vector3(0, 0.01f, 0)).AddComponent<Shadow>();
        return go;
    }

    static GameObject Player()
    {
        var go = Child("Player", null);
        go.tag = "Player";
        // Gravity is off, as for the floating pests and floaters in MainScene.
        go.AddComponent<Rigidbody>().useGravity = false;
        Collider<SphereCollider>(go, false, 0.3f);

        var body = Child("PlayerBody", go.transform);
        body.AddComponent<Animator>();
        Part("Cheese", body.transform, Color.yellow);
        var normal = Part("FaceNormal", body.transform, Color.black);
        var wins = new[] { Part("FaceWin1", body.transform, Color.black), Part("FaceWin2", body.transform, Color.black) };
        var loses = new[] { Part("FaceLose1", body.transform, Color.black), Part("FaceLose2", body.transform, Color.black) };
        // Only the normal face starts active; the win and lose faces start hidden.
        foreach (var face in wins) {
            face.SetActive(false);
        }
        foreach (var face in loses) {
            face.SetActive(false);
        }

        var sand = Child("Sand", go.transform);
        Particles(sand);
        var sandControl = sand.AddComponent<SandControl>();
        var smoke = Child("Smoke", go.transform);
        Particles(smoke);

        // FootStep sits on the body, the object that holds the Animator and that Host.OnUpdate
        // sends OnFootStep to.
        var footStep = body.AddComponent<FootStep>();
        footStep.sandControl = sandControl;
        footStep.FootPrint = Part("FootPrint", null, Color.white);

        go.AddComponent<PlayerManager>();
        var control = go.AddComponent<PlayerControl>();
        control.playerBody = body.transform;
        control.sand = sand;
        control.smoke = smoke;
        control.playerPartNormal = normal;
        control.playerPartsWin = wins;
        control.playerPartsLose = loses;
        control.boostColor = new Color(1f, 0.6f, 0.2f);
        go.AddComponent<PlayerHealth>();
        go.AddComponent<AnchorSetter>();
        go.AddComponent<Portalable>();

        // The hat is an Item without a pickup trigger, 0.9 above the player at 0.6 scale. Because
        // it sits under PlayerManager, Host.Show does not draw it.
        var hat = Item(go.transform, false);
        hat.name = "HatItem";
        hat.transform.localPosition = new Vector3(0, 0.9f, 0);
        hat.transform.localScale = Vector3.one * 0.6f;
        go.AddComponent<CollectorRender>().hatItem = hat.GetComponent<Item>();

        Part("Shadow", go.transform, Color.gray, new Vector3(0, 0.01f, 0)).AddComponent<Shadow>();
        return go;
    }

    static GameObject Pest()
    {
        var go = Child("Pest", null);
        go.tag = "Pest";
        go.AddComponent<Rigidbody>();
        Collider<SphereCollider>(go, false, 0.3f);
        go.AddComponent<PestManager>();
        go.AddComponent<PestControl>();
        var health = go.AddComponent<PestHealth>();
        health.onColor = Color.green;
        health.offColor = Color.gray;
        // Three shapes, each with its own blank mesh and 1×1 texture.
        health.pestShapes = new PestShape[3];
        for (int i = 0; i < 3; i++) {
            health.pestShapes[i] = new PestShape { mesh = new Mesh(), texture = new Texture2D(1, 1) };
        }
        health.pestPartNormal = new Mesh();
        health.pestPartFat = new Mesh();
        health.pestPartDie = new Mesh();
        health.pestPartsOnAte = Meshes(2);
        health.pestPartsOnHit = Meshes(2);
        health.pestPartsOnSlow = Meshes(2);
        go.AddComponent<ItemEater>();

        var body = Part("PestBody", go.transform, Color.green);
        Part("PestPart", body.transform, Color.black);
        var trail = Child("Trail", go.transform);
        Particles(trail);
        trail.AddComponent<TrailSmoke>();
        return go;
    }

    static GameObject Wall()
    {
        var go = Child("Wall", null);
        go.tag = "Wall";
        // Each wall has a unit-cube solid collider.
        Collider<BoxCollider>(go, false, 1f);
        var wall = go.AddComponent<Wall>();
        wall.outerWall = Part("OuterWall", go.transform, Color.gray);
        wall.innerWall = Part("InnerWall", go.transform, Color.gray);
        // The inner wall chooses among three blank meshes.
        wall.innerWall.AddComponent<MeshRandomChoose>().meshes = Meshes(3);
        // Two colours, as many as the theme values MainScene.Room assigns.
        wall.themeColors = new[] { new Color(0.6f, 0.5f, 0.4f), new Color(0.4f, 0.5f, 0.6f) };
        return go;
    }

    static GameObject Door()
    {
        var go = Child("Door", null);
        go.tag = "Door";
        var door = go.AddComponent<DoorControl>();
        door.doorColor = new Color(0.8f, 0.3f, 0.2f);

        // Reaches out in front of the door (local -x, the outside for every side).
        var trigger = Child("DoorTrigger", go.transform, new Vector3(-0.4f, 0, 0));
        // Stretched to 1.2 along x around -0.4, so the trigger covers local x from -1.0 to 0.2.
        Collider<BoxCollider>(trigger, true, 1f).size = new Vector3(1.2f, 1, 1);
        door.doorTrigger = trigger.AddComponent<DoorTrigger>();

        door.doorBody = Part("DoorBody", go.transform, door.doorColor);
        // In the inner half of the cell, so a player standing at doorOutside does not touch it.
        door.doorCollider = Child("DoorCollider", go.transform, new Vector3(0.3f, 0, 0));
        // Thinned to 0.2 around 0.3, so the solid part spans local x from 0.2 to 0.4, starting
        // exactly where the trigger ends.
        Collider<BoxCollider>(door.doorCollider, false, 1f).size = new Vector3(0.2f, 1, 1);
        door.backDoorBody = Part("BackDoorBody", go.transform, Color.gray);
        // The back-door parts and the thick collider start inactive.
        door.backDoorBody.SetActive(false);
        door.backDoorCollider = Child("BackDoorCollider", go.transform);
        Collider<BoxCollider>(door.backDoorCollider, false, 1f);
        door.backDoorCollider.SetActive(false);
        door.doorThickCollider = Child("DoorThickCollider", go.transform);
        Collider<BoxCollider>(door.doorThickCollider, false, 1f);
        door.doorThickCollider.SetActive(false);

        go.AddComponent<TrickAnimation>().target = door.doorBody.transform;
        return go;
    }

    static GameObject FoodGenerator()
    {
        var go = Part("FoodGenerator", null, Color.white);
        var generator = go.AddComponent<FoodGenerator>();
        generator.progress = Part("Progress", go.transform, Color.white).transform;
        // Two colours for the progress bar.
        generator.progressColor = new[] { Color.red, Color.green };
        return go;
    }

    /// <summary>
    /// Lies flat like a quad, so the map's width and height scale its x and z; tall enough to hold
    /// a jumping player.
    /// </summary>
    static GameObject BattleAreaTrigger()
    {
        var go = Child("BattleAreaTrigger", null);
        go.transform.localRotation = Quaternion.Euler(90, 0, 0);
        // The scale of 6 along local z becomes the height once the 90-degree tilt is applied,
        // turning the unit box into a six-unit-tall trigger.
        go.transform.localScale = new Vector3(1, 1, 6);
        Collider<BoxCollider>(go, true, 1f);
        go.AddComponent<BattleAreaTrigger>();
        return go;
    }

    static GameObject RoomGround()
    {
        var go = Part("RoomGround", null, Color.white);
        var tile = go.AddComponent<GroundTile>();
        tile.none = Meshes(2);
        // The four single-side entries share one array, and the corner entries share another.
        tile.n = tile.s = tile.w = tile.e = Meshes(1);
        tile.ns = tile.we = Meshes(1);
        tile.nw = tile.ne = tile.sw = tile.se = Meshes(1);
        return go;
    }

    static ColorModifier Colors(GameObject go, Color on, Color off)
    {
        var modifier = go.AddComponent<ColorModifier>();
        modifier.colors = new[] { on, off };
        // Index 1 is the second colour, so anchors start gray.
        modifier.awakeIndex = 1;
        return modifier;
    }

    static GameObject Anchor()
    {
        var go = Part("Anchor", null, Color.white);
        Collider<SphereCollider>(go, true, 0.3f);
        go.AddComponent<Anchor>();
        Colors(go, new Color(0, 1, 1), Color.gray);
        return go;
    }

    static GameObject DumbAnchor()
    {
        var go = Part("DumbAnchor", null, Color.white);
        go.AddComponent<DumbAnchor>();
        Colors(go, new Color(0, 1, 1), Color.gray);
        return go;
    }

    static GameObject Portal()
    {
        var go = Child("Portal", null);
        Collider<SphereCollider>(go, true, 0.3f);
        var portal = go.AddComponent<Portal>();
        portal.portalBody = Part("PortalBody", go.transform, new Color(1, 0, 1)).transform;
        // The animation drives the portal body child, not the root object.
        go.AddComponent<TrickAnimation>().target = portal.portalBody;
        return go;
    }

    static GameObject Exposion(string name)
    {
        var go = Child(name, null);
        // Changes made through the main module apply to the particle system itself, so each
        // explosion lasts 0.5 s.
        var main = Particles(go).main;
        main.duration = 0.5f;
        return go;
    }

    static GameObject Placeholder()
    {
        var go = Part("Placeholder", null, Color.white);
        go.AddComponent<Rigidbody>();
        // A thin solid box, 0.6 by 0.8 and 0.05 deep, with physics.
        Collider<BoxCollider>(go, false, 1f).size = new Vector3(0.6f, 0.8f, 0.05f);
        var placeholder = go.AddComponent<Placeholder>();
        placeholder.itemMaterial = Mat(Color.white);
        placeholder.pestMaterial = Mat(Color.green);
        var pest = Part("Pest", go.transform, Color.green);
        // The name text sits under the Pest child.
        placeholder.pestNameText = Text("Name", pest.transform, "").GetComponent<TextMesh>();
        Part("Food", go.transform, food);
        Part("Pesticide", go.transform, pesticide);
        Part("Mixture", go.transform, mixture);
        return go;
    }
}
