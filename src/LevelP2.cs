/*
 * Enables its room once the player's x passes 2.5; after the player passes resetPreviewPlayerX, it
 * rebuilds the room once and stops acting for good.
 */
using UnityEngine;

public class LevelP2 : MonoBehaviour
{
    private bool levelEnabled = false;
    private bool hasPlayed = false;
    
    private LevelManager levelManager;
    private PlayerManager player;
    
    // Use this for initialization
    void Awake () {
        levelManager = GetComponent<LevelManager>();
        player = GameManager.i.playerManager;

        // A player already past 2.5 when this wakes marks the room as played, so Update never
        // enables it.
        if (player.transform.position.x > 2.5f)
        {
            hasPlayed = true;
        }
    }

    // Update is called once per frame
    void Update () {
        if (hasPlayed)
        {
            return;
        }
        
        // Example: x rising from 1 to 3 enables the room; a later crossing of resetPreviewPlayerX
        // rebuilds it and sets hasPlayed.
        if (levelEnabled)
        {
            var x = player.transform.position.x;
            if (x > GlobalConfig.i.resetPreviewPlayerX)
            {
                levelManager.SetupLevel(false, false);
                levelEnabled = false;
                hasPlayed = true;
            }
        }
        else if (player.transform.position.x > 2.5f)
        {
            levelManager.Enable();
            levelEnabled = true;
        }
    }
}
