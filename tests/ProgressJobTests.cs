/*
 * Drives whole-game scenarios through Host, each in the fixture's own empty save folder. Most
 * tests start the game and enter a room by its front door. They then feed input or kill pests
 * directly, advance time with Host.Run, and check room state, player position and the JSON save.
 * Saved rereads gameData.json on each access, so every check sees what the game had written by
 * then. The last three tests skip the game start: they reset the engine and build a material
 * factory, a door or a camera by hand, stepping frames themselves.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

public class ProgressJobTests : GameTest
{
    /// <summary>
    /// Parses the save file anew on each access; File.ReadAllText throws if the game has not yet
    /// written gameData.json into this test's folder.
    /// </summary>
    GameData Saved => JsonUtility.FromJson<GameData>(File.ReadAllText(Path.Combine(data, "gameData.json")));

    /// <summary>
    /// Calls Hit once on each pest's health; the win test relies on this being enough to clear
    /// every pest in t1.
    /// </summary>
    static void KillPests(LevelManager level)
    {
        foreach (var pest in level.pestManagers) {
            pest.health.Hit();
        }
    }

    /// <summary>
    /// Compares within 0.01 units rather than exactly, to tolerate float rounding; the failure
    /// message prints both vectors.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) =>
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + ", got " + actual);

    /// <summary>
    /// Finds the bubble by scene name and returns its child at Content/&lt;tip&gt;; a missing
    /// bubble or tip ends in a NullReferenceException.
    /// </summary>
    static GameObject Content(string bubble, string tip) => GameObject.Find(bubble).transform.Find("Content/" + tip).gameObject;

    [Fact]
    public void WinOpensDoorsDropsPlaceholdersCheersAndSaves()
    {
        StartGame();
        var level = Enter("t1");
        // Snapshots the items before the win; Unity's overloaded == later reports each destroyed
        // one as null.
        var items = level.allItems.ToArray();
        KillPests(level);
        // 0.2 s is enough for the doors to open, the result to be set and the save to be written;
        // item removal is checked only after a further second.
        Host.Run(0.2f);
        Assert.All(level.doors, door => Assert.False(door.gameObject.activeSelf));
        Assert.Equal(LevelResult.Succeed, level.levelResult);
        Assert.Contains("t1", Saved.finishedLevels);
        Host.Run(1f);
        // Guards the following Assert.All, which would pass on an empty array.
        Assert.NotEmpty(items);
        Assert.All(items, item => Assert.True(item == null));
        Assert.All(level.mapData.placeholders, p => Assert.True(p.gameObject.activeSelf));
        // The win reaction: the player is jumping and at least one of the winning face parts is
        // shown.
        Assert.True(Player.control.isJumping);
        Assert.Contains(Player.control.playerPartsWin, face => face.activeSelf);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void LoseOrQuitJumpsOutAndRebuildsRoom(bool killed)
    {
        StartGame();
        var level = Enter("t1");
        var pests = level.pestManagers.ToArray();
        if (killed) {
            // Puts the first pest 0.8 units behind the player (Vector3.back is -z), so it reaches
            // and kills the player within 0.4 s.
            pests[0].transform.position = Player.transform.position + Vector3.back * 0.8f;
            Host.Run(0.4f);
            Assert.True(Player.health.isDied);
        } else {
            level.QuitLevel();
        }
        // Dying needs a 3 s wait before the jump out is done, quitting only 1.1 s.
        Host.Run(killed ? 3f : 1.1f);
        Assert.Null(GameManager.i.currentLevel);
        Near(level.doorOutside, Player.transform.position);
        Assert.Equal(LevelResult.None, level.levelResult);
        // The room is rebuilt: it has fresh pests, while every earlier pest object is destroyed.
        Assert.NotEmpty(level.pestManagers);
        Assert.All(pests, pest => Assert.True(pest == null));
        // Control must come back after leaving: holding left for 0.2 s has to move the player more
        // than half a unit along -x.
        var x = Player.transform.position.x;
        Host.Hold(MappedAxis.Horizontal, -1, 0.2f);
        Assert.True(Player.transform.position.x < x - 0.5f);
    }

    [Fact]
    public void AnchorDropsJumpsBackAndIsPickedUp()
    {
        StartGame();
        var level = Enter("t3");
        Host.Hold(MappedAxis.Horizontal, 1, 0.3f);
        Assert.Null(level.anchor);
        // Confirm in t3 after walking right drops the anchor at the player's feet; its position is
        // kept for the jump back.
        Host.Press(MappedButton.Confirm);
        var dropped = level.anchor.transform.position;
        Near(dropped, Player.transform.position);
        // After walking up for 0.4 s, Confirm jumps the player back to the dropped spot and the
        // anchor is consumed.
        Host.Hold(MappedAxis.Vertical, 1, 0.4f);
        Host.Press(MappedButton.Confirm);
        Host.Run(0.5f);
        Near(dropped, Player.transform.position);
        Assert.Null(level.anchor);
    }

    [Fact]
    public void PortalSendsPlayerToNextOne()
    {
        StartGame();
        var level = Enter("t3");
        var portals = level.mapData.portals;
        Assert.All(portals, portal => Assert.True(portal.isActive));
        // Walking up for 0.6 s carries the player into a portal, and the extra second lets the
        // transfer finish.
        Host.Hold(MappedAxis.Vertical, 1, 0.6f);
        Host.Run(1f);
        // Single requires exactly one portal with z > 0; the player must land at that portal's
        // partner, compared with y forced to 0.
        var exit = portals.Single(portal => portal.transform.position.z > 0).nextPortal.transform.position;
        Near(new Vector3(exit.x, 0, exit.z), Player.transform.position);
        Assert.False(Player.portalable.isTransmiting);
    }

    [Fact]
    public void SpeakerSwitchesAndSavesTrack()
    {
        StartGame();
        // Walking down from the start spot reaches the speaker; the switch to track 1 must also
        // reach the save as lastMusic.
        Host.Hold(MappedAxis.Vertical, -1, 0.6f);
        Host.Run(0.6f);
        var music = CameraManager.i.GetComponent<AudioSource>();
        Assert.Equal(1, MusicManager.i.currentPlaying);
        Assert.Same(MusicManager.i.musics[1].clip, music.clip);
        Assert.True(music.isPlaying);
        Assert.Equal(1, Saved.lastMusic);
    }

    [Fact]
    public void FinishedRoomIsBuiltFinishedAndHoldingActionQuits()
    {
        // Wins t1, then starts the game again on the same data folder, so t1 is built from the
        // save.
        StartGame();
        KillPests(Enter("t1"));
        Host.Run(0.1f);
        StartGame();
        var level = Level("t1");
        Assert.Equal(LevelResult.Succeed, level.levelResult);
        // A finished room is built without pests and with its placeholders shown.
        Assert.Empty(level.pestManagers);
        Assert.NotEmpty(level.mapData.placeholders);
        Assert.All(level.mapData.placeholders, p => Assert.True(p.gameObject.activeSelf));
        // Holding Action a tenth of a second past the component's holdingDuration quits the game
        // and keeps the progress.
        var duration = UnityEngine.Object.FindObjectOfType<HoldToQuitGame>().holdingDuration;
        Host.Hold(MappedButton.Action, duration + 0.1f);
        Assert.True(Engine.hasQuit);
        Assert.Contains("t1", Saved.finishedLevels);
        // After another restart, the same hold with the extra true argument quits and leaves
        // finishedLevels empty.
        StartGame();
        Host.Hold(MappedButton.Action, duration + 0.1f, true);
        Assert.True(Engine.hasQuit);
        Assert.Empty(Saved.finishedLevels);
    }

    [Fact]
    public void TutorialBubblesShowJumpDropNextAndMix()
    {
        StartGame();
        Player.SetPosition(Level("t1").frontDoors[0].doorOutside);
        // The Jump tip is still hidden 0.5 s after the player is placed at t1's door and shown by
        // 0.9 s.
        Host.Run(0.5f);
        Assert.False(Content("JumpDropBubble", "Jump").activeSelf);
        Host.Run(0.4f);
        Assert.True(Content("JumpDropBubble", "Jump").activeSelf);
        Host.Press(MappedButton.Confirm);
        Host.Run(1.1f);
        // Inside t1, walking right and waiting brings up the Drop tip in the same bubble.
        Host.Hold(MappedAxis.Horizontal, 1, 0.3f);
        Host.Run(0.4f);
        Assert.True(Content("JumpDropBubble", "Drop").activeSelf);
        // Winning t1 brings up the Next tip in the MixBubble within 1.8 s.
        KillPests(Level("t1"));
        Host.Run(1.8f);
        Assert.True(Content("MixBubble", "Next").activeSelf);
        // Standing at t2's front door switches that bubble to the Mix tip.
        Player.SetPosition(Level("t2").frontDoors[0].doorOutside);
        Host.Run(0.9f);
        Assert.True(Content("MixBubble", "Mix").activeSelf);
    }

    [Fact]
    public void IntroRoomsFollowWakeAndRebuildByPlayerX()
    {
        // Runs only 0.1 s, so the intro state is checked before anything moves the player.
        StartGame(0.1f);
        var p1 = Level("p1");
        var p2 = Level("p2");
        var followers = p1.pestManagers.ToArray();
        // Each p1 pest is forced to follow the point one unit ahead (+z) of the player.
        Assert.All(followers, pest => Assert.Equal(Player.transform.position + Vector3.forward, pest.control.forceFollow));
        Assert.False(p2.isActive);
        // Placing the player at x = 3 wakes p2, and p1's pests follow the player's new position.
        Player.SetPosition(new Vector3(3, 0, 0));
        Host.Run(0.1f);
        Assert.True(p2.isActive);
        Assert.All(followers, pest => Assert.Equal(Player.transform.position + Vector3.forward, pest.control.forceFollow));
        var sleepers = p2.pestManagers.ToArray();
        // At x = 8.5, p2 goes back to sleep and both rooms are rebuilt: the earlier pests are
        // destroyed, and the fresh p1 pests follow nothing.
        Player.SetPosition(new Vector3(8.5f, 0, 0));
        Host.Run(0.1f);
        Assert.False(p2.isActive);
        Assert.All(followers.Concat(sleepers), pest => Assert.True(pest == null));
        Assert.NotEmpty(p1.pestManagers);
        Assert.All(p1.pestManagers, pest => Assert.Null(pest.control.forceFollow));
        Assert.NotEmpty(p2.pestManagers);
    }

    [Fact]
    public void MaterialFactoryCachesFoundShadersAndWheelSpinsOnUpArrow()
    {
        // Resets the engine instead of starting the game, so only the objects built here exist.
        Engine.Reset();
        // Registers a shader under this name for the factory to find; the Missing name has no
        // shader, so Get throws ArgumentException.
        var shader = Engine.CreateShader("Hidden/Post FX/Blur");
        var factory = new MaterialFactory();
        var material = factory.Get("Hidden/Post FX/Blur");
        Assert.Equal("PostFX - Blur", material.name);
        // A second Get with the same name returns the same material instance.
        Assert.Same(material, factory.Get("Hidden/Post FX/Blur"));
        Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Post FX/Missing"));
        // The destruction done by Dispose shows only after a frame step, through Unity's == null
        // check.
        factory.Dispose();
        Engine.Step();
        Assert.True(material == null);

        var wheel = new GameObject("Wheel");
        wheel.AddComponent<Rigidbody>().useGravity = false;
        var renderer = wheel.AddComponent<MeshRenderer>();
        renderer.material = new Material(shader);
        var controller = wheel.AddComponent<ExampleWheelController>();
        // With acceleration 1000 and Up held, _MotionAmount is about 0.2 after one step and
        // exactly 0.25 after three, and the wheel has turned.
        controller.acceleration = 1000;
        controller.motionVectorRenderer = renderer;
        var motion = Shader.PropertyToID("_MotionAmount");
        Input.SetKey(KeyCode.UpArrow, true);
        Engine.Step();
        Assert.Equal(0.2f, renderer.material.GetFloat(motion), 3);
        Engine.Step();
        Engine.Step();
        Assert.Equal(0.25f, renderer.material.GetFloat(motion));
        Assert.True(wheel.transform.rotation != Quaternion.identity);
    }

    [Theory]
    [InlineData(EdgeSide.Left, -1, 0)]
    [InlineData(EdgeSide.Right, 1, 0)]
    [InlineData(EdgeSide.Top, 0, -1)]
    [InlineData(EdgeSide.Bottom, 0, 1)]
    [InlineData(EdgeSide.None, 0, 0)]
    public void DoorPointsFollowItsSide(EdgeSide side, float normalX, float normalZ)
    {
        Engine.Reset();
        var door = new GameObject("Door").AddComponent<DoorControl>();
        var position = new Vector3(2, 0, 3);
        door.transform.position = position;
        door.doorSide = side;
        var normal = new Vector3(normalX, 0, normalZ);
        // doorOutside lies a quarter unit along the side's normal and doorInside one unit against
        // it. For Left at (2,0,3), the points are (1.75,0,3) and (3,0,3); None puts both on the
        // position.
        Near(position + normal * 0.25f, door.doorOutside);
        Near(position - normal, door.doorInside);
    }

    /// <summary>
    /// A bare Movement type for the camera to follow.
    /// </summary>
    sealed class Target : Movement { }

    [Theory]
    [InlineData(true, -5, -10, 0, -3)]
    [InlineData(true, 200, 2, 180, 2)]
    [InlineData(false, -5, -10, -5, -10)]
    public void CameraClampsOnlyWhileFollowing(bool following, float x, float z, float expectedX, float expectedZ)
    {
        Engine.Reset();
        var camera = new GameObject("Camera").AddComponent<SmoothFollow>();
        camera.transform.position = new Vector3(0, 12, 0);
        camera.offset = new Vector3(0, 1, -4);
        camera.shouldKeepStatic = !following;
        camera.movementTarget = new GameObject("Target").AddComponent<Target>();
        // Gives the moving target and the static target the same point, so only shouldKeepStatic
        // differs between cases.
        camera.movementTarget.transform.position = camera.staticTarget = new Vector3(x, 0, z);
        camera.UpdateTransformImmediately();
        // While following, the target is clamped before the offset is added: (-5,-10) becomes
        // (0,-3), giving (0,13,-7), and x = 200 becomes 180. A static target (-5,-10) stays
        // unclamped, giving (-5,13,-14). The height 13 is the start height 12 plus offset 1.
        Near(new Vector3(expectedX, 13, expectedZ - 4), camera.transform.position);
    }
}
