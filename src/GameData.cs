/*
 * Progress kept by DataManager as JSON: the lastMusic value and the names of won levels.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GameData
{
    public int lastMusic;
    public List<string> finishedLevels = new List<string>();

    public bool GetIsLevelFinished(string name)
    {
        return finishedLevels.Contains(name);
    }
}
