/*
 * Hub that gathers the player's control, item collector, health, anchor setter and portal
 * components, gives the first four a back-reference to itself, and routes level events to them.
 * SetupLevel marks the player as inside a level, while OnWin and OnGameOver mark it out again. A
 * death seen in Update plays the death animation once, until RecoverState resets that latch.
 */
using DG.Tweening;
using EazyTools.SoundManager;
using UnityEngine;
using System.Collections.Generic;

public class PlayerManager : MonoBehaviour
{
    [HideInInspector]
    public PlayerControl control;
    [HideInInspector]
    public ItemCollector collector;
    [HideInInspector]
    public PlayerHealth health;
    [HideInInspector]
    public AnchorSetter anchorSetter;
    [HideInInspector]
    public Portalable portalable;

    [HideInInspector]
    public List<Item> allItems;

    private bool deathPerformed = false;
    private bool outOfLevel = true;

    /// <summary>
    /// All five components must be on the same GameObject; a missing one leaves its field null.
    /// </summary>
    private void Awake()
    {
        this.control = GetComponent<PlayerControl>();
        this.collector = GetComponent<ItemCollector>();
        this.health = GetComponent<PlayerHealth>();
        this.anchorSetter = GetComponent<AnchorSetter>();
        this.portalable = GetComponent<Portalable>();

        this.collector.manager = this;
        this.control.manager = this;
        this.health.manager = this;
        this.anchorSetter.manager = this;
        this.portalable.isActive = true;
    }

    private void Update()
    {
        if(this.health.isDied && !this.deathPerformed)
        {
            Die();
            deathPerformed = true;
        }
    }

    private void LateUpdate()
    {
        // Portal use is blocked for as long as the control reports a jump in progress,
        // re-evaluated every frame.
        this.portalable.isActive = !this.control.isJumping;
    }

    public void SetPosition(Vector3 pos)
    {
        // Height is always forced to 0; only x and z are taken.
        this.transform.position = new Vector3(pos.x, 0f, pos.z);
    }

    public void SetupLevel(LevelManager level)
    {
        // Shares the level's list rather than copying it, so changes to level.allItems are seen
        // here.
        this.allItems = level.allItems;
        this.collector.itemsParent = level.mapData.itemsParent;
        this.outOfLevel = false;
    }

    public void RecoverState()
    {
        this.health.ResetState();
        this.collector.ResetState();
        this.control.ResetState();
        this.deathPerformed = false;
        portalable.isTransmiting = false;
    }

    public void OnStartLevel(LevelManager level)
    {
        SoundManager.PlaySound(RandomUtils.RandomChoose(ResourceCenter.i.teleports), GlobalConfig.i.playerTeleportVolume,
                                track: transform);
    }

    /// <summary>
    /// Ignored when dead or while a hit is already in progress; otherwise deals one point of
    /// damage.
    /// </summary>
    public void OnHit(int count = 1)
    {
        if(this.health.isDied)
        {
            return;
        }

        if(this.health.isBeingHitting)
        {
            return;
        }

        this.health.Hit(1);
    }

    public void OnWin()
    {
        // outOfLevel starts true and is cleared only by SetupLevel, so only the first win after
        // setting up a level plays the sound and the in-place win jump.
        if(this.outOfLevel)
        {
            return;
        }

        this.outOfLevel = true;
        SoundManager.PlaySound(RandomUtils.RandomChoose(ResourceCenter.i.wins), GlobalConfig.i.playerWinVolume,
                                track: transform);
        this.control.JumpTo(this.transform.position, 1f, Emotion.Win);
    }

    public void OnGameOver()
    {
        // Also blocks a later OnWin until the next SetupLevel.
        this.outOfLevel = true;
        SoundManager.PlaySound(ResourceCenter.i.angry1, GlobalConfig.i.playerGameOverVolume,
                                track: transform);
    }

    /// <summary>
    /// Returns the control's tween Sequence so callers can chain or wait on the jump.
    /// </summary>
    public Sequence JumpTo(Vector3 position, Emotion emotion = Emotion.Default,
                           bool isExclusive = false)
    {
        return this.control.JumpTo(position,
                            emotion: emotion,
                            isExclusive: isExclusive);
    }

    public void Die()
    {
        this.control.PlayDeathAnimation();
    }
}
