/*
 * Facial moods, with `Default` as the zero value.
 */
using UnityEngine;

public enum Emotion
{
    Default = 0,
    Win = 1,
    Lose = 2
}
