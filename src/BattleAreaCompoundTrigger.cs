/*
 * Turns raw trigger events into one enter and one exit per other collider, then starts or stops
 * the level preview when that collider is tagged Player.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleAreaCompoundTrigger : MonoBehaviour
{
    public LevelManager levelManager;

    /// <summary>
    /// For each other collider, the number of enters not yet matched by an exit. Example: the
    /// player overlaps two trigger parts, so enter, enter gives 2 and fires once; exit, exit drops
    /// it to 0 and fires the leave once.
    /// </summary>
    Dictionary<Collider, int> Colliders = new Dictionary<Collider, int>();

    private void OnTriggerEnter(Collider aOther)
    {
        if(Colliders.ContainsKey(aOther)) {
            Colliders[aOther]++;
        } else {
                Colliders.Add(aOther, 1);
                OnCompoundTriggerEnter(aOther);
            }
    }

    private void OnTriggerExit(Collider aOther)
    {
        if(Colliders.ContainsKey(aOther)) {
            Colliders[aOther]--;
            if(Colliders[aOther] <= 0) {
                Colliders.Remove(aOther);
                OnCompoundTriggerExit(aOther);
            }
        } else {
                Debug.LogError("This should never happen");
            }
    }

    private void OnCompoundTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            GameManager.i.EnterPreviewLevel(levelManager);
        }
    }

    private void OnCompoundTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            GameManager.i.LeavePreviewLevel(levelManager);
        }
    }
}
