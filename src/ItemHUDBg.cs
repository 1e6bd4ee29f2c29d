/*
 * Animates a HUD card for the object in the item field. Each frame, Update compares that object
 * and its type with the previous frame's, then plays a leave, back or throw tween with a colour
 * burst taken from ResourceCenter for the type. Start records the rest pose and snaps the card to
 * its hidden pose without animation.
 */
using DG.Tweening;
using UnityEngine;

public class ItemHUDBg : MonoBehaviour
{
    public Item item;
    private EnItemType? prevType;
    private Item prevItem;
    /// <summary>
    /// True while the card is in its hidden pose, so the leave animation plays only once per
    /// removal.
    /// </summary>
    private bool prevIsEmpty = true;

    private Vector3 originalRotation;
    private Vector3 originalPosition;

    private void Start()
    {
        originalRotation = transform.rotation.eulerAngles;
        originalPosition = transform.localPosition;
        
        PlayLeave(false);
    }

    private Color GetExpositionColor(EnItemType type)
    {
        return ResourceCenter.i.GetItemColor(type);
    }
    /// <summary>
    /// Bursts in the old type's colour, dips and tilts 40 degrees over 0.3 s, returns in 0.1 s,
    /// then bursts in the new type's colour.
    /// </summary>
    public void PlayThrow(EnItemType prevType, EnItemType itemType)
    {
        prevIsEmpty = false;
        Exposion.Create(transform.position, ExposionType.PlayerHit, null,
            GetExpositionColor(prevType));
        DOTween.Sequence()
            .Append(transform.DOLocalMove(originalPosition + new Vector3(0.5f, -0.5f, 0.4f), 0.3f))
            .Join(transform.DORotate(new Vector3(40, 0, 0), 0.3f, RotateMode.LocalAxisAdd))
            
            .Append(transform.DOLocalMove(originalPosition, 0.1f))
            .Join(transform.DORotate(originalRotation, 0.1f))

            .AppendCallback(() => {
                Exposion.Create(transform.position, ExposionType.PlayerHit, null,
                    GetExpositionColor(itemType));
            });
    }

    public void PlayLeave(bool hasAnimation = true, EnItemType prevType = EnItemType.Food)
    {
        prevIsEmpty = true;
        // A zero duration lets Start apply the hidden pose at once.
        var lerpTime = hasAnimation? 0.1f : 0.0f;
        if (hasAnimation)
        {
            Exposion.Create(transform.position, ExposionType.PlayerHit, null,
                GetExpositionColor(prevType));
        }

        var seq = DOTween.Sequence();
        seq.Append(transform.DOLocalMove(originalPosition + new Vector3(2f, 0, 0), lerpTime))
            .Join(transform.DORotate(new Vector3(40, 0, 40), lerpTime, RotateMode.LocalAxisAdd));
    }

    public void PlayBack(EnItemType itemType)
    {
        prevIsEmpty = false;
        DOTween.Sequence()
            .Append(transform.DOLocalMove(originalPosition, 0.3f))
            .Join(transform.DORotate(originalRotation, 0.3f))

            .AppendCallback(() => {
                Exposion.Create(transform.position, ExposionType.PlayerHit, null,
                    GetExpositionColor(itemType));
            });
    }
    
    void Update () {
        // Items are compared by reference, so if the same Item changes its type, no animation
        // plays.
        var type = item != null ? item.ItemType : (EnItemType?)null;
            
        if (!type.HasValue && !prevIsEmpty)
        {
            // In this flow prevIsEmpty is false only after PlayBack or PlayThrow ran with a type
            // that was then stored in prevType, so prevType has a value.
            PlayLeave(true, prevType.Value);
        }

        // Example: holding nothing, then food, gives PlayBack(Food); swapping food for a pesticide
        // item gives PlayThrow(Food, Pesticide).
        if (prevItem != item && type.HasValue)
        {
            if (!prevType.HasValue)
            {
                PlayBack(type.Value);
            }
            else
            {
                PlayThrow(prevType.Value, type.Value);
            }
        }

        prevItem = item;
        prevType = type;
    }
}
