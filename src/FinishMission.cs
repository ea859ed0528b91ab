using UnityEngine;

/// <summary>
/// Trigger at the mission goal: on player entry it raises the current subpack's unlocked level,
/// saves, completes the task and may unlock the next level pack.
/// </summary>
public class FinishMission : MonoBehaviour
{
    #region Private Filds
    private LevelPackInformation levelPackInformation;
    private LevelSubpackInfo levelSubpackInfo;
    #endregion

    #region Unity Methods
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            levelPackInformation = PlayerData.levelPackInformation;
            levelSubpackInfo = levelPackInformation.CurrentLevelPackInfo.CurrentLevelSubpackInfo;
            // Raises currentHighestLevel past the finished level only, within highestLevel; a value
            // already above the cap is pulled back down to it.
            if (levelSubpackInfo.currentHighestLevel < levelSubpackInfo.highestLevel)
            {
                levelSubpackInfo.currentHighestLevel = Mathf.Max(levelSubpackInfo.currentHighestLevel, PlayerData.missionLevel + 1);
            }
            else
            {
                levelSubpackInfo.currentHighestLevel = levelSubpackInfo.highestLevel;
            }
            // Saving happens before the next pack is unlocked, so that unlock is not part of this
            // save; the save in ShowWinMenu holds it.
            PlayerData.instance.SaveData();

            // Only finishing the last level of the subpack (index highestLevel - 1) unlocks a
            // pack. Checked before CompleteMission, whose ShowWinMenu raises missionLevel.
            if (PlayerData.missionLevel == levelPackInformation.levelPackInfo[PlayerData.missionPack].levelSubpackInfo[PlayerData.missionSubpack].highestLevel - 1)
            {
                if (PlayerData.missionPack + 1 < levelPackInformation.levelPackInfo.Count)
                {
                    levelPackInformation.levelPackInfo[PlayerData.missionPack + 1].isAvailable = true;
                }
                else
                {
                    // On the last pack there is no next one, so the last pack itself is marked
                    // available.
                    levelPackInformation.levelPackInfo[levelPackInformation.levelPackInfo.Count - 1].isAvailable = true;
                }
            }
            GameManager.instance.taskController.CompleteMission();
        }
    }
    #endregion
}
