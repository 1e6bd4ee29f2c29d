/*
 * Carries one flag marking whether a HUD element is animating its scale.
 */
using UnityEngine;

public class ItemHUD : MonoBehaviour
{
    public bool isAnimatingScale = false;
}
