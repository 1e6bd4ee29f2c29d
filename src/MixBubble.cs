/*
 * Tutorial bubble that suggests "Next" after `t1` is won and "Mix" inside `t2`, hiding again once
 * `t2` is won.
 */
using UnityEngine;
using UniRx;
using System;

[RequireComponent(typeof(SpeechBubble))]
public class MixBubble : MonoBehaviour
{

    SpeechBubble bubble;

    void Awake()
    {
        bubble = GetComponent<SpeechBubble>();
        GlobalStream.i.levelEndStream.Where(x => x.level == "t1" && x.result == LevelResult.Succeed).Delay(TimeSpan.FromSeconds(0.8f)).Subscribe(x =>
        {
            // "Next" is shown only while a level other than `t2` is previewed and `t2` has no
            // result yet.
            if (GameManager.i.previewingLevel && GameManager.i.previewingLevel.name != "t2" && GameManager.i.levelManagers["t2"].levelResult == LevelResult.None)
            {
                bubble.Show("Next");
            }
        });
        GlobalStream.i.doorTriggerStream.Where(x => x.level == "t2" && x.isEnter).Subscribe(x =>
        {
            bubble.Hide();
            // Each entry into `t2` adds another one-shot subscription that hides the bubble on the
            // next `t2` win.
            StartCoroutine(Timer.Delay(0.8f, () =>
            {
                bubble.Show("Mix");
                GlobalStream.i.levelEndStream.Where(y => y.level == "t2" && y.result == LevelResult.Succeed).First().Subscribe(y =>
                {
                    bubble.Hide();
                });
            }));
        });
    }

}
