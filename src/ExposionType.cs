/*
 * Kinds of explosion effect, with explicit-free sequential values.
 */
using UnityEngine;

public enum ExposionType
{
    PestBreed,
    PlayerHit,
    PlayerBoost,
    Love
}
