/*
 * Reads saved progress in Awake, or starts from empty data when no file exists. It subscribes to
 * level endings and writes the file after every successful one. ClearGameData overwrites the file
 * with empty data.
 */
using System.IO;
using UniRx;
using UnityEngine;

/// <summary>
/// Keeps the saved progress as JSON in the persistent data folder.
/// </summary>
public class DataManager : MonoBehaviour
{
    public static DataManager i;
    public GameData gameData;

    string FilePath => Path.Combine(Application.persistentDataPath, "gameData.json");

    void Awake()
    {
        i = this;
        gameData = File.Exists(FilePath) ? JsonUtility.FromJson<GameData>(File.ReadAllText(FilePath)) : new GameData();
    }

    void Start()
    {
        GlobalStream.i.levelEndStream.Where(x => x.result == LevelResult.Succeed).Subscribe(x =>
        {
            // A level won again is not listed twice, but the file is still rewritten each time.
            if (!gameData.finishedLevels.Contains(x.level))
            {
                gameData.finishedLevels.Add(x.level);
            }
            SaveGameData();
        });
    }

    public void SaveGameData()
    {
        File.WriteAllText(FilePath, JsonUtility.ToJson(gameData));
    }

    public void ClearGameData()
    {
        gameData = new GameData();
        SaveGameData();
    }
}
