/*
 * Shows the player's carried stack as a spinning model above the head. It reacts to messages on
 * the player action stream instead of polling the collector. A collect message bounces the model,
 * pulses its scale and swaps its look to the collector's current head type. A drop message shrinks
 * the model, or hides it when nothing is left, and the level-end stream also hides it. The
 * isShowing flag is shared by these handlers and Update, and each hide callback checks it again so
 * a collect that arrives during the 0.2 s shrink keeps the model active.
 */
using DG.Tweening;
using EazyTools.SoundManager;
using UniRx;
using UnityEngine;
using Random = UnityEngine.Random;

[RequireComponent(typeof(ItemCollector))]
public class CollectorRender : MonoBehaviour
{
    public Item hatItem;

    /// <summary>
    /// Resting scale and local height are captured in Awake, and every tween returns to these
    /// values.
    /// </summary>
    float initScale;
    float initY;
    ItemCollector collector;
    bool isShowing = false;
    Transform hatItemTransform;

    void Awake()
    {
        this.collector = GetComponent<ItemCollector>();
        this.hatItemTransform = this.hatItem.transform;
        this.initScale = hatItemTransform.localScale.x;
        this.initY = hatItemTransform.localPosition.y;
        hatItem.gameObject.SetActive(false);
    }

    void Start()
    {
        GlobalStream.i.playerActionStream.Subscribe(x =>
        {
            if (x.isCollecting)
            {
                // On the first collect the model's look comes from the collected item's type.
                // Later collects take it from the collector's head type inside the tween
                // callbacks.
                if (!isShowing)
                {
                    hatItem.gameObject.SetActive(true);
                    hatItem.SetupAs(x.itemType.Value);
                }

                // hit banging
                DOTween.Sequence()
                    .Append(hatItemTransform.DOLocalMoveY(initY + 1.2f, 0.15f))
                    .Append(hatItemTransform.DOLocalMoveY(initY, 0.1f));

                // squash
                Sequence squash = DOTween.Sequence()
                        .AppendInterval(0.03f);

                // When the model is already showing and the previous head was Mixture, nothing
                // changes type, so the handler returns after the bounce.
                if (isShowing)
                {
                    if (x.prevHeadItemType == EnItemType.Mixture) return;

                    // For example, with Food on the head, collecting a Pesticide item makes both
                    // counts positive and HeadItem becomes Mixture. This branch then doubles the
                    // scale, swaps the look, and spawns a mixture-coloured burst with a water
                    // sound.
                    if (x.itemType != EnItemType.Mixture && collector.HeadItem == EnItemType.Mixture)
                    {
                        squash.Append(hatItemTransform.DOScale(initScale * 2, 0.1f))
                        .AppendCallback(() =>
                        {
                            hatItem.SetupAs(collector.HeadItem.Value);

                            // add exposion
                            Exposion.Create(hatItemTransform.position, ExposionType.PlayerHit, color: ResourceCenter.i.MixtureColor);

                            // play sound
                            SoundManager.PlaySound(RandomUtils.RandomChoose(ResourceCenter.i.waters), GlobalConfig.i.waterVolume, transform: hatItemTransform, playSynced: true);
                        })
                        .Append(hatItemTransform.DOScale(initScale, 0.15f));
                    }
                    else
                    {
                        squash.Append(hatItemTransform.DOScale(initScale * 1.5f, 0.1f))
                        .AppendCallback(() =>
                        {
                            hatItem.SetupAs(collector.HeadItem.Value);
                        })
                            .Append(hatItemTransform.DOScale(initScale, 0.15f));

                    }

                }
                else
                {
                    // After a hide the scale is 0, so the model grows from 0 to its resting scale
                    // over 0.2 s.
                    isShowing = true;
                    squash.Append(hatItemTransform.DOScale(initScale, 0.2f));
                }
            }
            else if (x.isDropping)
            {
                // Drop publishes its message after decrementing the counts, so a null HeadItem
                // here means the stack is now empty.
                if (collector.HeadItem != null)
                {
                    DOTween.Sequence()
                        .Append(hatItemTransform.DOScale(initScale * 0.5f, 0.1f))
                        .AppendCallback(() =>
                        {
                            hatItem.SetupAs(collector.HeadItem.Value);
                        })
                        .Append(hatItemTransform.DOScale(initScale, 0.2f));
                }
                else
                {
                    // This is cleared before the shrink starts, so a collect during the shrink
                    // sets it back to true and the callback leaves the model active.
                    isShowing = false;

                    DOTween.Sequence()
                        .Append(hatItemTransform.DOScale(0, 0.2f))
                        .AppendCallback(() =>
                        {
                            if (!isShowing)
                            {
                                hatItem.gameObject.SetActive(false);
                            }
                        });
                }
            }
        });

        // At level end the model is hidden only if it is visible, using the same re-checked
        // callback as an emptying drop.
        GlobalStream.i.levelEndStream.Subscribe(x =>
                {
                    if (isShowing)
                    {
                        isShowing = false;

                        DOTween.Sequence()
                        .Append(hatItemTransform.DOScale(0, 0.2f))
                        .AppendCallback(() =>
                        {
                            if (!isShowing)
                            {
                                hatItem.gameObject.SetActive(false);
                            }
                        });
                    }
                });
    }

    void Update()
    {
        if (isShowing)
        {
            // The model spins 200 degrees per second about its local up axis while it is shown.
            hatItemTransform.Rotate(Vector3.up, 200 * Time.deltaTime, Space.Self);
        }
    }
}
