using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LevelSubpackInfo
{
    /// <summary>
    /// Levels finished so far; the level after them is the highest one open.
    /// </summary>
    public int currentHighestLevel;
    public int highestLevel;
}

[Serializable]
public class LevelPackInfo
{
    public string SceneName;
    public bool isDLC;
    public bool isAvailable;
    public List<LevelSubpackInfo> levelSubpackInfo;

    public LevelSubpackInfo CurrentLevelSubpackInfo
    {
        get { return levelSubpackInfo[PlayerData.missionSubpack]; }
    }
}

[CreateAssetMenu(fileName = "level_pack_information", menuName = "Data/LevelPackInformation")]
public class LevelPackInformation : ScriptableObject
{
    public List<LevelPackInfo> levelPackInfo;

    public LevelPackInfo CurrentLevelPackInfo
    {
        get { return levelPackInfo[PlayerData.missionPack]; }
    }

    /// <summary>
    /// Resets progress: only the first pack is available and no level is finished.
    /// </summary>
    public void Clear()
    {
        for (int i = 0; i < levelPackInfo.Count; i++)
        {
            levelPackInfo[i].isAvailable = i == 0;
            foreach (var subpack in levelPackInfo[i].levelSubpackInfo)
            {
                subpack.currentHighestLevel = 0;
            }
        }
    }
}
