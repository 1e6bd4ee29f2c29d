/*
 * Runs the game without a window, frame by frame, for scripted play. Start resets the engine and
 * the game's static fields, sets the data folder and random seed, hooks the log, sound and
 * per-frame callbacks, registers the Main scene and creates the Startup object last. Callers then
 * drive input with Hold and Press: each sets a device axis or button, advances whole frames
 * through Run, then releases it. Unity log messages, sounds, GlobalStream messages and the level
 * changes seen each frame all go through Log, so every printed line carries the game time. Show
 * and Status read the live scene and need GameManager.i to exist.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using EazyTools.SoundManager;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The engine's part around the game: starts it as the player would, runs frames with input, and
/// prints what happens.
/// </summary>
public static class Host
{
    /// <summary>
    /// Passed to Random.InitState in Start, so every launch replays the same random sequence.
    /// </summary>
    public const int seed = 7;
    /// <summary>
    /// Seconds of walking between OnFootStep messages sent by OnUpdate.
    /// </summary>
    public const float footStepInterval = 0.3f;
    /// <summary>
    /// Every printed line goes here, so a caller can redirect all output by replacing this writer.
    /// </summary>
    public static TextWriter output = Console.Out;

    /// <summary>
    /// The levels last reported by OnUpdate, compared each frame so that each change is logged
    /// once.
    /// </summary>
    static LevelManager currentLevel, previewingLevel;
    /// <summary>
    /// Walking time gathered since the last footstep; zeroed whenever the player stops walking.
    /// </summary>
    static float footStepTime;

    /// <summary>
    /// A fresh engine and game, as a new launch of the player: saved data is read from dataFolder.
    /// </summary>
    public static void Start(string dataFolder)
    {
        // The engine and statics are reset, and the data path and seed are set, before the Startup
        // object is created on the last line, so a repeated Start begins from the same state as
        // the first.
        Engine.Reset();
        ReloadDomain();
        // CreateDirectory does nothing for a folder that already exists, so a second Start with
        // the same folder reads the data the first run saved.
        Directory.CreateDirectory(dataFolder);
        Application.persistentDataPath = dataFolder;
        UnityEngine.Random.InitState(seed);
        // Cleared so that this run's levels are never compared against objects from the previous
        // run.
        currentLevel = previewingLevel = null;
        footStepTime = 0;

        // Removing before adding leaves exactly one subscription even when Start runs again;
        // removing a handler that is not attached has no effect.
        Application.logMessageReceived -= OnLog;
        Application.logMessageReceived += OnLog;
        SoundManager.onPlaySound -= OnSound;
        SoundManager.onPlaySound += OnSound;
        Engine.onUpdate -= OnUpdate;
        Engine.onUpdate += OnUpdate;

        SceneManager.RegisterScene("Main", MainScene.Build);
        new GameObject("Startup").AddComponent<Startup>();
    }

    /// <summary>
    /// Unity reloads scripts before play mode, so statics start fresh: collections are emptied and
    /// object references dropped.
    /// </summary>
    static void ReloadDomain()
    {
        // Only types in the assembly holding GameManager are reset. Open generic types are skipped
        // because reading a static field of an open generic type throws.
        foreach (var type in typeof(GameManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)) {
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
                // Constants have no storage to read or reset.
                if (field.IsLiteral) {
                    continue;
                }
                var value = field.GetValue(null);
                // Collections are emptied in place rather than replaced, so readonly collections
                // are cleared too. Any other holder of the same instance then sees it empty.
                if (value is IDictionary dictionary) {
                    dictionary.Clear();
                } else if (value is IList list && !list.IsFixedSize) {
                    list.Clear();
                } else if (typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType) && !field.IsInitOnly) {
                    field.SetValue(null, null);
                }
            }
        }
    }

    public static void Run(float seconds)
    {
        // Rounds to whole frames: if Engine.deltaTime were 0.02, Run(0.5) would step 25 frames,
        // and any span under half a frame would step none.
        int frames = Mathf.RoundToInt(seconds / Engine.deltaTime);
        // Stops early once the game has quit.
        for (int f = 0; f < frames && !Engine.hasQuit; f++) {
            Engine.Step();
        }
    }

    public static void Hold(MappedAxis axis, float value, float seconds)
    {
        // Afterwards the axis returns to 0, not to the value it had before.
        MappedInput.activeDevice.SetAxis(axis, value);
        Run(seconds);
        MappedInput.activeDevice.SetAxis(axis, 0);
    }

    public static void Hold(MappedButton button, float seconds, bool leftShift = false)
    {
        // Left Shift is held as a modifier for the same span and is always released afterwards,
        // even if it was down before the call.
        Input.SetKey(KeyCode.LeftShift, leftShift);
        MappedInput.activeDevice.SetButton(button, true);
        Run(seconds);
        MappedInput.activeDevice.SetButton(button, false);
        Input.SetKey(KeyCode.LeftShift, false);
    }

    /// <summary>
    /// Down for one frame, then up for the next.
    /// </summary>
    public static void Press(MappedButton button)
    {
        MappedInput.activeDevice.SetButton(button, true);
        Run(Engine.deltaTime);
        MappedInput.activeDevice.SetButton(button, false);
        // The release frame lets the game see the button go up before the caller's next input.
        Run(Engine.deltaTime);
    }

    public static void Log(string message)
    {
        // The invariant culture keeps a decimal point on any machine locale, giving lines such as
        // "[1.50] sound step1".
        output.WriteLine(string.Format(CultureInfo.InvariantCulture, "[{0:0.00}] {1}", Time.time, message));
    }

    static void OnLog(string message, string stackTrace, LogType type)
    {
        // Plain messages print as they are; the other log types are prefixed with their name, as
        // in "Warning: ...".
        Log(type == LogType.Log ? message : type + ": " + message);
        if (type == LogType.Exception && !string.IsNullOrEmpty(stackTrace)) {
            // Only exceptions get a stack trace, trimmed to its first four lines.
            output.WriteLine(string.Join(Environment.NewLine, stackTrace.Split('\n').Take(4)));
        }
    }

    static void OnSound(AudioClip clip) => Log("sound " + clip.name);

    /// <summary>
    /// Called by the scene as soon as GlobalStream exists, so no message is missed.
    /// </summary>
    public static void Watch(GlobalStream stream)
    {
        stream.doorTriggerStream.Subscribe(x => Log("door " + (x.isEnter ? "enter " : "exit ") + x.level));
        stream.playerActionStream.Subscribe(x =>
            Log((x.isCollecting ? "collect " : "drop ") + x.itemType + ", head was " + (x.prevHeadItemType?.ToString() ?? "empty")));
        stream.levelEndStream.Subscribe(x => Log("level end " + x.level + " " + x.result));
    }

    /// <summary>
    /// Unity's object truth test is also false for destroyed objects, so a destroyed level prints
    /// as "none".
    /// </summary>
    static string NameOf(LevelManager level) => level ? level.name : "none";

    /// <summary>
    /// Reports room changes and plays the walk animation's footstep event.
    /// </summary>
    static void OnUpdate()
    {
        var game = GameManager.i;
        if (!game) {
            // No game exists yet, for example before scene Main is built.
            return;
        }
        if (game.currentLevel != currentLevel) {
            currentLevel = game.currentLevel;
            Log("current level " + NameOf(currentLevel));
        }
        if (game.previewingLevel != previewingLevel) {
            previewingLevel = game.previewingLevel;
            Log("previewing level " + NameOf(previewingLevel));
        }

        var body = game.playerManager ? game.playerManager.control.playerBody : null;
        // The walk state is read from the body's Animator, the same object that receives
        // OnFootStep.
        if (body && body.GetComponent<Animator>().GetBool("isWalking")) {
            footStepTime += Time.deltaTime;
            if (footStepTime >= footStepInterval) {
                // Subtracting the interval keeps any overshoot: a total of 0.32 sends one step and
                // keeps 0.02, so steps stay evenly spaced.
                footStepTime -= footStepInterval;
                body.gameObject.SendMessage("OnFootStep");
            }
        } else {
            // After a stop, the next walk waits one full interval before its first step.
            footStepTime = 0;
        }
    }

    /// <summary>
    /// Prints a top-down view around the player (x to the right, +z up) and a status line.
    /// </summary>
    public static void Show(int halfWidth = 12, int halfHeight = 5)
    {
        if (!GameManager.i) {
            Log("no scene yet");
            return;
        }
        var player = GameManager.i.playerManager;
        var center = player.transform.position;
        // Everything is placed relative to the player's rounded position. With the defaults and
        // the player at (-9, 0, 0), a wall at (-8, 0, 2) lands in column -8 + 9 + 12 = 13 and row
        // 5 - 2 = 3; the rows are flipped so that +z points up.
        int cx = Mathf.RoundToInt(center.x), cz = Mathf.RoundToInt(center.z);
        var rows = new char[halfHeight * 2 + 1][];
        for (int r = 0; r < rows.Length; r++) {
            rows[r] = new string(' ', halfWidth * 2 + 1).ToCharArray();
        }
        void Put(Vector3 p, char c)
        {
            int x = Mathf.RoundToInt(p.x) - cx + halfWidth, r = halfHeight - (Mathf.RoundToInt(p.z) - cz);
            // Anything outside the window is dropped.
            if (x >= 0 && x < rows[0].Length && r >= 0 && r < rows.Length) {
                rows[r][x] = c;
            }
        }

        // A later Put overwrites an earlier one in the same cell, so this order sets what shows on
        // top: ground lowest, then walls, doors, generators, anchors, portals, items and pests,
        // and the player last.
        foreach (var ground in UnityEngine.Object.FindObjectsOfType<GroundTile>()) Put(ground.transform.position, '.');
        foreach (var wall in UnityEngine.Object.FindObjectsOfType<Wall>()) Put(wall.transform.position, '#');
        foreach (var door in UnityEngine.Object.FindObjectsOfType<DoorControl>()) Put(door.transform.position, door.isBackDoor ? 'B' : 'D');
        foreach (var generator in UnityEngine.Object.FindObjectsOfType<FoodGenerator>()) Put(generator.transform.position, 'G');
        foreach (var anchor in UnityEngine.Object.FindObjectsOfType<Anchor>()) Put(anchor.transform.position, 'A');
        foreach (var portal in UnityEngine.Object.FindObjectsOfType<Portal>()) Put(portal.transform.position, 'O');
        foreach (var item in UnityEngine.Object.FindObjectsOfType<Item>()) {
            // HUD items and the hat under the player are skipped, so only loose items appear. The
            // item type's number indexes the string: 0 gives 'f', 1 'p', 2 'm'.
            if (!item.GetComponent<ItemHUD>() && !item.GetComponentInParent<PlayerManager>()) {
                Put(item.transform.position, "fpm"[(int)item.ItemType]);
            }
        }
        foreach (var pest in UnityEngine.Object.FindObjectsOfType<PestManager>()) Put(pest.transform.position, pest.health.Died ? 'x' : 'P');
        Put(center, '@');
        foreach (var row in rows) {
            output.WriteLine("  |" + new string(row) + "|");
        }
        output.WriteLine("  " + Status());
    }

    public static string Status()
    {
        var game = GameManager.i;
        var player = game.playerManager;
        var p = player.transform.position;
        // One name:result pair for every LevelManager in the scene, in the order FindObjectsOfType
        // returns them.
        var results = string.Join(" ", UnityEngine.Object.FindObjectsOfType<LevelManager>().Select(l => l.name + ":" + l.levelResult));
        // Needs GameManager.i and its player to exist; x and z print with two decimals.
        return string.Format(CultureInfo.InvariantCulture,
            "player ({0:0.00}, {1:0.00}) food {2} pesticide {3} | current {4} | preview {5} | {6}",
            p.x, p.z, player.collector.FoodCount, player.collector.PesticideCount,
            NameOf(game.currentLevel), NameOf(game.previewingLevel), results);
    }
}
