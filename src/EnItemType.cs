/*
 * The three item kinds; `Mixture` is listed after its two ingredients.
 */
using UnityEngine;

public enum EnItemType
{
    Food = 0,
    Pesticide = 1,
    Mixture = 2
}
