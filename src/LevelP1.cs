/*
 * Drives its room from the player's x position. At start it enables the room when the player is
 * left of gameStartPlayerX, and while isHolding it points every pest at a spot one unit ahead of
 * the player on z. Once the player passes resetPreviewPlayerX, it rebuilds the room once and
 * disables itself.
 */
using UnityEngine;

public class LevelP1 : MonoBehaviour
{
    private LevelManager levelManager;
    private PlayerManager player;
    private bool isHolding = true;
    
    // Use this for initialization
    void Awake ()
    {
        levelManager = GetComponent<LevelManager>();
        player = GameManager.i.playerManager;
    }

    private void Start()
    {
        if (player.transform.position.x < GlobalConfig.i.gameStartPlayerX)
        {
            levelManager.Enable();
        }
    }

    // Update is called once per frame
    void Update () {
        if (isHolding)
        {
            SetForceFollow(player.transform.position + new Vector3(0, 0, 1));
        }
        
        var x = player.transform.position.x;
        if (x > GlobalConfig.i.resetPreviewPlayerX)
        {
            enabled = false;
            levelManager.SetupLevel(false, false);
        }
    }

    /// <summary>
    /// The list is read on each call, so pests added through AddNewPest get the same point on the
    /// next frame.
    /// </summary>
    void SetForceFollow(Vector3? pos)
    {
        foreach (var pestManager in levelManager.pestManagers)
        {
            pestManager.control.forceFollow = pos;
        }
    }
}
