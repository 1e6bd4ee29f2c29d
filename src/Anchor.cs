/*
 * Keeps an anchor marker lit or dimmed to follow its level. While a level is set, each frame it
 * enables the anchor when that level is active or has succeeded, and disables it otherwise, using
 * a 0.3-second colour switch. Set lights the anchor and raises stopCollecting for half a second,
 * which AnchorSetter checks so that a freshly dropped anchor is not picked up straight away.
 */
using System.Collections;
using UnityEngine;

public class Anchor : MonoBehaviour
{
    public bool isActive;
    public bool stopCollecting;
    public LevelManager levelManager;
    private ColorModifier colorModifier;

    public static Anchor Create(Vector3 position, Transform parent) {
        // The prefab is placed under the parent without keeping its world pose, and the position
        // is set afterwards, so the given position is in world space.
        GameObject temp = Instantiate(ResourceCenter.i.AnchorPrefab, parent, false);
        temp.transform.position = position;

        return temp.GetComponent<Anchor>();
    }

    public void SetupLevel(LevelManager l) {
        levelManager = l;
    }

    void Awake() {
        colorModifier = GetComponent<ColorModifier>();
    }

    void Update() {
        if (levelManager) {
            var canActive = levelManager.isActive || levelManager.levelResult == LevelResult.Succeed;
            if (isActive && !canActive) {
                Disable();
            }
            else if ((!isActive && canActive)){
                Enable();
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

    public void Set() {
        Enable();
        StartCoroutine(StopCollectFor());
    }

    IEnumerator StopCollectFor(float time = 0.5f) {
        stopCollecting = true;
        yield return new WaitForSeconds(time);
        stopCollecting = false;
    }
}
