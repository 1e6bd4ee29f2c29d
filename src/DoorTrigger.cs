/*
 * Reports the player crossing a door's trigger volume. It tracks whether the player is inside and
 * publishes an enter or exit message, carrying itself and its level name, on the global door
 * stream.
 */
using UnityEngine;

[System.Serializable]
public class DoorTriggerMessage
{
    public bool isEnter;
    public DoorTrigger doorTrigger;
    public string level;
}

public class DoorTrigger : MonoBehaviour
{
    public bool isAtDoor;
    public Transform doorContainer;
    public string level;

    void Awake() {
        // The parent is taken as the door container, so this trigger must sit under its door
        // object.
        doorContainer = transform.parent;
    }

    /// <summary>
    /// Only colliders tagged Player count; any other collider is ignored.
    /// </summary>
    void OnTriggerEnter(Collider other) {
        if (other.tag == "Player") {
            isAtDoor = true;
            GlobalStream.i.doorTriggerStream.OnNext(new DoorTriggerMessage { doorTrigger = this, isEnter = true, level = level });
        }
    }

    void OnTriggerExit(Collider other) {
        if (other.tag == "Player") {
            isAtDoor = false;
            GlobalStream.i.doorTriggerStream.OnNext(new DoorTriggerMessage { doorTrigger = this, isEnter = false, level = level });
        }
    }
}
