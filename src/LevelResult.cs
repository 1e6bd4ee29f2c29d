/*
 * Outcome of a level; `None` means not finished yet.
 */
using UnityEngine;

public enum LevelResult
{
    None = 0, Succeed = 1, Failed = 2
}
