/*
 * Drives the tutorial bubble for level `t1`. "Jump" appears at the `t1` door and "Drop" after
 * collecting, and the bubble hides on leaving, at other doors, or after a drop.
 */
using UnityEngine;
using UniRx;
using System;

[RequireComponent(typeof(SpeechBubble))]
public class JumpDropBubble : MonoBehaviour
{

    SpeechBubble bubble;
    bool needShowDropTip = true;
    int t1Count;

    void Awake()
    {
        bubble = GetComponent<SpeechBubble>();
        GlobalStream.i.doorTriggerStream.Delay(TimeSpan.FromSeconds(0.8f)).Subscribe(x =>
        {
            // Door events arrive 0.8 s late. Entering `t1` shows "Jump" only when no level is
            // active, and re-arms the drop tip.
            if (x.level == "t1")
            {
                if (x.isEnter)
                {
                    if (GameManager.i.currentLevel != null)
                    {
                        return;
                    }
                    bubble.Show("Jump");
                    needShowDropTip = true;
                }
                else
                {
                    bubble.Hide();
                }
            }
            else
            {
                bubble.Hide();
            }
        });
        GlobalStream.i.playerActionStream.Delay(TimeSpan.FromSeconds(0.3f)).Where(x => x.isCollecting && needShowDropTip).Subscribe(_ =>
        {
            // `t1Count` never resets. The first collect is skipped, and every later collect while
            // the tip is armed shows "Drop".
            t1Count++;
            if (t1Count <= 1)
            {
                return;
            }
            bubble.Show("Drop");
            needShowDropTip = false;
            // Only the next dropping action hides it.
            GlobalStream.i.playerActionStream.Where(x => x.isDropping).First().Subscribe(x =>
            {
                bubble.Hide();
            });
        });
    }

    void Update()
    {

    }
}
