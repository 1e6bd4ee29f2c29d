using UnityEngine;

public static class ColorHelper
{
    /// <summary>
    /// a at 0 and b at 1; t outside 0..1 is clamped.
    /// </summary>
    public static Color Slerp(Color a, Color b, float t)
    {
        return Color.Lerp(a, b, Mathf.Clamp01(t));
    }
}
