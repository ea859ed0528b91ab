/*
 * Each test drives the whole program through the EngineTest helpers and keeps one save folder
 * across relaunches. Launch restarts the host into the menu, so a second Launch reads back
 * whatever the first one wrote. The tests check several behaviours: that the profile survives a
 * relaunch, that a corrupt save is recovered, the first-launch flag for the daily reward, and ad
 * payouts on the menu and level screens. They also cover the garage upgrade bars, which level
 * buttons are open, the audio one-shot and loop rules, and the blinking button's timing during a
 * pause.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Profile, daily reward, ads, upgrade bars, level buttons, sounds, blinking button.</summary>
public class ProfileTests : EngineTest
{
    /// <summary>A fresh start of the program on the same save folder, into the menu.</summary>
    static void Launch()
    {
        // The reset is followed by loading Menu and one Step, so the menu's start-up code has run
        // before any assertion reads PlayerData or the scene.
        Host.Reset();
        Loading.LoadLevel("Menu");
        Host.Step();
    }

    /// <summary>
    /// Joins a file name onto the saves folder that EngineTest provides.
    /// </summary>
    string Save(string name) => Path.Combine(saves, name);

    [Fact]
    public void ANewProfileIsWrittenWithDefaultsAndTheNextLaunchRestoresItUntilCleared()
    {
        Launch();
        // A first launch on an empty folder must create all three files, and gold starts at 100500
        // only in a debug build.
        Assert.All(new[] { "PlayerPrefs.json", "playerDatav0_1.dat", "playerInfoPartCar.json" }, f => Assert.True(File.Exists(Save(f))));
        Assert.Equal(Debug.isDebugBuild ? 100500 : 0, PlayerData.Gold);
        var saved = JsonUtility.FromJson<PlayerDataInfoCar>(File.ReadAllText(Save("playerInfoPartCar.json")));
        // The damage file holds one entry for each CarType value.
        Assert.Equal(Enum.GetValues(typeof(CarType)).Length, saved.infoCarDamage.Length);

        // raised counts OnGoldChanged events, so a single += on Gold must fire the event exactly
        // once.
        int raised = 0;
        PlayerData.OnGoldChanged += () => raised++;
        PlayerData.Gold += 500;
        Assert.Equal(1, raised);
        PlayerData.carInformation.currentCar.EngineUpgrade = 3;
        PlayerData.levelPackInformation.levelPackInfo[1].isAvailable = true;
        PlayerData.carDamageInfo.infoCarDamage[0].carParts[2].ConditonalParts = 70;
        PlayerData.instance.SetSteeringType(3);

        // The relaunch must bring back every value changed above, from the gold and steering type
        // down to the condition of one car part.
        Launch();
        Assert.Equal((Debug.isDebugBuild ? 100500 : 0) + 500, PlayerData.Gold);
        Assert.Equal(3, PlayerData.steeringType);
        Assert.Equal(3, PlayerData.carInformation.currentCar.EngineUpgrade);
        Assert.True(PlayerData.levelPackInformation.levelPackInfo[1].isAvailable);
        Assert.Equal(70, PlayerData.carDamageInfo.infoCarDamage[0].carParts[2].ConditonalParts);

        // ClearData resets the in-memory profile at once: engine upgrade back to 0 and pack 1
        // locked again.
        PlayerData.instance.ClearData();
        Assert.Equal(0, PlayerData.carInformation.currentCar.EngineUpgrade);
        Assert.False(PlayerData.levelPackInformation.levelPackInfo[1].isAvailable);
    }

    [Fact]
    public void AnUnreadableSaveIsReportedAndWrittenAgainFromMemory()
    {
        Launch();
        // Only the main save is corrupted. The relaunch must log the message to the console and
        // write the file again from memory, which holds two level packs.
        File.WriteAllText(Save("playerDatav0_1.dat"), "not json");
        var log = new StringWriter();
        var console = Console.Out;
        // Console output is captured for the relaunch, and the finally block restores it even if
        // Launch throws, so later tests print normally.
        Console.SetOut(log);
        try { Launch(); }
        finally { Console.SetOut(console); }
        Assert.Contains("Save file could not be read.", log.ToString());
        Assert.Equal(2, JsonUtility.FromJson<GameData>(File.ReadAllText(Save("playerDatav0_1.dat"))).levelPackInfo.Length);
    }

    [Fact]
    public void TheDailyRewardIsSkippedOnlyOnTheFirstLaunch()
    {
        // The same instance is checked after each launch: the flag is false on the first launch of
        // a fresh save and true on the second and third.
        var reward = GM.Plugins.DailyReward.DailyRewardScript.instance;
        Launch();
        Assert.False(reward.showAtStart);
        Launch();
        Assert.True(reward.showAtStart);
        Launch();
        Assert.True(reward.showAtStart);
    }

    [Fact]
    public void RewardedAdsPayOnceButtonsFollowTheAdAndTheInterstitialShows()
    {
        Launch();
        int gold = PlayerData.Gold;
        // An ad that does not complete leaves no second payout for the next one.
        GMHZ_Show.IncentivizedAvailable = false;
        Player.Click("EarnButton");
        GMHZ_Show.IncentivizedAvailable = true;
        Player.Click("EarnButton");
        // The completed ad pays 1100 once, not twice, and the Money label must show the same
        // total.
        Assert.Equal(gold + 1100, PlayerData.Gold);
        Assert.Equal((gold + 1100).ToString(), Scenes.Find("Money").GetComponent<Text>().text);
        GMHZ_Show.IncentivizedAvailable = false;
        // One Step after availability turns false is enough for EarnButton to become
        // non-interactive.
        Host.Step();
        Assert.False(Scenes.Find("EarnButton").GetComponent<Button>().interactable);

        var gm = StartLevel();
        gold = PlayerData.Gold;
        var doubleReward = Scenes.Find("DoubleReward").GetComponent<DoubleReward>();
        // Ads are still unavailable here, so both clicks pay nothing. A later completed
        // ShowIncentivized then pays reward once, the label shows twice the reward, and the panel
        // hides.
        Player.Click("DoubleReward");
        Player.Click("DoubleReward");
        Assert.Equal(gold, PlayerData.Gold);
        GMHZ_Show.IncentivizedAvailable = true;
        GMHZ_Show.Instance.ShowIncentivized();
        Assert.Equal(gold + doubleReward.reward, PlayerData.Gold);
        Assert.Equal((doubleReward.reward * 2).ToString(), doubleReward.rewardText.text);
        Assert.False(doubleReward.gameObject.activeSelf);

        int shown = GMHZ_Show.Instance.interstitialsShown;
        // Each press of ShowAdButton adds one to the interstitial count.
        Player.Click("ShowAdButton");
        Assert.Equal(shown + 1, GMHZ_Show.Instance.interstitialsShown);

        // An unfinished ad on a screen that is gone pays that screen nothing when a later ad completes.
        StartLevel();
        GMHZ_Show.IncentivizedAvailable = false;
        Player.Click("DoubleReward");
        GMHZ_Show.IncentivizedAvailable = true;
        GameManager.instance.Menu();
        Host.Step();
        gold = PlayerData.Gold;
        // Exactly 1100 is paid, with none of the DoubleReward screen's reward added.
        Player.Click("EarnButton");
        Assert.Equal(gold + 1100, PlayerData.Gold);
    }

    [Fact]
    public void UpgradeBarsFillByLevelAndAreFullInTheUnusedColourFromLevel10()
    {
        Launch();
        var car = MenuController.instance.upgradeController.plCar;
        // Per the assertions, a bar fills to (level + 1) / 11 and is green: engine level 9 gives
        // 10/11, and untouched brakes at 0 give 1/11. Steer upgrade 10 shows on TiresBar as full
        // and grey.
        car.EngineUpgrade = 9;
        car.SteerUpgrade = 10;
        Player.Click("Garage");
        Image Bar(string name) => Scenes.Find(name).GetComponent<Image>();
        Assert.Equal(10f / 11, Bar("EngineBar").fillAmount, 4);
        Assert.Equal(1f / 11, Bar("BrakesBar").fillAmount, 4);
        Assert.Equal(new Color(0, 1, 0), Bar("EngineBar").color);
        Assert.Equal(1, Bar("TiresBar").fillAmount);
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f), Bar("TiresBar").color);
    }

    [Fact]
    public void TheMenuOpensLevelButtonsUpToTheNextUnfinishedLevel()
    {
        Launch();
        ButtonLevel[] Buttons() => UnityEngine.Object.FindObjectsOfType<ButtonLevel>();
        // A fresh profile shows buttons 1 and 2, and only the first is open, which means
        // interactable, text enabled and the level_open sprite.
        Assert.Equal(new[] { "1", "2" }, Buttons().Select(b => b.name + "").ToArray());
        Assert.Equal(new[] { "1", "2" }, Buttons().Select(b => b.LevelText.text).ToArray());
        Assert.Equal(new[] { true, false }, Buttons().Select(b => b.btn.interactable && b.LevelText.enabled && b.img.sprite.name == "level_open").ToArray());

        var gm = StartLevel();
        // Entering the last path point of the current task finishes level 1, and back in the menu
        // every button reports Opened.
        Player.Enter(gm.taskController.currentTask.pathPoints.Last().gameObject);
        gm.Menu();
        Host.Step();
        Assert.All(Buttons(), b => Assert.True(b.Opened));
    }

    [Fact]
    public void OneShotsAreIgnoredWhilePlayingAndALoopPlaysUntilStopped()
    {
        StartLevel();
        var audio = AudioManager.instance;
        // Volume is lowered first so the assertion can show that PlaySound sets it back to 1.
        audio.source.volume = 0.3f;
        audio.PlaySound("win");
        // fail is ignored while win is still playing, but it is accepted after 1.1 s.
        audio.PlaySound("fail");
        Assert.Equal("win", audio.source.playedClip.name);
        Assert.Equal(1, audio.source.volume);
        Host.Run(1.1f);
        audio.PlaySound("fail");
        Assert.Equal("fail", audio.source.playedClip.name);

        Host.Run(1.1f);
        // A looped clip keeps playing past 3 s, and StopSoundClip both stops it and clears loop.
        audio.PlaySoundClip("win", true);
        Host.Run(3);
        Assert.True(audio.source.isPlaying);
        audio.StopSoundClip();
        Assert.False(audio.source.isPlaying || audio.source.loop);
    }

    [Fact]
    public void TheBlinkingButtonPulsesInRealTimeWhilePausedAndRestartsOnEnable()
    {
        var gm = StartLevel();
        var button = Scenes.Find("NextLevelButton");
        var blink = button.GetComponent<BlinckButton>();
        gm.Pause();
        // The pause stops game time, so the pulse must advance on real time for the 0.5 s run to
        // change anything.
        Host.Run(0.5f);
        // Steps of 0.05 s wait for whole frames, so fewer than ten have passed.
        float timer = 1 / button.GetComponent<Image>().color.a - 1;
        Assert.InRange(timer, 0.3f, 0.5f);
        // Scale falls linearly from maxScale toward minScale as the timer grows.
        Assert.Equal(blink.maxScale - (blink.maxScale - blink.minScale) * timer, button.transform.localScale.x, 3);

        // Disabling and enabling the button restarts the pulse at full alpha and maxScale.
        button.SetActive(false);
        button.SetActive(true);
        Assert.Equal(1, button.GetComponent<Image>().color.a);
        Assert.Equal(blink.maxScale, button.transform.localScale.x);
    }
}
