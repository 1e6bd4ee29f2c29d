/*
 * Defines message types for player actions and level ends. It also provides a scene-wide holder of
 * three UniRx subjects, on which door, player-action and level-end events are published to
 * subscribers.
 */
using UniRx;
using UnityEngine;

[System.Serializable]
public class PlayerActionMessage
{
    public bool isCollecting;
    public bool isDropping;
    public EnItemType? itemType;
    public EnItemType? prevHeadItemType;
}

[System.Serializable]
public class LevelEndMessage
{
    public string level;
    public LevelResult result;
}

public class GlobalStream : MonoBehaviour
{
    public static GlobalStream i;

    void Awake() {
        i = this;
    }

    /// <summary>
    /// The subjects are created with the component, so they exist even before Awake assigns i.
    /// </summary>
    public Subject<DoorTriggerMessage> doorTriggerStream = new Subject<DoorTriggerMessage>();
    public Subject<PlayerActionMessage> playerActionStream = new Subject<PlayerActionMessage>();
    public Subject<LevelEndMessage> levelEndStream = new Subject<LevelEndMessage>();
}
