using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the game between rooms: which room is previewed, entering one at its door, and ending it.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager i;

    public PlayerManager playerManager;
    public LevelManager currentLevel;
    public LevelManager previewingLevel;
    public Dictionary<string, LevelManager> levelManagers = new Dictionary<string, LevelManager>();

    public bool isInLevel => currentLevel != null;

    /// <summary>
    /// One entry per battle-area enter, so overlapping areas and several player colliders balance out.
    /// </summary>
    List<LevelManager> touchingLevels = new List<LevelManager>();

    void Awake()
    {
        i = this;
    }

    /// <summary>
    /// Runs in Start so DataManager has read the saved data that StartupSetup asks for.
    /// </summary>
    void Start()
    {
        foreach (var level in FindObjectsOfType<LevelManager>())
        {
            levelManagers[level.name] = level;
            if (level.autoSetup)
            {
                level.StartupSetup();
            }
        }
    }

    void Update()
    {
        var level = previewingLevel;
        if (isInLevel || level == null || level.levelResult == LevelResult.Succeed)
        {
            return;
        }
        if (MappedInput.activeDevice.GetButtonDown(MappedButton.Confirm) && IsAtFrontDoor(level))
        {
            EnterLevel(level);
        }
    }

    bool IsAtFrontDoor(LevelManager level)
    {
        foreach (var door in level.frontDoors)
        {
            if (door.doorTrigger.isAtDoor)
            {
                return true;
            }
        }
        return false;
    }

    void EnterLevel(LevelManager level)
    {
        currentLevel = level;
        playerManager.RecoverState();
        playerManager.SetupLevel(level);
        level.StartLevel();
        playerManager.OnStartLevel(level);
        level.PlayerEnterLevel(playerManager);
    }

    public void EndLevel(LevelManager level)
    {
        currentLevel = null;
        if (playerManager.health.isDied)
        {
            playerManager.RecoverState();
        }
    }

    public void EnterPreviewLevel(LevelManager level)
    {
        touchingLevels.Add(level);
        UpdatePreview();
    }

    public void LeavePreviewLevel(LevelManager level)
    {
        touchingLevels.Remove(level);
        UpdatePreview();
    }

    /// <summary>
    /// Previews the touched room with the highest previewPriority; on a tie the first entered stays.
    /// </summary>
    void UpdatePreview()
    {
        LevelManager best = null;
        foreach (var level in touchingLevels)
        {
            if (best == null || level.previewPriority > best.previewPriority)
            {
                best = level;
            }
        }
        if (best == previewingLevel)
        {
            return;
        }

        if (previewingLevel != null)
        {
            previewingLevel.OnStopPreview();
            CameraManager.i.FocusOnPlayer();
        }
        previewingLevel = best;
        if (best != null)
        {
            best.OnStartPreview();
            if (best.needFocus)
            {
                CameraManager.i.FocusOnLevel(best);
            }
        }
    }
}
