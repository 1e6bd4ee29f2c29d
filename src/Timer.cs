using System;
using System.Collections;
using UnityEngine;

public static class Timer
{
    /// <summary>
    /// Run with StartCoroutine; the action is skipped if the coroutine's object is gone first.
    /// </summary>
    public static IEnumerator Delay(float seconds, Action action)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }
}
