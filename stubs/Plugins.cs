// Plain stand-ins for the maker's plug-ins and their servers: the ad plug-in (GMHZ_Show, with the
// FyberPlugin namespace it ships), the daily-reward plug-in and the DLC downloader. No ad is
// fetched and nothing is downloaded.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GMHZ_Show
{
    public static GMHZ_Show Instance { get; } = new GMHZ_Show();

    /// <summary>Whether a rewarded ad is ready; the stand-in always has one unless a caller says otherwise.</summary>
    public static bool IncentivizedAvailable = true;

    /// <summary>Raised when a rewarded ad shown by ShowIncentivized has been watched to the end.</summary>
    public static event Action IncentivizedComplited;

    public int interstitialsShown;

    public void ShowIncentivized()
    {
        if (!IncentivizedAvailable) return;
        Debug.Log("Rewarded ad shown");
        IncentivizedComplited?.Invoke();
    }

    public void ShowNow()
    {
        interstitialsShown++;
        Debug.Log("Interstitial ad shown");
    }
}

namespace FyberPlugin
{
    static class FyberSettings { }
}

namespace GM.Plugins.DailyReward
{
    public class DailyRewardScript
    {
        public static DailyRewardScript instance { get; } = new DailyRewardScript();
        public bool showAtStart;
    }
}

namespace DLCSystem
{
    public class DLCManager : MonoBehaviour
    {
        /// <summary>Loads the scene as if its bundle were already downloaded, then calls onLoaded.</summary>
        public void LoadSceneFromDLC(string sceneName, Action onLoaded)
        {
            Debug.Log("DLC scene " + sceneName + " ready");
            SceneManager.LoadScene(sceneName);
            onLoaded?.Invoke();
        }
    }
}
