/*
 * Describes a collectable item by its counts of food and pesticide, from which its type and attack
 * value are derived. SetupAs sets the counts for one of the three types. Produced and Dropped mark
 * the item active, while Ate and Collected deactivate and destroy it. Dropping also blocks
 * collection for half a second through stopCollecting.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Item : MonoBehaviour {

    public bool isActive = false;

    public int foodCount = 0;

    public int pesticideCount = 0;

    public bool stopCollecting = false;
    public bool isBeingEating = false;

    [HideInInspector]
    public bool isGhost = false;

    /// <summary>
    /// Both counts positive gives Mixture and only food gives Food. Everything else, including both
    /// counts at zero, reports Pesticide.
    /// </summary>
    public EnItemType ItemType {
        get {
            if (foodCount > 0 && pesticideCount > 0) {
                return EnItemType.Mixture;
            } else if (foodCount > 0) {
                return EnItemType.Food;
            } else {
                return EnItemType.Pesticide;
            }
        }
    }

    /// <summary>
    /// Attack counts only when food is present. Food 1 with pesticide 1 gives 3, food 1 with
    /// pesticide 0 gives 0, and pure pesticide gives 0.
    /// </summary>
    public int AttackPt {
        get {
            if (foodCount == 0) {
                return 0;
            }
            return pesticideCount * 3;
        }
    }

    public TrickAnimation trickAnimation;
    void Awake () {
        trickAnimation = GetComponent<TrickAnimation>();
    }

    /// <summary>
    /// A value outside the three handled types leaves both counts unchanged.
    /// </summary>
    public void SetupAs (EnItemType itemType) {
        switch (itemType) {
            case EnItemType.Food:
                SetupAsFood();
                break;
            case EnItemType.Pesticide:
                SetupAsPesticide();
                break;
            case EnItemType.Mixture:
                SetupAsMixture();
                break;
        }
    }

    public void SetupAsFood () {
        foodCount = 1;
        pesticideCount = 0;
    }

    public void SetupAsPesticide () {
        pesticideCount = 1;
        foodCount = 0;
    }

    public void SetupAsMixture () {
        pesticideCount = 1;
        foodCount = 1;
    }

    public void Ate() {
        isActive = false;
        Destroy(gameObject);
    }

    public void Collected () {
        isActive = false;
        Destroy(gameObject);
    }

    public void Produced () {
        isActive = true;
    }

    public void Dropped () {
        isActive = true;
        StartCoroutine(StopCollectFor(0.5f));
    }

    /// <summary>
    /// If Dropped runs again within the window, the earlier coroutine still clears the flag when
    /// its own wait ends.
    /// </summary>
    IEnumerator StopCollectFor (float time = 0.5f) {
        stopCollecting = true;
        yield return new WaitForSeconds(time);
        stopCollecting = false;
    }

    public void DisableShadow() {
        // Requires a direct child named Shadow; if there is none, Find returns null and this line
        // throws.
        transform.Find("Shadow").gameObject.SetActive(false);
    }
}
