/*
 * Sets the renderer's material colour from the `colors` palette by index. `SetTo` changes it at
 * once, and `Awake` uses it to apply `awakeIndex`. `SwitchTo` fades to the new colour with a
 * DOTween tween instead.
 */
using EasyButtons;
using UnityEngine;
using DG.Tweening;

public class ColorModifier : MonoBehaviour
{
    public Renderer modifyTarget;
    public Color[] colors;
    public int awakeIndex;

    void Awake()
    {
        // If no target is assigned in the inspector, fall back to this object's own `Renderer`.
        if (modifyTarget == null)
        {
            modifyTarget = GetComponent<Renderer>();
        }
        SetTo(awakeIndex);
    }

    public void SetTo(int index)
    {
        modifyTarget.material.color = colors[index];
    }

    public void SwitchTo(int index, float duration = 0.3f)
    {
        modifyTarget.material.DOColor(colors[index], duration);
    }
}
