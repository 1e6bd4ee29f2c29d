/*
 * Builds and runs one room. SetupLevel regenerates the map, collects its items, pests, food
 * generators and doors, wires them back to this manager, and leaves the room disabled and dark.
 * The preview calls light the room and, when enableWhenPreview is set, enable it; StartLevel picks
 * the entrance and enables play. While the room is active and is GameManager's current level,
 * Update ends the round once: with no active pests it succeeds, opens the doors and clears the
 * items; with a dead player it fails and GameOver rebuilds the room.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class LevelManager : MonoBehaviour
{
    public bool enableAnchor;
    public bool isActive;
    public bool isGameLoopEnded;
    public bool enableWhenPreview;

    public bool autoSetup;

    public LevelResult levelResult;

    public List<PestManager> pestManagers;
    public List<Item> allItems;
    public List<FoodGenerator> foodGenerators;
    public DoorControl[] doors;
    public Anchor anchor;
    public MapData mapData;

    public DoorControl[] frontDoors;

    public Vector3 doorOutside;
    public Vector3 doorInside;

    public bool needFocus = true;
    public int previewPriority = 10;

    private LevelGenerator levelGenerator;
    private Material blackOverlay;
    private DoorControl entranceDoor;
    
    private Tween lightOnTween;
    private Tween lightOffTween;
    /// <summary>
    /// Must run first, because it fetches the LevelGenerator that SetupLevel uses; it then builds
    /// the room with the saved finished flag looked up by this object's name.
    /// </summary>
    public void StartupSetup()
    {
        levelGenerator = GetComponent<LevelGenerator>();
        SetupLevel(false, DataManager.i.gameData.GetIsLevelFinished(name));
    }
    
    public void SetupLevel(bool hasAnimation = false, bool isSucceeded = false)
    {
        mapData = levelGenerator.GenerateLevel(isSucceeded);
        blackOverlay = mapData.blackOverlay;
        // Kept unkilled and paused so the fade tweens can be replayed; the last build's are killed.
        lightOnTween?.Kill();
        lightOffTween?.Kill();
        lightOnTween = blackOverlay.DOFade(0, 0.5f).SetAutoKill(false).Pause();
        lightOffTween = blackOverlay.DOFade(1f, 0.5f).SetAutoKill(false).Pause();

        // One list instance is handed to every food generator below, so they share it with this
        // manager.
        allItems = new List<Item>();
        allItems.AddRange(mapData.foods);
        allItems.AddRange(mapData.pesticides);
        allItems.AddRange(mapData.mixtures);

        pestManagers = mapData.pests;
        foodGenerators = mapData.foodGenerators;

        anchor = mapData.anchor;

        // frontDoors keeps only the doors that are not back doors; SetStartPoints picks the
        // entrance from them.
        doors = mapData.doors.ToArray();
        frontDoors = mapData.doors.FindAll(door=>!door.isBackDoor).ToArray();

        if (mapData.battleAreaTrigger)
        {
            mapData.battleAreaTrigger.Setup(this);
        }

        foreach (var foodGenerator in foodGenerators)
        {
            foodGenerator.Setup(allItems);
        }

        foreach (var pestManager in pestManagers)
        {
            pestManager.SetupLevel(this);
        }

        foreach (var portal in mapData.portals)
        {
            portal.SetupLevel(this);
            portal.Enable();
        }

        if (mapData.anchor)
        {
            mapData.anchor.SetupLevel(this);
        }

        if (mapData.doorAnchor)
        {
            mapData.doorAnchor.SetupLevel(this);
        }

        // Clearing the latch lets Update judge the rebuilt room again.
        isGameLoopEnded = false;

        // Succeeded rooms keep that result on rebuild; otherwise it resets to None.
        levelResult = isSucceeded ? LevelResult.Succeed : LevelResult.None;

        if (hasAnimation)
        {
            foreach (var item in allItems)
            {
                Exposion.Create(item.transform.position, ExposionType.PestBreed);
            }

            foreach (var pest in pestManagers)
            {
                Exposion.Create(pest.transform.position, ExposionType.PestBreed);
            }
        }

        // A succeeded room gets its door points at build time instead of waiting for StartLevel.
        if (isSucceeded)
        {
            SetStartPoints();
        }
        
        // Every build ends disabled with the overlay fading to black; a preview or StartLevel
        // turns it back on.
        Disable();
        LightOff();
    }

    public void StartLevel()
    {
        SetStartPoints();
        Enable();
    }

    /// <summary>
    /// Takes the first front door whose trigger reports isAtDoor; if none does, the loop leaves the
    /// last front door. Example: front doors A and B, neither at the door, give B. With no front
    /// doors, entranceDoor keeps its earlier value.
    /// </summary>
    void SetStartPoints()
    {
        if (name == "p2")
        {
            doorOutside = new Vector3(14, 0, 9);
        }
        foreach (var door in frontDoors)
        {
            entranceDoor = door;
            if (door.doorTrigger.isAtDoor)
            {
                entranceDoor = door;
                break;
            }
        }
        if (entranceDoor)
        {
            doorOutside = entranceDoor.doorOutside;
            doorInside = entranceDoor.doorInside;
        }
    }

    void AfterJumpIntoLevel()
    {
        foreach (var door in doors)
        {
            door.OnLevelStarted();
        }
    }
    
    public void Enable()
    {
        isActive = true;
        foreach (var item in allItems)
        {
            item.isActive = true;
        }
        
        foreach (var pestManager in pestManagers)
        {
            pestManager.Enable();
        }
        
        foreach (var foodGenerator in foodGenerators)
        {
            foodGenerator.Enable();
        }
    }

    /// <summary>
    /// Only active pests get Disable, while every food generator gets it.
    /// </summary>
    public void Disable()
    {
        isActive = false;
        foreach (var item in allItems)
        {
            item.isActive = false;
        }
        
        foreach (var pestManager in pestManagers)
        {
            if (pestManager.isActive)
            {
                pestManager.Disable();
            }
        }
        
        foreach (var foodGenerator in foodGenerators)
        {
            foodGenerator.Disable();
        }
    }

    public void AddNewPest(PestManager pest)
    {
        pestManagers.Add(pest);
    }

    public void SetAnchor(Anchor _anchor)
    {
        anchor = _anchor;
    }

    /// <summary>
    /// The title grows to 0.019 scale and rises to 0.6 over 1 s; OnStopPreview returns it to 0.015
    /// and 0.45.
    /// </summary>
    public void OnStartPreview()
    {
        LightOn();
        if (enableWhenPreview)
        {
            Enable();
        }
        mapData.levelTitle.DOScale(new Vector3(0.019f, 0.019f, 1), 1);
        mapData.levelTitle.DOLocalMoveY(0.6f, 1);
    }

    public void OnStopPreview()
    {
        LightOff();
        if (enableWhenPreview)
        {
            Disable();
        }
        mapData.levelTitle.DOScale(new Vector3(0.015f, 0.015f, 1), 0.5f);
        mapData.levelTitle.DOLocalMoveY(0.45f, 0.6f);
    }

    void Update()
    {
        if (!isActive || GameManager.i.currentLevel != this)
        {
            return;
        }
        
        // The latch makes the win or loss branch run once per build. Win is tested first, so a
        // frame where both hold counts as a success.
        if (isGameLoopEnded) {
            return;
        }

        if (AllClear())
        {
            isGameLoopEnded = true;
            SetLevelResult(LevelResult.Succeed);
            OpenDoor();
            // WinLevel is called by name one second later, so renaming it breaks this without a
            // compile error.
            Invoke("WinLevel", 1f);
            GameManager.i.EndLevel(this);
            
            StartCoroutine(Timer.Delay(0.7f, () => {
                GameManager.i.playerManager.OnWin();
            }));
        }
        else if (PlayerDead())
        {
            isGameLoopEnded = true;
            SetLevelResult(LevelResult.Failed);

            StartCoroutine(GameOver(true));
        }
    }

    private void OpenDoor()
    {
        foreach (var door in doors)
        {
            door.OpenDoor();
        }
    }

    void SetLevelResult(LevelResult result)
    {
        levelResult = result;
        // Broadcast only for a real result, never for None.
        if (result != LevelResult.None)
        {
            GlobalStream.i.levelEndStream.OnNext(new LevelEndMessage
            {
                level = name,
                result = result
            });
        }
    }

    /// <summary>
    /// Restart replays the paused fade from its start, and it can do so again and again because the
    /// tween is not auto-killed.
    /// </summary>
    void LightOn()
    {
        lightOnTween.Restart();
    }

    void LightOff()
    {
        lightOffTween.Restart();
    }

    /// <summary>
    /// Jumps to doorInside, so the door points must already be set; the doors get OnLevelStarted
    /// only after the jump ends.
    /// </summary>
    public void PlayerEnterLevel(PlayerManager playerManager)
    {
        playerManager.JumpTo(doorInside, Emotion.Default, false).AppendCallback(() =>
        {
            AfterJumpIntoLevel();
        });
    }

    /// <summary>
    /// Order: an optional 2 s wait for the death animation, dim the room, end the entrance door,
    /// put the player in game over, wait for the jump to doorOutside, end the level, then rebuild
    /// with effects as not succeeded.
    /// </summary>
    public IEnumerator GameOver(bool hasDeathAnimation = true)
    {
        if (hasDeathAnimation)
        {
            yield return new WaitForSeconds(2);
        }
        LightOff();
        if (entranceDoor)
        {
            entranceDoor.OnLevelEnd();
        }
        var playerManager = GameManager.i.playerManager;
        playerManager.OnGameOver();
        yield return playerManager.JumpTo(doorOutside, Emotion.Lose, true).WaitForCompletion();
        GameManager.i.EndLevel(this);
        SetupLevel(true, false);
    }
    
    /// <summary>
    /// Takes the same path as a death, but without the 2 s wait.
    /// </summary>
    public void QuitLevel()
    {
        isGameLoopEnded = true;
        SetLevelResult(LevelResult.Failed);
        StartCoroutine(GameOver(false));
    }

    /// <summary>
    /// An empty pest list counts as cleared, so a room with no pests succeeds on its first active
    /// frame.
    /// </summary>
    bool AllClear()
    {
        foreach (var enemyManager in pestManagers)
        {
            if (enemyManager.isActive)
            {
                return false;
            }
        }
        return true;
    }

    bool PlayerDead()
    {
        return GameManager.i.playerManager.health.isDied;
    }

    /// <summary>
    /// Items are destroyed 0.1 s after their burst but stay referenced in allItems until the next
    /// SetupLevel.
    /// </summary>
    void WinLevel()
    {
        foreach (var item in allItems)
        {
            Exposion.Create(item.transform.position, ExposionType.PestBreed);
            Destroy(item.gameObject, 0.1f);
        }
        foreach (var placeholder in mapData.placeholders)
        {
            placeholder.DropOut();
        }
    }
}
