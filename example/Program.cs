// Plays Unity's part: registers the scenes, loads the first level through the game's own
// Loading.LoadLevel and plays a short mission the way a player would, printing what the game's
// code computed. Saves go to Application.persistentDataPath (UNITY_PERSISTENT_DATA_PATH).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
    static void Show(string what, object value) => Console.WriteLine("  >> " + what + ": " + value);

    static readonly Dictionary<string, Action> jobs = new Dictionary<string, Action>
    {
        ["mission"] = PlayMission,
        ["next"] = NextRestartMenu,
        ["lose"] = Lose,
        ["damage"] = DamageAndRepair,
        ["mud"] = Mud,
        ["profile"] = Profile,
        ["menu"] = MenuAndAds,
        ["tutorial"] = Tutorial,
        ["helpers"] = Helpers,
    };

    /// <summary>dotnet run --project example [job]; the job is "mission" when none is named.</summary>
    public static int Main(string[] args)
    {
        var job = args.Length > 0 ? args[0] : "mission";
        if (!jobs.TryGetValue(job, out var play))
        {
            Console.WriteLine("jobs: " + string.Join(", ", jobs.Keys));
            return 1;
        }
        Scenes.RegisterAll();
        Show("saves in", Application.persistentDataPath);
        play();
        return 0;
    }

    /// <summary>Loads the level of the current pack and waits out the 2 s hold.</summary>
    static GameManager StartLevel()
    {
        Loading.LoadLevel(Resources.Load<LevelPackInformation>("Data/level_pack_information").levelPackInfo[PlayerData.missionPack].SceneName);
        Host.Run(2.1f);
        Show("playing", Mission());
        return GameManager.instance;
    }

    static string Mission() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + ", "
        + (GameManager.instance ? GameManager.instance.taskController.currentTask.name + ", car at " + Player.Car.transform.position : "no level")
        + ", timeScale " + Time.timeScale;

    static void Finish()
    {
        Player.Enter(GameManager.instance.taskController.currentTask.pathPoints.Last().gameObject);
        var subpack = PlayerData.levelPackInformation.CurrentLevelPackInfo.CurrentLevelSubpackInfo;
        Show("finished: missionLevel", PlayerData.missionLevel + ", currentHighestLevel " + subpack.currentHighestLevel + " of " + subpack.highestLevel
            + ", packs available " + string.Join("/", PlayerData.levelPackInformation.levelPackInfo.Select(p => p.isAvailable)));
    }

    static void NextRestartMenu()
    {
        StartLevel();
        Finish();
        Player.Click("NextLevelButton");
        Show("after NextLevel", Mission());
        GameManager.instance.Restart();
        Show("after Restart", Mission());
        Host.Run(2.1f);
        Finish();
        Player.Click("NextLevelButton");
        Show("NextLevel after the last level", Mission() + ", isLoadedFromGame " + PlayerData.isLoadedFromGame);
        // The player picks the first level of the next pack, which is a DLC.
        PlayerData.missionLevel = 0;
        StartLevel();
        PlayerData.missionPack = 1;
        var back = Loading.Instance.Back;
        GameManager.instance.Restart();
        Show("Restart on the DLC pack", Mission() + ", loading backdrop was shown " + back.activeSelf);
    }

    static void Lose()
    {
        var gm = StartLevel();
        Player.Enter(Scenes.Find("Water"));
        Show("in the water", "GUI shown " + gm.commonGUI.activeSelf + ", cameraChangeCount " + Object.FindObjectOfType<RCCCamManager>().cameraChangeCount
            + ", lose screen " + gm.lose_screen.activeSelf);
        Host.Run(2.1f);
        ShowLoss(gm);
        gm.Restart();
        gm = GameManager.instance;
        Host.Run(2.1f);
        Player.Drive(25, 1);
        Player.Hit(new Vector3(0, 0, 3));
        Show("hit the front at " + Player.Car.GetComponent<RCC_CarControllerV3>().speed + " km/h", "engine "
            + PlayerData.carDamageInfo.infoCarDamage.First(c => c.carType == PlayerData.carInformation.currentCar.type).carParts[0].ConditonalParts
            + ", lose screen " + gm.lose_screen.activeSelf);
        Host.Run(2.1f);
        ShowLoss(gm);
    }

    static void ShowLoss(GameManager gm) =>
        Show("lost", "\"" + gm.loseText.text + "\", timeScale " + Time.timeScale + ", lose screen " + gm.lose_screen.activeSelf
            + ", sound " + AudioManager.instance.source.playedClip.name + ", restart clickable " + Scenes.Find("RestartButton").GetComponent<UnityEngine.UI.Button>().interactable);

    static string Route() => string.Join(" -> ", NavigationController.Instance.currentPath.Select(p => p.name));

    static void PlayMission()
    {
        var packs = Resources.Load<LevelPackInformation>("Data/level_pack_information");
        Loading.LoadLevel(packs.levelPackInfo[PlayerData.missionPack].SceneName);
        var gm = GameManager.instance;
        var rcc = Player.Car.GetComponent<RCC_CarControllerV3>();
        var task = gm.taskController.currentTask;
        Show("scene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + ", mission " + task.name);
        Show("car", PlayerData.carInformation.currentCar.type + " at " + Player.Car.transform.position
            + ", first path point " + task.pathPoints[0].position + ", floor y " + gm.playerCar.FloorTransform.position.y);
        Show("engineTorque / brakeTorque", rcc.engineTorque + " / " + rcc.brakeTorque);
        Show("camera follows", Camera.main.GetComponent<RCCCarCamera>().playerCar.name);

        Host.Step();
        Show("route", Route());
        Show("arrow under", NavigationController.Instance.arrow.transform.parent.name);

        Player.Drive(10, 1);
        Host.Run(1);
        Show("speed during the 2 s hold", rcc.speed + " km/h, brakeInput " + rcc.brakeInput);
        Host.Run(1.1f);
        Player.Drive(10, 1);
        Host.Step();
        Show("speed after the hold", rcc.speed + " km/h");

        Player.Car.GetComponent<CarDamageSystem>().DamagePartAction += (part, condition, message) =>
            Show("hit " + part, "condition " + condition + ", HUD colour " + Scenes.Find(part.ToString()).GetComponent<UnityEngine.UI.Image>().color);
        Player.Hit(new Vector3(-2, 0, 2));
        Show("front-left wheel condition", rcc.FrontLeftWheelCollider.conditionPart + ", damage message shown " + Scenes.Find("DamageMessage").activeSelf);
        var saved = PlayerData.carDamageInfo.infoCarDamage.First(c => c.carType == PlayerData.carInformation.currentCar.type);
        Show("PlayerData damage", string.Join(", ", saved.carParts.Select(p => p.NamePart + " " + p.ConditonalParts)));

        Player.Reach(Scenes.Find("N1"));
        Show("route after N1", Route());
        Player.Reach(Scenes.Find("N2"));
        Show("arrow after N2", NavigationController.Instance.arrow ? "shown" : "gone");

        Player.Enter(task.pathPoints.Last().gameObject);
        var subpack = PlayerData.levelPackInformation.CurrentLevelPackInfo.CurrentLevelSubpackInfo;
        Show("win: missionLevel", PlayerData.missionLevel + ", currentHighestLevel " + subpack.currentHighestLevel
            + ", timeScale " + Time.timeScale + ", sound " + AudioManager.instance.source.playedClip.name);
        Show("saved files", string.Join(", ", Directory.GetFiles(Application.persistentDataPath).Select(Path.GetFileName).OrderBy(n => n)));
    }

    static string Parts(CarType type) => string.Join(", ", PlayerData.carDamageInfo.infoCarDamage.First(c => c.carType == type).carParts.Select(p => p.NamePart + " " + p.ConditonalParts));

    static void DamageAndRepair()
    {
        StartLevel();
        var rcc = Player.Car.GetComponent<RCC_CarControllerV3>();
        Player.Car.GetComponent<CarDamageSystem>().DamagePartAction += (part, condition, message) =>
            Show("  " + part, "condition " + condition + ", HUD colour " + Scenes.Find(part.ToString()).GetComponent<UnityEngine.UI.Image>().color);
        Player.Drive(10, 1);
        foreach (var (side, point) in new[] { ("front", new Vector3(0, 0, 3)), ("front-left", new Vector3(-2, 0, 2)), ("front-right", new Vector3(2, 0, 2)),
            ("back-left", new Vector3(-2, 0, -2)), ("back-right", new Vector3(2, 0, -2)) })
        {
            Show("hit " + side, rcc.speed + " km/h");
            Player.Hit(point);
        }
        Show("wheels", string.Join(", ", Player.Car.GetComponentsInChildren<RCC_WheelCollider>().Select(w => w.name + " " + w.conditionPart)));
        Show("engine", "maxspeed " + rcc.maxspeed + ", effects on: " + string.Join(", ", new[] { "Fire", "BlackSmoke", "WhiteSmoke" }.Where(e => Player.Car.transform.Find("Engine/Explosions/" + e).gameObject.activeSelf)));
        var message = Scenes.Find("DamageMessage");
        Show("damage message", message.activeSelf);
        Host.Run(3.1f);
        Show("damage message 3 s later", message.activeSelf);
        var type = PlayerData.carInformation.currentCar.type;
        Show("PlayerData damage", Parts(type));

        GameManager.instance.Restart();
        Host.Step();
        Show("after Restart, wheels", string.Join(", ", Player.Car.GetComponentsInChildren<RCC_WheelCollider>().Select(w => w.name + " " + w.conditionPart)));

        var info = PlayerData.carDamageInfo;
        Show("repair: missing points", info.ConditionDamageCar(type) + ", cost " + info.CostRepear(type) + ", worst part's damage " + info.FindMaxDamagePart(type));
        info.RepearCar(type);
        Show("after RepearCar", Parts(type) + "; cost now " + info.CostRepear(type));
        Player.Car.GetComponent<CarDamageSystem>().RepearAllPart();
        Show("after RepearAllPart, wheels", string.Join(", ", Player.Car.GetComponentsInChildren<RCC_WheelCollider>().Select(w => w.name + " " + w.conditionPart)));
    }

    static void Mud()
    {
        UnityEngine.Random.InitState(2);
        var gm = StartLevel();
        var rcc = Player.Car.GetComponent<RCC_CarControllerV3>();
        var offroad = Player.Car.GetComponent<OffroadCarController>();
        var particles = offroad.dirtParaicles;
        string State() => "inDirt " + offroad.inDirt + ", engineTorque " + rcc.engineTorque + ", maxspeed " + rcc.maxspeed + ", gears " + rcc.totalGears
            + ", wheel brake " + rcc.FrontLeftWheelCollider.wheelCollider.brakeTorque + ", friction " + rcc.FrontLeftWheelCollider.forwardFrictionCurve.stiffness
            + "/" + rcc.FrontLeftWheelCollider.sidewaysFrictionCurve.stiffness + ", speed " + rcc.speed;
        string Effects() => "particles " + string.Join("/", particles.Select(p => p.enableEmission + " rate " + p.emissionRate)) + ", mud sound " + gm.MudAudioSource.isPlaying
            + ", dirt image alpha " + gm.DirtImage.color.a + ", splash " + gm.SplashAudioSource.isPlaying;
        Show("before the mud", State());
        Player.Drive(5, 1);
        Player.Reach(Scenes.Find("Mud"));
        Host.Step();
        Show("in mud at 18 km/h", State());
        Show("effects", Effects());
        Host.Run(0.3f);
        Show("0.3 s later", Effects());
        Host.Run(1);
        Show("1.3 s later", Effects());
        Host.Run(1.1f);
        Show("2.4 s later", Effects());

        Player.Click("LowOff");
        Player.Drive(2, 1);
        Host.Step();
        Show("low gear in mud", State() + "; LowOn shown " + gm.lowOnButton.activeSelf);
        Player.Click("DiffLockOff");
        Show("diff lock", rcc.difflock + ", biasedWheelTorque " + rcc.biasedWheelTorque + ", DiffLockOn shown " + gm.diffLockOnButton.activeSelf);
        Player.Drive(0, 0);
        Host.Step();
        Show("stopped in mud", Effects());

        Player.Drive(5, 1);
        Player.Exit(Scenes.Find("Mud"));
        Player.Click("LowOn");
        Host.Step();
        Show("out of mud, normal gear", State());
        Show("effects", Effects());
    }

    static string SaveFile(string name) => Path.Combine(Application.persistentDataPath, name);

    static void Launch(string what)
    {
        bool first = !File.Exists(SaveFile("PlayerPrefs.json"));
        Host.Reset();
        Loading.LoadLevel("Menu");
        Host.Step();
        var car = PlayerData.carInformation.currentCar;
        Show(what + (first ? " (first launch)" : ""), "gold " + PlayerData.Gold + ", steering " + PlayerData.steeringType
            + ", daily reward at start " + GM.Plugins.DailyReward.DailyRewardScript.instance.showAtStart + ", " + car.type + " engine upgrade " + car.EngineUpgrade
            + ", packs available " + string.Join("/", PlayerData.levelPackInformation.levelPackInfo.Select(p => p.isAvailable))
            + ", damage entries " + PlayerData.carDamageInfo.infoCarDamage.Count + ", " + Parts(car.type));
        Show("files", string.Join(", ", Directory.GetFiles(Application.persistentDataPath).Select(Path.GetFileName).OrderBy(n => n)));
    }

    static void Profile()
    {
        Launch("launch");
        PlayerData.OnGoldChanged += () => Show("OnGoldChanged", PlayerData.Gold);
        PlayerData.Gold += 500;
        PlayerData.carInformation.currentCar.EngineUpgrade = 3;
        PlayerData.levelPackInformation.levelPackInfo[1].isAvailable = true;
        PlayerData.carDamageInfo.infoCarDamage[0].carParts[2].ConditonalParts = 70;
        PlayerData.instance.SetSteeringType(3);
        Launch("next launch");
        File.WriteAllText(SaveFile("playerDatav0_1.dat"), "not json");
        Launch("launch with an unreadable playerDatav0_1.dat");
        Show("playerDatav0_1.dat now starts with", File.ReadAllText(SaveFile("playerDatav0_1.dat")).Substring(0, 30));
        PlayerData.instance.ClearData();
        Show("after ClearData", "engine upgrade " + PlayerData.carInformation.currentCar.EngineUpgrade + ", packs available "
            + string.Join("/", PlayerData.levelPackInformation.levelPackInfo.Select(p => p.isAvailable)));
    }

    static string Bars() => string.Join(", ", new[] { "EngineBar", "BrakesBar", "TiresBar" }.Select(n => Scenes.Find(n).GetComponent<UnityEngine.UI.Image>())
        .Select(i => i.name + " " + i.fillAmount.ToString("0.00") + " " + i.color));

    static void MenuAndAds()
    {
        Loading.LoadLevel("Menu");
        Host.Step();
        var subpack = PlayerData.levelPackInformation.CurrentLevelPackInfo.CurrentLevelSubpackInfo;
        Show("level buttons (" + subpack.currentHighestLevel + " of " + subpack.highestLevel + " finished)", string.Join(", ", Object.FindObjectsOfType<ButtonLevel>()
            .Select(b => b.name + " '" + b.LevelText.text + "' " + (b.Opened ? "open" : "locked") + " " + b.img.sprite.name + " clickable " + b.btn.interactable)));
        Player.Click("Garage");
        Show("upgrade bars", Bars());
        PlayerData.carInformation.currentCar.SteerUpgrade = 10;
        Player.Click("Garage");
        Show("upgrade bars, tires at 10", Bars());

        var money = Scenes.Find("Money").GetComponent<UnityEngine.UI.Text>();
        Show("gold", PlayerData.Gold);
        Player.Click("EarnButton");
        Show("rewarded ad watched: gold", PlayerData.Gold + ", money text " + money.text);
        GMHZ_Show.IncentivizedAvailable = false;
        Host.Step();
        Show("no ad ready: EarnButton clickable", Scenes.Find("EarnButton").GetComponent<UnityEngine.UI.Button>().interactable);
        GMHZ_Show.IncentivizedAvailable = true;

        var gm = StartLevel();
        var doubleReward = Scenes.Find("DoubleReward");
        Player.Click("DoubleReward");
        Show("DoubleReward: gold", PlayerData.Gold + ", text " + doubleReward.GetComponent<DoubleReward>().rewardText.text + ", shown " + doubleReward.activeSelf);
        GMHZ_Show.Instance.ShowIncentivized();
        Show("another ad: gold", PlayerData.Gold);
        Player.Click("ShowAdButton");
        Show("interstitials shown", GMHZ_Show.Instance.interstitialsShown);

        var audio = AudioManager.instance;
        audio.PlaySound("win");
        audio.PlaySound("fail");
        Show("PlaySound win then fail", audio.source.playedClip.name + ", volume " + audio.source.volume + ", playing " + audio.source.isPlaying);
        Host.Run(1.1f);
        audio.PlaySoundClip("fail", true);
        Host.Run(3);
        Show("looped fail 3 s later", "playing " + audio.source.isPlaying + ", loop " + audio.source.loop);
        audio.StopSoundClip();
        Show("stopped", audio.source.isPlaying);

        var blink = Scenes.Find("NextLevelButton");
        var image = blink.GetComponent<UnityEngine.UI.Image>();
        gm.Pause();
        for (int i = 0; i < 5; i++)
        {
            Show("blinking button while paused at " + Time.unscaledTime.ToString("0.00") + " s", "alpha " + image.color.a.ToString("0.00") + ", scale " + blink.transform.localScale.x.ToString("0.00"));
            Host.Run(0.5f);
        }
    }

    static void Tutorial()
    {
        StartLevel();
        var section = TutorController.instance.sections[0];
        var text = Scenes.Find("TutorialText").GetComponent<UnityEngine.UI.Text>();
        var rcc = Player.Car.GetComponent<RCC_CarControllerV3>();
        string Panels() => string.Join(", ", section.StepsTutor.Select(s => s.Name + (s.GameObjectCanvas.activeSelf ? " shown" : " hidden")));
        Player.Reach(section.PositionStart.gameObject);
        Show("entered " + section.NameSection + " start", section.SectionGameObjects[0].name + " shown " + section.SectionGameObjects[0].activeSelf + ", text '" + text.text + "', " + Panels());
        Scenes.Find("TutorialTireSlider").GetComponent<UnityEngine.UI.Scrollbar>().value = 0.25f;
        Host.Step();
        Show("tire slider at 0.25", "car's slider " + Object.FindObjectOfType<RCC_MobileButtons>().tireReleaseScrollbar.value + ", text '" + text.text + "', " + Panels());
        Host.Step(2);
        Player.Drive(10, 1);
        Host.Step();
        Show("winch lesson: car speed", rcc.speed + " km/h, held " + (Player.Car.GetComponent<TutorialPosition>() != null));
        WinchLogic.instance.AttackTree();
        Show("winch hooked the tree", "text '" + text.text + "', " + Panels());
        Player.Reach(Scenes.Find("WinchEndZone"));
        Player.Drive(10, 1);
        Host.Step();
        Show("reached the end zone", "text '" + text.text + "', car speed " + rcc.speed + " km/h, held " + (Player.Car.GetComponent<TutorialPosition>() != null));
    }

    static void Helpers()
    {
        var gm = StartLevel();
        var marker = Scenes.Find("TargetMarker");
        Player.Reach(marker);
        Show("PlayerCloseToTarget: inside, mesh shown", marker.GetComponent<MeshRenderer>().enabled);
        Player.Exit(marker);
        Show("left, mesh shown", marker.GetComponent<MeshRenderer>().enabled);
        var arrow = Scenes.Find("TutorialArrow").GetComponent<LockAtButton>();
        Show("LockAtButton faces", arrow.transform.forward + " toward " + (arrow.target.position - arrow.transform.position).normalized);
        gm.Pause();
        Show("Pause: timeScale", Time.timeScale);
        Player.Click("PlayButton");
        Show("PlayGame.Play: timeScale", Time.timeScale);
        Scenes.Find("Rock").SendMessage("Find");
        Show("FindMin made", Scenes.Find("Rock_Ymin").transform.position);
        var rateUs = ScriptableObject.CreateInstance<RateUsData>();
        JsonUtility.FromJsonOverwrite("{\"iD_iOS\":\"000000000\",\"Bundle_ID_Android\":\"com.example.truck\",\"E_Mail\":\"support@example.com\"}", rateUs);
        Show("RateUsData", rateUs.Get_iD_iOS() + ", " + rateUs.Get_Bundle_ID_Android() + ", " + rateUs.Get_E_Mail());
        gm.TeleportToFinish();
        Show("TeleportToFinish: car at", Player.Car.transform.position);
        gm.UpdateRotation(Scenes.Find("N3").transform);
        Show("UpdateRotation to N3: car forward", Player.Car.transform.forward + ", camera forward " + Camera.main.transform.forward);
        gm.ResetCameraWiew();
        Show("ResetCameraWiew: camera at", Camera.main.transform.position);
        foreach (var type in new[] { 1, 2, 3 })
        {
            gm.SetStereringType(type);
            Show("SetStereringType " + type, "steering wheel " + RCC_Settings.instance.useSteeringWheelForSteering + ", accelerometer " + RCC_Settings.instance.useAccelerometerForSteering);
        }
        gm.DeleteAll();
        Show("DeleteAll: GoldCurrent kept", PlayerPrefs.HasKey("GoldCurrent"));
    }
}
