using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Inspector-configured level settings; when saved data is loaded, only starsCount and isLoked are
/// taken from the saved copy.
/// </summary>
[Serializable]
public class LevelData
{
    public int levelNumber;
    public string sceneName;
    public bool isLoked;
    public int levelTime;
    [HideInInspector]
    public int starsCount;

    /// <summary>
    /// Attempt thresholds checked strictly in CalculateStars: with StarAttempts_3 = 2, zero or one
    /// reload gives three stars, while a second reload falls through to the lower thresholds.
    /// </summary>
    public int StarAttempts_3;
    public int StarAttempts_2;
    public int StarAttempts_1;
}

public class LevelManager : MonoBehaviour
{

    public static LevelManager instance;

    /// <summary>
    /// Appended directly to Application.persistentDataPath, so the leading slash forms the
    /// separator.
    /// </summary>
    private string playerDataPath = "/PlayerLevelData";
    [HideInInspector]
    public LevelData currentLevel;
    public LevelData[] levelData;
    private Dictionary<int, LevelData> levels;

    /// <summary>
    /// Reset to zero when a different level is loaded and incremented by each ReloadLevel call.
    /// </summary>
    private int attemptsCount;

    public void Start()
    {
        instance = this;
        DontDestroyOnLoad(this);
        // Builds the levels dictionary, which LoadLevel, GetLevelData and the other lookups need.
        LoadData();
    }

    public void LoadLevel(int levelNumber)
    {
        // Asking for the level already current does nothing; use ReloadLevel to replay it.
        if (levelNumber == currentLevel.levelNumber)
            return;

        if (!levels.ContainsKey(levelNumber))
        {
            Debug.LogWarning("there is no level with number: " + levelNumber);
            return;
        }

        attemptsCount = 0;
        currentLevel = levels[levelNumber];
        SoundFactory.instance.StopAllSounds();
        StartCoroutine(LoadLevelDelayed(currentLevel.sceneName));
    }

    IEnumerator LoadLevelDelayed(string sceneName) {
        // Sounds are stopped first, then the scene loads after a fixed three-second wait.
        yield return new WaitForSeconds(3);
        Application.LoadLevel(sceneName);
    }

    public void ReloadLevel()
    {
        // Each replay counts as an attempt and can lower the stars from CalculateStars.
        attemptsCount++;
        SoundFactory.instance.StopAllSounds();
        StartCoroutine(LoadLevelDelayed(currentLevel.sceneName));
    }

    public bool HaveNextLevel()
    {
        // Level number 0 never has a next level.
        if (currentLevel.levelNumber == 0)
            return false;
        // Compares the number with the array length: with five entries, level 3 has a next level
        // and level 4 does not.
        return currentLevel.levelNumber + 1 < levelData.Length;
    }

    public LevelData GetLevelData(int number)
    {
        if (!levels.ContainsKey(number))
        {
            Debug.LogWarning("there is no level with number: " + number);
            return null;
        }
        
        return levels[number];
    }

    public List<LevelData> GetAllLevels() 
    {
        // A new list, so callers cannot change the dictionary itself, though the entries are the
        // same objects.
        return new List<LevelData>(levels.Values);
    }


    public void UnlockNextLevel()
    {
        if (currentLevel.levelNumber == 0)
            return;

        if (levels.ContainsKey(currentLevel.levelNumber + 1))
        {
            levels[currentLevel.levelNumber + 1].isLoked = false;
            SaveData();
        }

    }

    public void SetupLevelStars(int starsCount)
    {
        // Only a better result is stored and written to disk.
        if (currentLevel.starsCount < starsCount)
        {
            currentLevel.starsCount = starsCount;
            SaveData();
        }
    }

    public int CalculateStars()
    {
        if (attemptsCount < currentLevel.StarAttempts_3)
            return 3;
        if (attemptsCount < currentLevel.StarAttempts_2)
            return 2;
        if (attemptsCount < currentLevel.StarAttempts_1)
            return 1;
        return 0;
    }

    private void LoadData()
    {
        levels = new Dictionary<int, LevelData>();
        List<LevelData> playerLevelsData = new List<LevelData>();

        if (File.Exists(Application.persistentDataPath + playerDataPath))
        {
            playerLevelsData = Framework.Utils.Serialization.Dumper.LoadObjectFromXML<List<LevelData>>(Application.persistentDataPath + playerDataPath);
        }

        List<LevelData> defaultLevelDatas = new List<LevelData>();

        foreach (LevelData level in levelData)
        {
            defaultLevelDatas.Add(level);
        }

        foreach (LevelData levelData in defaultLevelDatas)
        {
            // A duplicate levelNumber in levelData makes Dictionary.Add throw.
            levels.Add(levelData.levelNumber, levelData);
        }

        foreach (LevelData levelData in playerLevelsData)
        {
            // Saved entries whose number is not configured are ignored.
            if (levels.ContainsKey(levelData.levelNumber))
            {
                levels[levelData.levelNumber].starsCount = levelData.starsCount;
                levels[levelData.levelNumber].isLoked = levelData.isLoked;
            }
        }
        
    }

    private void SaveData()
    {
        // Writes every level, including its inspector fields, over the previous file.
        Framework.Utils.Serialization.Dumper.SaveObjectToXML<List<LevelData>>(GetAllLevels(), Application.persistentDataPath + playerDataPath);
    }

}
