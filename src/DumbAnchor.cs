/*
 * Lights a door-side marker only while its level is the one being previewed, is not yet active and
 * has not succeeded, and dims it otherwise. Update compares this against isActive each frame, so
 * the 0.3-second colour switch fires only when the state changes.
 */
using UnityEngine;

public class DumbAnchor : MonoBehaviour
{
    public bool isActive;
    public LevelManager levelManager;
    private ColorModifier colorModifier;

    public void SetupLevel(LevelManager l) {
        levelManager = l;
    }

    void Awake() {
        colorModifier = GetComponent<ColorModifier>();
    }

    void Update() {
        if (levelManager) {
            var canActive = !levelManager.isActive && (GameManager.i.previewingLevel == levelManager) && levelManager.levelResult != LevelResult.Succeed;
            if (canActive && !isActive) {
                Enable();
            }
            else if (!canActive && isActive) {
                Disable();
            }
        }
    }

    public void Enable() {
        isActive = true;
        colorModifier.SwitchTo(0, 0.3f);
    }

    public void Disable() {
        isActive = false;
        colorModifier.SwitchTo(1, 0.3f);
    }
}
