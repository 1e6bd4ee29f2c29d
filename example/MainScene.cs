/*
 * Builds scene Main in code. The resource center is created first and filled by Prefabs.Build and
 * Resources, because the player is instantiated from its PlayerPrefab. The message stream is
 * handed to Host.Watch; the configuration, data manager, player and a GameManager holding that
 * player follow, and then the camera, music, interface, five rooms, two speech bubbles and
 * decorations. Each room's layout comes from the text map of the same name, which Maps turns into
 * a texture for its LevelGenerator. Prefabs supplies the meshes, materials, colliders and blank
 * audio clips throughout.
 */
using HoloToolkit.Unity;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Scene "Main" as the editor would hold it. Objects wake in the order made here: CameraManager
/// before MusicManager, GlobalStream before the bubbles, GameManager before the rooms.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// Spawn point. The sign placed in Decorations stands two units below it in z.
    /// </summary>
    public static readonly Vector3 playerStart = new Vector3(-9, 0, 0);

    public static void Build()
    {
        var rc = new GameObject("ResourceCenter").AddComponent<ResourceCenter>();
        Prefabs.Build(rc);
        Resources(rc);
        Host.Watch(new GameObject("GlobalStream").AddComponent<GlobalStream>());
        var config = new GameObject("GlobalConfig").AddComponent<GlobalConfig>();
        config.gameStartPlayerX = -6;
        config.resetPreviewPlayerX = 8;
        new GameObject("DataManager").AddComponent<DataManager>();

        // An instance of the player prefab; its footprints are collected under a new root object
        // named FootPrints.
        var player = Object.Instantiate(rc.PlayerPrefab);
        player.name = "Player";
        player.transform.position = playerStart;
        player.GetComponentInChildren<FootStep>().footPrintParent = new GameObject("FootPrints").transform;
        // The player reference is set on GameManager immediately after the component is added.
        new GameObject("GameManager").AddComponent<GameManager>().playerManager = player.GetComponent<PlayerManager>();

        MainCamera();
        Music();
        Interface();

        // The map file read for each room has the same name as the room, and the room's first
        // letter picks its theme: "p1" gets 0 and "t1" gets 1. Only p1 and p2 get extra level
        // scripts.
        Room("p1", new Vector3(-4, 0, 7), "Follow Me").gameObject.AddComponent<LevelP1>();
        Room("p2", new Vector3(4, 0, 7), "Feast").gameObject.AddComponent<LevelP2>();
        Room("t1", new Vector3(13, 0, 0), "First Bite");
        // At the shared border the room ahead wins the preview, so its door can be used from t1.
        Room("t2", new Vector3(20, 0, 0), "Mix It").previewPriority = 11;
        // Only t3 enables anchors.
        Room("t3", new Vector3(28, 0, 0), "Anchors and Portals").enableAnchor = true;

        // The type argument adds each bubble's own behaviour on top of the shared speech-bubble
        // parts.
        Bubble<JumpDropBubble>("JumpDropBubble", new Vector3(8, 1.5f, 1.5f));
        Bubble<MixBubble>("MixBubble", new Vector3(17, 1.5f, 2f));
        Decorations();
    }

    static void Resources(ResourceCenter rc)
    {
        rc.FoodColor = Prefabs.food;
        rc.PesticideColor = Prefabs.pesticide;
        rc.MixtureColor = Prefabs.mixture;
        // The step sound lasts 0.1 s; every other clip uses Clip's default length.
        rc.step = Prefabs.Clip("step", 0.1f);
        rc.jumpDrop = Prefabs.Clip("jumpDrop");
        // Clips numbers its names from 1, so this gives "win1" and "win2".
        rc.wins = Prefabs.Clips("win", 2);
        rc.hurts = Prefabs.Clips("hurt", 2);
        rc.teleports = Prefabs.Clips("teleport", 2);
        rc.angry1 = Prefabs.Clip("angry1");
        rc.blast1 = Prefabs.Clip("blast1");
        rc.playerPortals = Prefabs.Clips("playerPortal", 2);
        rc.pestHits = Prefabs.Clips("pestHit", 2);
        rc.pestHappys = Prefabs.Clips("pestHappy", 2);
        rc.pestQuestions = Prefabs.Clips("pestQuestion", 2);
        rc.pestEats = Prefabs.Clips("pestEat", 2);
        rc.itemDrops = Prefabs.Clips("itemDrop", 2);
        rc.absorbs = Prefabs.Clips("absorb", 2);
        rc.spits = Prefabs.Clips("spit", 2);
        rc.yells = Prefabs.Clips("yell", 2);
        rc.ding = Prefabs.Clip("ding");
        rc.waters = Prefabs.Clips("water", 2);
        rc.cards = Prefabs.Clips("card", 2);
    }

    static void MainCamera()
    {
        var go = new GameObject("Main Camera");
        go.tag = "MainCamera";
        go.AddComponent<Camera>();
        go.AddComponent<AudioSource>().loop = true;
        go.AddComponent<AudioLowPassFilter>();
        go.AddComponent<SmoothFollow>().offset = new Vector3(0, 0, -4);
        var manager = go.AddComponent<CameraManager>();
        // The camera's starting pose, pitched 30 degrees down.
        manager.initialPosition = new Vector3(-7, 4, -6);
        manager.initialRotation = new Vector3(30, 0, 0);
        go.AddComponent<HUDItemsDisplay>();
    }

    static MusicObject Track(string name, int bpm, float seconds)
    {
        var music = ScriptableObject.CreateInstance<MusicObject>();
        music.name = name;
        // A silent clip of the given length: 60 s at 44100 Hz is 2,646,000 samples.
        music.clip = Prefabs.Clip(name, seconds);
        music.bpm = bpm;
        return music;
    }

    static void Music()
    {
        var manager = new GameObject("MusicManager").AddComponent<MusicManager>();
        manager.musics = new[] { Track("music0", 120, 60), Track("music1", 90, 60) };
        manager.switchSound = Prefabs.Clip("switch", 0.5f);
        // The global speaker gets no trigger. The index selects an entry of musics: GlobalSpeaker
        // and Speaker0 play music0, and Speaker1 plays music1.
        Speaker("GlobalSpeaker", new Vector3(0, 0, -5), true, 0);
        Speaker("Speaker1", new Vector3(-9, 0, -4), false, 1);
        Speaker("Speaker0", new Vector3(-4, 0, -4), false, 0);
    }

    static void Speaker(string name, Vector3 position, bool isGlobal, int index)
    {
        // With no parent, the given position is a world position.
        var go = Prefabs.Part(name, null, Color.black, position);
        if (!isGlobal) {
            // Only local speakers get a trigger sphere, with radius 1.
            Prefabs.Collider<SphereCollider>(go, true, 1f);
        }
        var speaker = go.AddComponent<MusicPlayer>();
        speaker.isGlobalPlayer = isGlobal;
        speaker.musicIndex = index;
        // The particle system sits on its own child named Notes.
        speaker.ps = Prefabs.Particles(Prefabs.Child("Notes", go.transform));
    }

    static void Interface()
    {
        var hud = new GameObject("HUD");
        hud.AddComponent<Text>();
        hud.AddComponent<HUD>();

        // The quit prompt's background image and text are each on their own child.
        var quit = new GameObject("HoldToQuit").AddComponent<HoldToQuitGame>();
        quit.background = Prefabs.Child("Background", quit.transform).AddComponent<RawImage>();
        quit.text = Prefabs.Child("Text", quit.transform).AddComponent<Text>();
    }

    static LevelManager Room(string name, Vector3 position, string title)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        var generator = go.AddComponent<LevelGenerator>();
        generator.title = title;
        generator.titleOffsetZ = 1.5f;
        // Rooms whose names start with 'p' use theme 0; every other room uses theme 1.
        generator.theme = name[0] == 'p' ? 0 : 1;
        generator.mapSprite = Maps.Load(name);
        generator.colorMappings = Maps.Mappings();
        var level = go.AddComponent<LevelManager>();
        // Each room sets itself up; the NavMeshSurface and a black overlay at the room's origin
        // are added to the same object.
        level.autoSetup = true;
        go.AddComponent<NavMeshSurface>();
        Prefabs.Part("BlackOverlay", go.transform, Color.black);
        return level;
    }

    static void Bubble<T>(string name, Vector3 position) where T : Component
    {
        var go = Prefabs.Child(name, null, position);
        var content = Prefabs.Child("Content", go.transform);
        // Every bubble gets the same four tips, "Jump!", "Drop!", "Next!" and "Mix!", under its
        // Content child.
        foreach (var tip in new[] { "Jump", "Drop", "Next", "Mix" }) {
            Prefabs.Text(tip, content.transform, tip + "!");
        }
        go.AddComponent<SpeechBubble>().contentParent = content.transform;
        go.AddComponent<T>();
        go.AddComponent<Billboard>();
    }

    static void Decorations()
    {
        // Two floating pests near the start, without gravity.
        foreach (var position in new[] { new Vector3(-7, 1, 3), new Vector3(-5, 1.5f, 3.5f) }) {
            var pest = Prefabs.Part("TitlePest", null, Color.green, position);
            pest.AddComponent<Rigidbody>().useGravity = false;
            pest.AddComponent<TitlePest>();
        }

        var emitter = Prefabs.Child("BackgroundEmitter", null, new Vector3(4, -3, -8)).AddComponent<BackgroundEmitter>();
        // The two floater templates are made with Engine.prefabMode on, as in Prefabs.Build, and
        // it is switched off right after them.
        Engine.prefabMode = true;
        emitter.prefab = Floater("Cheese", Color.yellow);
        emitter.banana = Floater("Banana", Color.yellow);
        Engine.prefabMode = false;

        var sign = Prefabs.Text("Sign", null, "");
        sign.transform.position = new Vector3(-9, 0.5f, -2);
        sign.AddComponent<Billboard>();
        var loader = sign.AddComponent<TextAssetLoader>();
        // Placeholders are replaced in pairs by index: {confirm} becomes "Confirm" and {quit}
        // becomes "Action".
        loader.textFile = new TextAsset("Walk to a room, press {confirm} at its door.\nHold {quit} to quit.");
        loader.targetTextMesh = sign.GetComponent<TextMesh>();
        loader.replaceNames = new[] { "{confirm}", "{quit}" };
        loader.replaceResults = new[] { "Confirm", "Action" };
    }

    static GameObject Floater(string name, Color color)
    {
        var go = Prefabs.Part(name, null, color);
        go.AddComponent<SelfRotate>();
        // Two blank meshes for MeshRandomChoose.
        go.AddComponent<MeshRandomChoose>().meshes = new[] { new Mesh(), new Mesh() };
        return go;
    }
}
