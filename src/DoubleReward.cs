/*
 * Turns this button into a rewarded-ad offer. A click subscribes GiveReward to the ad completion
 * event and shows the ad. On completion it adds reward gold, and the button can be clicked only
 * while an ad is available.
 */
using UnityEngine;
using UnityEngine.UI;

public class DoubleReward : MonoBehaviour
{
	private Button earnButton;
	public int reward;

	public Text rewardText;
	
	private bool giveReward;


	private void GiveReward()
	{
		// giveReward is never reset, so each component pays at most once, then hides itself.
		if (!giveReward)
		{
			PlayerData.Gold += reward;
			GMHZ_Show.IncentivizedComplited -= GiveReward;
			rewardText.text = (reward * 2).ToString();

			giveReward = true;
			gameObject.SetActive(false);
		}
	}

	private void OnEnable()
	{
		if(earnButton == null)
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
		GMHZ_Show.IncentivizedComplited -= GiveReward;
		GMHZ_Show.IncentivizedComplited += GiveReward;
		GMHZ_Show.Instance.ShowIncentivized();
	}

	void Update()
	{
		earnButton.interactable = GMHZ_Show.IncentivizedAvailable;
	}
}
