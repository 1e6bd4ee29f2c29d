/*
 * Plays an idle bounce on target, which defaults to this transform. Update counts down a random
 * wait; when the wait runs out, it starts a hop and a squash-and-stretch tween and draws a new
 * wait. Setting stopAnimation, or any nonzero animationBlockers, pauses the countdown without
 * resetting it.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class TrickAnimation : MonoBehaviour
{
    public bool stopAnimation = false;

    public Transform target;
    public int animationBlockers;

    public bool shouldMove = true;
    public Vector3 scaleTo = new Vector3(0.9f, 1.2f, 0.9f);
    public Vector3 scaleTo2 = new Vector3(1.1f, 0.9f, 1.1f);
    public float minInterval = 1;
    public float maxInterval = 3;

    private float trickAnimationRestTime;
    private Vector3 originalScale;

    void Start()
    {
        if (target == null)
        {
            target = transform;
        }
        // Float Random.Range includes both ends, so the default intervals give waits from 1 to 3
        // s.
        trickAnimationRestTime = UnityEngine.Random.Range(minInterval, maxInterval);
        originalScale = target.localScale;
    }

    void Update()
    {
        if (!stopAnimation && animationBlockers == 0)
        {
            var deltaTime = Time.deltaTime;
            trickAnimationRestTime -= deltaTime;
            if (trickAnimationRestTime <= 0)
            {
                var originalY = target.localPosition.y;
                trickAnimationRestTime = UnityEngine.Random.Range(minInterval, maxInterval);
                if (shouldMove)
                {
                    DOTween.Sequence()
                        .Append(target.DOLocalMoveY(originalY + 0.2f, 0.2f))
                        .Append(target.DOLocalMoveY(originalY, 0.1f))
                    ;
                }
            
                // The squash runs a 0.1 s delay, 0.2 s to scaleTo, 0.15 s to scaleTo2, then 0.1 s
                // back to the scale recorded in Start, 0.55 s in all; the hop takes 0.3 s.
                DOTween.Sequence()
                    .PrependInterval(0.1f)
                    .Append(ScaleTo(scaleTo, 0.2f))
                    .Append(ScaleTo(scaleTo2, 0.15f))
                    .Append(ScaleRecover(0.1f))
                    ;
            }
        }
    }

    public Tweener ScaleTo(Vector3 to, float duration)
    {
        return target.DOScale(to, duration);
    }

    public Tweener ScaleRecover(float duration = 0.15f)
    {
        return target.DOScale(originalScale, duration);
    }
}
