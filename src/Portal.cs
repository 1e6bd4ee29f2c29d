/*
 * Plays a portal's open and close animation and effects around a player jumping through it, and
 * links it to the next portal in its level. Each OnStart call raises the blocker count on the
 * TrickAnimation and scales the portal up. The matching OnFinish call lowers the count and
 * restores the scale, so start and finish calls must come in pairs.
 */
using UnityEngine;
using DG.Tweening;
using EazyTools.SoundManager;

public class Portal : MonoBehaviour
{
    public bool isActive;
    public bool stopEntering;
    public Transform portalBody;
    public Portal nextPortal;
    TrickAnimation trickAnimation;

    private void Awake() {
        trickAnimation = GetComponent<TrickAnimation>();
    }

    public void SetupLevel(LevelManager level) {
        var portals = level.mapData.portals;
        var pos = portals.FindIndex((portal) => portal == this);
        // The index wraps around: with three portals, index 2 links to (2 + 1) % 3 = 0. A portal
        // missing from the list gets index −1 and so links to the first.
        var next = (pos + 1) % portals.Count;
        nextPortal = portals[next];
    }

    public void Enable() {
        isActive = true;
    }

    public void Disable() {
        isActive = false;
        // Releases the blocker only while stopEntering is set, so the count drops once per raised
        // flag.
        if (stopEntering) {
            stopEntering = false;
            trickAnimation.animationBlockers--;
        }
    }

    public void OnStartJumpIn() {
        trickAnimation.animationBlockers++;
        AnimateOpen();
        SoundManager.PlaySound(
            RandomUtils.RandomChoose(ResourceCenter.i.absorbs),
            GlobalConfig.i.portalAbsorbVolume,
            false,
            transform,
            true,
            false,
            false
        );
        // The white burst lands 0.15 s after the open starts, timed against the 0.15 s scale-up.
        StartCoroutine(Timer.Delay(0.15f, () => {
            Exposion.Create(transform.position, ExposionType.PlayerHit, color: Color.white, velocity: 0.2f, scale: 4f);
        }));
    }

    public void OnFinishJumpIn() {
        trickAnimation.animationBlockers--;
        AnimateClose();
    }

    public void OnStartJumpOut() {
        trickAnimation.animationBlockers++;
        Exposion.Create(transform.position, ExposionType.PlayerHit, color: Color.white);
        AnimateOpen();
        SoundManager.PlaySound(
            RandomUtils.RandomChoose(ResourceCenter.i.spits),
            GlobalConfig.i.portalSpitVolume,
            false,
            transform,
            true,
            false,
            false
        );
    }

    public void OnFinishJumpOut() {
        trickAnimation.animationBlockers--;
        AnimateClose();
    }

    void AnimateOpen() {
        trickAnimation.ScaleTo(Vector3.one * 1.5f, 0.15f);
    }

    void AnimateClose() {
        trickAnimation.ScaleRecover();
    }
}
