/*
 * Tells GameManager the assigned level is being previewed while a Player-tagged collider is inside
 * this trigger; LevelManager assigns the level through Setup.
 */
using UnityEngine;

public class BattleAreaTrigger : MonoBehaviour
{
    public LevelManager levelManager;
    
    public void Setup(LevelManager _l)
    {
        levelManager = _l;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            GameManager.i.EnterPreviewLevel(levelManager);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            GameManager.i.LeavePreviewLevel(levelManager);
        }
    }
}
