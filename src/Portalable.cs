using System.Collections;
using DG.Tweening;
using EazyTools.SoundManager;
using UnityEngine;

/// <summary>
/// Takes the player through a portal: the body shrinks into it and grows out of the next one.
/// Needs PlayerManager and PlayerControl on the same GameObject.
/// </summary>
public class Portalable : MonoBehaviour
{
    public bool isActive;
    public bool isTransmiting;
    public float jumpInTime = 0.3f;
    public float jumpOutTime = 0.3f;

    PlayerManager manager;
    Transform playerBody;
    Vector3 bodyScale;
    Portal fromPortal;
    Portal toPortal;
    Tween scaleTween;
    bool isStopped;

    void Awake()
    {
        manager = GetComponent<PlayerManager>();
        playerBody = GetComponent<PlayerControl>().playerBody;
        bodyScale = playerBody.localScale;
    }

    void OnTriggerEnter(Collider other)
    {
        var portal = other.GetComponent<Portal>();
        if (portal != null && portal.isActive && !portal.stopEntering && isActive && !isStopped && !isTransmiting)
        {
            StartCoroutine(Transmit(portal));
        }
    }

    void OnTriggerExit(Collider other)
    {
        var portal = other.GetComponent<Portal>();
        if (portal != null && portal.stopEntering)
        {
            portal.stopEntering = false;
            portal.GetComponent<TrickAnimation>().animationBlockers--;
        }
    }

    IEnumerator Transmit(Portal portal)
    {
        isTransmiting = true;
        fromPortal = portal;
        toPortal = null;
        portal.OnStartJumpIn();
        SoundManager.PlaySound(RandomUtils.RandomChoose(ResourceCenter.i.playerPortals), GlobalConfig.i.playerPortalVolume, transform: transform);
        scaleTween = playerBody.DOScale(Vector3.zero, jumpInTime);
        yield return new WaitForSeconds(jumpInTime);

        // Marked before the player lands on it, so it does not send the player straight back.
        toPortal = portal.nextPortal;
        toPortal.stopEntering = true;
        toPortal.GetComponent<TrickAnimation>().animationBlockers++;
        manager.SetPosition(toPortal.transform.position);
        toPortal.OnStartJumpOut();
        portal.OnFinishJumpIn();
        scaleTween = playerBody.DOScale(bodyScale, jumpOutTime);
        yield return new WaitForSeconds(jumpOutTime);

        toPortal.OnFinishJumpOut();
        isTransmiting = false;
    }

    /// <summary>
    /// Called when a jump begins: a transport under way ends where it is.
    /// </summary>
    public void StopPortal()
    {
        isStopped = true;
        if (!isTransmiting)
        {
            return;
        }
        StopAllCoroutines();
        scaleTween.Kill();
        playerBody.localScale = bodyScale;
        if (toPortal)
        {
            toPortal.OnFinishJumpOut();
        }
        else
        {
            fromPortal.OnFinishJumpIn();
        }
        isTransmiting = false;
    }

    public void ResumePortal()
    {
        isStopped = false;
    }
}
