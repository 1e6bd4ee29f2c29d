/*
 * Health is one point. Each Hit plays the hit animation and sound and, while alive, takes one
 * point and sets isBeingHitting for one second. isDied holds at zero or below, and ResetState
 * restores the value captured in Awake.
 */
using EazyTools.SoundManager;
using UnityEngine;

public class PlayerHealth : MonoBehaviour
{
    [HideInInspector] public PlayerManager manager;

    int health = 1;
    int originalHealth;

    public bool isDied { get {return health <= 0;} }

    public bool isBeingHitting = false;
    /// <summary>
    /// One cached wait is reused by every hit coroutine.
    /// </summary>
    WaitForSeconds hittingWait = new WaitForSeconds(1f);

    void Awake()
    {
        originalHealth = health;
    }

    public void Hit(int count = 1)
    {

        manager.control.PlayHitAnimation();

        // play sound
        SoundManager.PlaySound(RandomUtils.RandomChoose(ResourceCenter.i.hurts), GlobalConfig.i.playerHitVolume, transform: transform, playSynced: true);

        // Effects play on every hit, but only a living player loses a point and starts the
        // recovery timer.
        if (health > 0)
        {
            health -= 1;
            StartCoroutine(BeingHitting());
        }
    }

    public void ResetState()
    {
        health = originalHealth;
    }

    System.Collections.IEnumerator BeingHitting()
    {
        isBeingHitting = true;
        // wait for a time to recovery
        yield return hittingWait;
        isBeingHitting = false;
    }
}
