// The host's part: what Unity's scene files and prefabs would hold. Each builder makes a scene's
// objects and sets their fields the way a scene file sets them (private serialized fields
// included); Unity then wakes them up. Art and sound are blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Builds every scene and car prefab the example plays, setting fields by name; objects are looked
/// up again later through Find by the names given here.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Only the ground uses this layer; BuildGameManager turns it into the mask 1 &lt;&lt; 8 = 256
    /// for layerSpawn.
    /// </summary>
    public const int SpawnLayer = 8;

    /// <summary>Registers "Menu", every level scene of Data/level_pack_information and the car prefabs.</summary>
    public static void RegisterAll()
    {
        Host.RegisterScene("Menu", BuildMenu);
        foreach (var pack in Resources.Load<LevelPackInformation>("Data/level_pack_information").levelPackInfo)
            Host.RegisterScene(pack.SceneName, BuildLevel);
        // Each foreach iteration has its own variable, so every prefab closure builds its own
        // type: "Cars/Truck" builds a Truck, "Cars/Pickup" a Pickup.
        foreach (CarType type in Enum.GetValues(typeof(CarType)))
            Host.RegisterPrefab("Cars/" + type, () => BuildCar(type));
    }

    /// <summary>The first object of that name in the scene.</summary>
    public static GameObject Find(string name) =>
        Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == name)?.gameObject;

    /// <summary>Sets a field, private ones too, as a scene file does.</summary>
    public static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)!.SetValue(target, value);

    /// <summary>
    /// SetParent with worldPositionStays false keeps the local position just set as relative to the
    /// parent; with a null parent the object sits at the scene root, so local equals world.
    /// </summary>
    static GameObject Make(string name, Transform parent, Vector3 position = default, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Created with a RectTransform from the start, so UI components are laid out on the canvas.
    /// </summary>
    static T Ui<T>(string name, Transform parent, bool active = true) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// An Image gives the Button something to draw; the listener calls onClick through a lambda, so
    /// any Action, including a method group, can be passed.
    /// </summary>
    static Button ButtonFor(string name, Transform parent, Action onClick, bool active = true)
    {
        var button = Ui<Image>(name, parent, active).gameObject.AddComponent<Button>();
        button.onClick.AddListener(() => onClick());
        return button;
    }

    /// <summary>
    /// Returns the collider so callers can chain AddComponent on its gameObject; only the size is
    /// set and the centre stays at the object's origin.
    /// </summary>
    static BoxCollider Trigger(GameObject go, Vector3 size)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        return box;
    }

    /// <summary>
    /// Mono at 44100 samples per second, so 1 s makes 44100 samples and 0.5 s makes 22050; the cast
    /// drops any fraction.
    /// </summary>
    static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);

    static void MakePlayerData()
    {
        // A PlayerData is made only when PlayerData.instance is not set, so building the menu and
        // then a level never adds a second one.
        if (!PlayerData.instance) new GameObject("PlayerData").AddComponent<PlayerData>();
    }

    public static void BuildMenu()
    {
        MakePlayerData();
        var canvas = Make("Canvas", null).transform;

        var menu = new GameObject("MenuController");
        var controller = menu.AddComponent<MenuController>();
        controller.upgradeController = menu.AddComponent<UpgradeController>();
        // MenuController.Start instantiates one copy of this per level under levelButtonsParent;
        // the copy carries the open and closed sprites and a Label text child.
        controller.buttonLevelPrefab = Host.Prefab(() =>
        {
            var image = Ui<Image>("ButtonLevel", null);
            image.gameObject.AddComponent<Button>();
            var level = image.gameObject.AddComponent<ButtonLevel>();
            level.OpenLevel = Sprite.Create("level_open");
            level.ClosedLevel = Sprite.Create("level_closed");
            Ui<Text>("Label", image.transform);
            return image.gameObject;
        }).GetComponent<ButtonLevel>();
        controller.levelButtonsParent = Make("Levels", canvas).transform;

        // The three bars and the two colours are private fields, so they are set by name; Garage
        // calls ResetValue on the same ButtonUpdate.
        var upgrades = Ui<ButtonUpdate>("Upgrades", canvas);
        Set(upgrades, "stateEngineUpgradeImage", Ui<Image>("EngineBar", upgrades.transform));
        Set(upgrades, "stateBreaksUpgradeImage", Ui<Image>("BrakesBar", upgrades.transform));
        Set(upgrades, "stateTiresUpgradeImage", Ui<Image>("TiresBar", upgrades.transform));
        Set(upgrades, "useUpdateColor", new Color(0, 1, 0));
        Set(upgrades, "notusedUpdateColor", new Color(0.5f, 0.5f, 0.5f));
        Set(upgrades, "buttonUseUpdate", ButtonFor("Garage", canvas, upgrades.ResetValue));

        // The reward text sits under the button, while the money text is a sibling on the canvas.
        var earnButton = Ui<Button>("EarnButton", canvas).gameObject.AddComponent<EarnButton>();
        earnButton.rewardText = Ui<Text>("Reward", earnButton.transform);
        earnButton.moneyText = Ui<Text>("Money", canvas);
    }

    public static void BuildLevel()
    {
        MakePlayerData();

        // A 1 m thick box centred at y -0.5 puts its top face at y 0; 400 m square centred at z
        // 50, it covers x -200..200 and z -150..250, under every point below.
        var ground = Make("Ground", null, new Vector3(0, -0.5f, 50));
        ground.layer = SpawnLayer;
        ground.AddComponent<BoxCollider>().size = new Vector3(400, 1, 400);

        // The MainCamera tag lets Camera.main find it, and Program reads RCCCarCamera through
        // that.
        var camera = Make("Main Camera", null, new Vector3(0, 5, -10));
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<RCCCarCamera>();
        camera.AddComponent<RCCCamManager>();

        var canvas = Make("Canvas", null).transform;
        var mobileButtons = Make("MobileButtons", canvas).AddComponent<RCC_MobileButtons>();
        mobileButtons.tireReleaseScrollbar = Ui<Scrollbar>("TireRelease", mobileButtons.transform);
        // The tire slider starts at its full value of 1.
        mobileButtons.tireReleaseScrollbar.value = 1;

        var audio = Make("AudioManager", null).AddComponent<AudioManager>();
        audio.source = audio.gameObject.AddComponent<AudioSource>();
        // Clip order in the array is win first, then fail.
        audio.clips = new[] { Clip("win", 1), Clip("fail", 1) };

        var loading = Make("Loading", canvas).AddComponent<Loading>();
        loading.Back = Make("Back", loading.transform, active: false);

        // Route graph: N0 - N1 - N2 is the short way; N0 - N3 - N4 - N2 the long one.
        var navigation = Make("Navigation", null).AddComponent<NavigationController>();
        // Link lengths: N0-N1 50 and N1-N2 50 make 100; N0-N3 is sqrt(40²+50²) ≈ 64.0, N3-N4 is
        // sqrt(0²+60²) = 60 and N4-N2 is sqrt(40²+10²) ≈ 41.2, about 165.3 in all.
        var points = new[] { (0, 0), (0, 50), (0, 100), (40, 50), (40, 110) }
            .Select((p, i) => Make("N" + i, navigation.transform, new Vector3(p.Item1, 0, p.Item2)).AddComponent<NavPoint>()).ToArray();
        // Each point gets an 8×4×8 trigger, so Player.Reach and Enter can fire on it.
        foreach (var point in points) Trigger(point.gameObject, new Vector3(8, 4, 8));
        // Each link is added in both directions, so the graph is undirected.
        void Link(int a, int b) { points[a].navLinks.Add(points[b]); points[b].navLinks.Add(points[a]); }
        // New lists must be in place before the Link calls on the next line, since assigning a
        // list afterwards would drop every link made so far.
        foreach (var point in points) point.navLinks = new List<NavPoint>();
        Link(0, 1); Link(1, 2); Link(0, 3); Link(3, 4); Link(4, 2);
        Set(navigation, "arrowPrefab", Host.Prefab(() =>
        {
            var arrow = new GameObject("Arrow");
            arrow.AddComponent<NavigationArrow>();
            return arrow;
        }));

        var tasks = Make("Tasks", null).AddComponent<TaskController>();
        // Starts hidden; TaskController.Init activates every object in gameGUI.
        var missionGui = Make("MissionGUI", canvas, active: false);
        tasks.gameGUI = new[] { missionGui };
        // Mission1 runs from (0,0,-5), facing +z, to N2's spot at (0,0,100); Mission2 starts
        // there, turned 90° to face +x, and ends at N4's spot at (40,0,110).
        tasks.tasks = new List<MissionTask>
        {
            Mission(tasks.transform, "Mission1", new Vector3(0, 0, -5), 0, new Vector3(0, 0, 100)),
            Mission(tasks.transform, "Mission2", new Vector3(0, 0, 100), 90, new Vector3(40, 0, 110)),
        };

        // The water box spans x -70..-50, y -2..0 and z 30..70, to the side of every route point.
        Trigger(Make("Water", null, new Vector3(-60, -1, 50)), new Vector3(20, 2, 40)).gameObject.AddComponent<GameOver>();
        // The mud spans x -5..5 and z 20..30, so a car driving from N0 to N1 crosses it.
        Trigger(Make("Mud", null, new Vector3(0, 0, 25)), new Vector3(10, 2, 10)).gameObject.AddComponent<DirtZone>();

        // The marker sits on N1's spot at (0,0,50) with a 6×4×6 trigger.
        var target = Make("TargetMarker", null, new Vector3(0, 0, 50));
        Trigger(target, new Vector3(6, 4, 6));
        target.AddComponent<MeshRenderer>();
        target.AddComponent<PlayerCloseToTarget>();

        var rock = Make("Rock", null, new Vector3(10, 0, 30));
        rock.AddComponent<FindMin>();
        Make("RockTop", rock.transform, new Vector3(0, 1, 0)).AddComponent<MeshRenderer>();
        // The base's bounds are 2×1.5×2 around its own origin, which lies 0.25 m below the rock,
        // so they reach from y -1.0 to 0.5 in the rock's space.
        Make("RockBase", rock.transform, new Vector3(0, -0.25f, 0)).AddComponent<MeshRenderer>().localBounds = new Bounds(Vector3.zero, new Vector3(2, 1.5f, 2));

        BuildHud(canvas);
        var tutor = BuildTutorial(canvas);
        // BuildGameManager takes the task, navigation and tutorial objects made above, so it runs
        // last.
        BuildGameManager(canvas, tasks, navigation, tutor);
    }

    /// <summary>
    /// The start point is turned by heading degrees about y, and the list order start-then-finish
    /// keeps MissionTask's rule that [0] is the start and the last point the finish.
    /// </summary>
    static MissionTask Mission(Transform parent, string name, Vector3 start, float heading, Vector3 finish)
    {
        var mission = Make(name, parent);
        var startPoint = Make("Start", mission.transform, start);
        startPoint.transform.eulerAngles = new Vector3(0, heading, 0);
        var finishPoint = Make("Finish", mission.transform, finish);
        Trigger(finishPoint, new Vector3(6, 4, 6));
        finishPoint.AddComponent<FinishMission>();
        return new MissionTask { name = name, pathPoints = new List<Transform> { startPoint.transform, finishPoint.transform } };
    }

    /// <summary>
    /// Set looks up a field named after each PartCarDamageEnum value, so DisplayConditionCar needs
    /// one field per name; the null-forgiving GetField throws NullReferenceException on a missing
    /// one.
    /// </summary>
    static void BuildHud(Transform canvas)
    {
        var hud = Ui<DisplayConditionCar>("HUD", canvas);
        // The damage message starts inactive; Program checks its activeSelf after the hit.
        Set(hud, "InfoMachineDamaged", Ui<Text>("DamageMessage", hud.transform, false));
        foreach (var part in Enum.GetNames(typeof(PartCarDamageEnum)))
            Set(hud, part, Ui<Image>(part, hud.transform));
        // Colours run from green for no damage through yellow-green, yellow and orange to red for
        // breakage.
        Set(hud, "NoDamageColor", new Color(0, 1, 0));
        Set(hud, "LowDamageColor", new Color(0.6f, 1, 0));
        Set(hud, "MidleDamageColor", new Color(1, 1, 0));
        Set(hud, "HardDamageColor", new Color(1, 0.5f, 0));
        Set(hud, "BreakageDamageColor", new Color(1, 0, 0));
    }

    /// <summary>One section: tire pressure, then the winch lesson, then the drive out.</summary>
    static TutorController BuildTutorial(Transform canvas)
    {
        var tutor = Make("Tutorial", null).AddComponent<TutorController>();
        // A 10×4×10 start zone at (-40,0,0); StartSection finds its section by comparing
        // PositionStart with this component.
        var start = Make("TutorialStart", tutor.transform, new Vector3(-40, 0, 0)).AddComponent<OnTutorialTriggerEnter>();
        Trigger(start.gameObject, new Vector3(10, 4, 10));
        // The tree starts hidden, and StartSection shows the section's objects through
        // ActivateGameObject(true).
        var tree = Make("Tree", tutor.transform, new Vector3(-40, 0, 20), false);
        var text = Ui<Text>("TutorialText", canvas);

        // Every step gets its own hidden panel with a Close button that does nothing, while all
        // steps share the one TutorialText.
        StepTutor Step(string name, string description, params GameObject[] objects)
        {
            var panel = Make(name + "Panel", canvas, active: false);
            var close = ButtonFor("Close", panel.transform, () => { });
            return new StepTutor { Name = name, Description = description, StepText = text, GameObjectCanvas = panel, GameObjectsStep = objects, CloseButton = close };
        }

        var tires = Make("TiresLesson", tutor.transform, active: false);
        var tiresLesson = tires.AddComponent<TutorTires>();
        var slider = Ui<Scrollbar>("TutorialTireSlider", canvas);
        slider.value = 1;
        Set(tiresLesson, "isNextStep", true);
        // Index 1 is the Winch step in the StepsTutor list below.
        Set(tiresLesson, "NextIndextutor", 1);
        Set(tiresLesson, "tireScrollbar", slider);

        var winch = Make("WinchLesson", tutor.transform, active: false);
        winch.AddComponent<TutorWinch>();

        // The drive-out zone is hidden at first, 8×4×8 at (-40,0,40), 20 m past the tree.
        var winchEnd = Make("WinchEndZone", tutor.transform, new Vector3(-40, 0, 40), false);
        Trigger(winchEnd, new Vector3(8, 4, 8));
        winchEnd.AddComponent<TutorWinchEnd>();

        var arrow = Ui<LockAtButton>("TutorialArrow", canvas);
        arrow.target = (RectTransform)Ui<Image>("TutorialTarget", canvas).transform;
        // The target is given a world position of (3,0,3).
        arrow.target.position = new Vector3(3, 0, 3);

        // "Done" passes no objects, so its params array is empty rather than null.
        tutor.sections = new List<SectionTutor>
        {
            new SectionTutor
            {
                NameSection = "Winch",
                PositionStart = start,
                SectionGameObjects = new[] { tree },
                StepsTutor = new List<StepTutor>
                {
                    Step("Tires", "Lower the tire pressure with the slider.", tires),
                    Step("Winch", "Hook the winch to the tree.", winch),
                    Step("DriveOut", "Pull yourself out and drive to the marker.", winchEnd),
                    Step("Done", "Well done!"),
                },
            },
        };
        return tutor;
    }

    static void BuildGameManager(Transform canvas, TaskController tasks, NavigationController navigation, TutorController tutor)
    {
        var gm = Make("GameManager", null).AddComponent<GameManager>();
        gm.taskController = tasks;
        gm.navigationController = navigation;
        gm.tutorialControler = tutor;
        gm.LodadScreen = Make("LoadingScreen", canvas, active: false).AddComponent<LoadingScreen>();
        // A mask of 1 << 8 = 256 selects only the ground's layer.
        Set(gm, "layerSpawn", (LayerMask)(1 << SpawnLayer));

        gm.commonGUI = Make("CommonGUI", canvas, active: false);
        gm.commonCarGUI = Make("CarGUI", canvas, active: false);
        var car = gm.commonCarGUI.transform;
        // Each on/off pair calls the same toggle method; the On button starts hidden and the Off
        // button shown.
        gm.lowOnButton = ButtonFor("LowOn", car, gm.LowGear, false).gameObject;
        gm.lowOffButton = ButtonFor("LowOff", car, gm.LowGear).gameObject;
        gm.diffLockOnButton = ButtonFor("DiffLockOn", car, gm.DiffLock, false).gameObject;
        gm.diffLockOffButton = ButtonFor("DiffLockOff", car, gm.DiffLock).gameObject;
        gm.missionInPauseText = Ui<Text>("MissionInPause", gm.commonGUI.transform);
        ButtonFor("PauseButton", gm.commonGUI.transform, gm.Pause);

        gm.DirtImage = Ui<Image>("DirtImage", canvas);
        // The dirt overlay starts fully transparent, with alpha 0.
        gm.DirtImage.color = new Color(1, 1, 1, 0);
        gm.MudAudioSource = Make("MudSound", null).AddComponent<AudioSource>();
        // The looping mud sound plays a 3 s clip, and the splash uses a 0.5 s one.
        gm.MudAudioSource.clip = Clip("mud", 3);
        gm.MudAudioSource.loop = true;
        gm.SplashAudioSource = Make("SplashSound", null).AddComponent<AudioSource>();
        gm.SplashAudioSource.clip = Clip("splash", 0.5f);

        // The lose screen starts hidden; its restart button is a private field set by name.
        gm.lose_screen = Make("LoseScreen", canvas, active: false);
        gm.loseText = Ui<Text>("LoseText", gm.lose_screen.transform);
        Set(gm, "btnRestart", ButtonFor("RestartButton", gm.lose_screen.transform, gm.Restart));

        var win = Make("WinButtons", canvas).transform;
        ButtonFor("NextLevelButton", win, gm.NextLevel).gameObject.AddComponent<BlinckButton>();
        ButtonFor("MenuButton", win, gm.Menu);
        ButtonFor("ShowAdButton", win, gm.ShowADS);
        // The button is made with an empty action so that PlayGame can be added to its object, and
        // then Play is added as a second listener.
        var play = ButtonFor("PlayButton", win, () => { });
        play.onClick.AddListener(play.gameObject.AddComponent<PlayGame>().Play);
        var doubleReward = Ui<Button>("DoubleReward", win).gameObject.AddComponent<DoubleReward>();
        // The reward is set to 250.
        doubleReward.reward = 250;
        doubleReward.rewardText = Ui<Text>("DoubleRewardText", doubleReward.transform);
    }

    /// <summary>The car prefab: CarView, RCC, OffroadCarController and CarDamageSystem on the root, tagged Player.</summary>
    public static GameObject BuildCar(CarType type)
    {
        // The Player tag is what DirtZone and OnTutorialTriggerEnter check with CompareTag.
        var car = new GameObject(type.ToString()) { tag = "Player" };
        // The box spans x -1..1, y -1..1 and z -2.25..2.25 around the root.
        car.AddComponent<BoxCollider>().size = new Vector3(2, 2, 4.5f);
        car.AddComponent<Rigidbody>();
        var rcc = car.AddComponent<RCC_CarControllerV3>();
        // maxspeed and orgMaxSpeed both start at 90.
        rcc.maxspeed = rcc.orgMaxSpeed = 90;
        var view = car.AddComponent<CarView>();
        view.view = car;
        // The floor point sits 1 m below the centre, at the collider's bottom face (half of its 2
        // m height).
        view.FloorTransform = Make("FloorTransform", car.transform, new Vector3(0, -1, 0)).transform;
        var offroad = car.AddComponent<OffroadCarController>();
        var damage = car.AddComponent<CarDamageSystem>();
        car.AddComponent<WinchLogic>();

        var engine = Make("Engine", car.transform, new Vector3(0, 0, 1.5f));
        // The engine is the first CarPart; Wheel adds four more, giving one entry per
        // PartCarDamageEnum value.
        var parts = new List<CarPart> { new CarPart { namePart = PartCarDamageEnum.Engine, PartCarSystem = engine.AddComponent<PartCar>() } };
        // The three effect objects are private fields set by name and start inactive.
        var explosions = Make("Explosions", engine.transform).AddComponent<ExplosionsController>();
        foreach (var effect in new[] { "Fire", "BlackSmoke", "WhiteSmoke" })
            Set(explosions, effect, Make(effect, explosions.transform, active: false));

        // Wheels sit 0.5 m below the centre at x ±1 and z ±1.5; each one also appends its CarPart
        // to the shared parts list.
        RCC_WheelCollider Wheel(PartCarDamageEnum part, float x, float z)
        {
            var wheel = Make(part.ToString(), car.transform, new Vector3(x, -0.5f, z));
            wheel.AddComponent<WheelCollider>();
            var rccWheel = wheel.AddComponent<RCC_WheelCollider>();
            parts.Add(new CarPart { namePart = part, PartCarSystem = wheel.AddComponent<PartCar>() });
            return rccWheel;
        }
        rcc.FrontLeftWheelCollider = Wheel(PartCarDamageEnum.WheelFrontLeft, -1, 1.5f);
        rcc.FrontRightWheelCollider = Wheel(PartCarDamageEnum.WheelFrontRight, 1, 1.5f);
        rcc.RearLeftWheelCollider = Wheel(PartCarDamageEnum.WheelBackLeft, -1, -1.5f);
        rcc.RearRightWheelCollider = Wheel(PartCarDamageEnum.WheelBackRight, 1, -1.5f);
        // Set only after all four Wheel calls, so the list already holds five parts.
        Set(damage, "carParts", parts);

        var dirt = Make("DirtParticles", car.transform);
        // Two inactive particle systems under DirtParticles fill the controller's array.
        offroad.dirtParaicles = new[] { "DirtLeft", "DirtRight" }
            .Select(n => Make(n, dirt.transform, active: false).AddComponent<ParticleSystem>()).ToArray();
        return car;
    }
}
