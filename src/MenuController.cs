using UnityEngine;

/// <summary>
/// Menu scene: builds one ButtonLevel per level of the current subpack.
/// </summary>
public class MenuController : MonoBehaviour
{
    public static MenuController instance;

    public UpgradeController upgradeController;
    public ButtonLevel buttonLevelPrefab;
    public Transform levelButtonsParent;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        var subpack = PlayerData.levelPackInformation.CurrentLevelPackInfo.CurrentLevelSubpackInfo;
        for (int level = 1; level <= subpack.highestLevel; level++)
        {
            ButtonLevel button = Instantiate(buttonLevelPrefab, levelButtonsParent);
            button.Set(level, this);
            // Every finished level and the one after it are open.
            button.Open = level <= subpack.currentHighestLevel + 1;
        }
    }
}
