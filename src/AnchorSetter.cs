/*
 * Lets the player drop one anchor per level with the Confirm button, teleport back to it, and pick
 * it up again. The trigger callbacks record whether the player overlaps an active anchor. Update
 * runs only when the current level, or failing that the previewed level, allows anchors. It
 * removes the anchor when the player comes back onto it after walking off the drop spot. Otherwise
 * Confirm either jumps the player to the existing anchor or creates a new one at the player's
 * position.
 */
using UnityEngine;
using DG.Tweening;
using EazyTools.SoundManager;

public class AnchorSetter : MonoBehaviour {
    [HideInInspector]
    public PlayerManager manager;

    bool isTouchingAnchor;
    /// <summary>
    /// Starts true, so touching a pre-placed anchor picks it up at once. Dropping an anchor sets it
    /// false, so the new anchor under the player stays until a trigger exit from an active anchor
    /// sets it true again.
    /// </summary>
    bool hasLeftDropPosition = true;
    private void OnTriggerEnter(Collider other) {
        if (manager.health.isDied) {
            return;
        }

        var anchor = other.GetComponent<Anchor>();
        // The stopCollecting check ignores the anchor during its first half second after Set.
        if (anchor != null && anchor.isActive && !anchor.stopCollecting) {
            isTouchingAnchor = true;
        }
    }

    private void OnTriggerExit(Collider other) {
        if (manager.health.isDied) {
            return;
        }
        var anchor = other.GetComponent<Anchor>();
        if (anchor != null && anchor.isActive) {
            isTouchingAnchor = false;
            hasLeftDropPosition = true;
        }
    }

    void Update () {
        var currentLevel = GameManager.i.currentLevel;
        if (currentLevel == null) {
            currentLevel = GameManager.i.previewingLevel;
        }
        if (currentLevel == null || !currentLevel.enableAnchor) {
            return;
        }

        if (isTouchingAnchor) {
            if (hasLeftDropPosition) {
                Destroy(currentLevel.anchor.gameObject);
                currentLevel.anchor = null;
                isTouchingAnchor = false;
            }
        }

        else if (!manager.control.isJumping && MappedInput.activeDevice.GetButtonDown(MappedButton.Confirm)) {
            if (currentLevel.anchor != null) {
                manager.control.JumpTo(currentLevel.anchor.transform.position, 0.5f, Emotion.Default, false);
                SoundManager.PlaySound(
                    RandomUtils.RandomChoose(ResourceCenter.i.teleports),
                    GlobalConfig.i.playerTeleportVolume,
                    false,
                    transform,
                    true,
                    true,
                    false
                );
            }
            else if (GameManager.i.currentLevel) {
                var anchor = Anchor.Create(transform.position, currentLevel.transform);
                currentLevel.SetAnchor(anchor);
                anchor.Set();
                hasLeftDropPosition = false;
            }
        }
    }
}
