using UnityEngine;
using UnityEngine.UI;

public class EarnButton : MonoBehaviour
{
    private Button earnButton;
    public int reward = 1100;
    public Text rewardText;
    public Text moneyText;

    /// <summary>
    /// Pays once per completed ad, then removes itself.
    /// </summary>
    private void GiveReward()
    {
        PlayerData.Gold += reward;
        moneyText.text = PlayerData.Gold.ToString();
        GMHZ_Show.IncentivizedComplited -= GiveReward;
    }

    public void OnEnable()
    {
        if (earnButton == null)
        {
            earnButton = gameObject.GetComponent<Button>();
        }
        earnButton.onClick.RemoveAllListeners();
        earnButton.onClick.AddListener(EarnButtonHandler);
    }
    
    public void OnDisable()
    {
        earnButton.onClick.RemoveAllListeners();
        GMHZ_Show.IncentivizedComplited -= GiveReward;
    }
    
    public void EarnButtonHandler()
    {
        // The handler subscribes once, before the ad is shown, so the completion event reaches it.
        GMHZ_Show.IncentivizedComplited -= GiveReward;
        GMHZ_Show.IncentivizedComplited += GiveReward;
        GMHZ_Show.Instance.ShowIncentivized();
    }

    void Update()
    {
        // Clickable only while an ad is ready, checked every frame.
        earnButton.interactable = GMHZ_Show.IncentivizedAvailable;
    }
}
