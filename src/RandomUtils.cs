/*
 * Int Random.Range excludes its upper bound, so every element can come up and the index stays in
 * range.
 */
using UnityEngine;

public static class RandomUtils
{
    public static T RandomChoose<T>(T[] items)
    {
        return items[Random.Range(0, items.Length)];
    }
}
