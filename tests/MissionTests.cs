/*
 * Each test drives a level through the game's own entry points, such as Loading.LoadLevel, the
 * Player helpers and button clicks, and checks the car, the navigation arrow, saved progress and
 * the win and loss screens. Several tests register a new builder for the Forest scene before
 * StartLevel, so the level is built with one change: path points cleared, a navigation link
 * removed or the ground taken off its layer. Time advances only through Host.Step and Host.Run, so
 * delay checks are placed just before and just after the delay.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Start, navigation, finish, next level / restart / menu, loss.</summary>
public class MissionTests : EngineTest
{
    [Fact]
    public void TheUpgradedCarStandsOnTheGroundAtTheFirstPointAndIsHeldFor2Seconds()
    {
        StartLevel();
        PlayerData.carInformation.currentCar.EngineUpgrade = 2;
        PlayerData.carInformation.currentCar.BrakeUpgrade = 1;
        PlayerData.steeringType = 2;
        PlayerData.instance.SaveData();

        // The level is loaded again after SaveData so that the car is built with the upgrades and
        // steering type just set.
        Loading.LoadLevel("Forest");
        var gm = GameManager.instance;
        var rcc = Player.Car.GetComponent<RCC_CarControllerV3>();
        // The expected torques use the upgrade levels set above as factors: 100 × 2 for the engine
        // and 100 × 1 for the brakes.
        Assert.Equal(3 * 50 + 100 * 2, rcc.engineTorque);
        Assert.Equal(2 * 200 + 100 * 1, rcc.brakeTorque);
        var start = gm.taskController.currentTask.pathPoints[0].position;
        Assert.Equal(0, gm.playerCar.FloorTransform.position.y, 3);
        Assert.Equal(new Vector3(start.x, 1, start.z), Player.Car.transform.position);
        Assert.Same(Player.Car.transform, Camera.main.GetComponent<RCCCarCamera>().playerCar);
        Assert.True(gm.commonGUI.activeSelf && gm.commonCarGUI.activeSelf && gm.taskController.gameGUI.All(g => g.activeSelf));
        Host.Step();
        // Accelerometer steering, from steeringType 2, is checked only after a frame has run.
        Assert.True(RCC_Settings.instance.useAccelerometerForSteering);

        Player.Drive(10, 1);
        // At 1.5 s the car is still held, so the throttle gives no speed and the brake input is
        // 10000.
        Host.Run(1.5f);
        Assert.Equal(0, rcc.speed);
        Assert.Equal(10000, rcc.brakeInput);
        // Another 0.6 s makes 2.1 s in all, past the 2 seconds the test name gives, so the same
        // throttle now moves the car.
        Host.Run(0.6f);
        Player.Drive(10, 1);
        Host.Step();
        Assert.Equal(36, rcc.speed, 2);
    }

    static string[] Route() => NavigationController.Instance.currentPath.Select(p => p.name).ToArray();
    /// <summary>
    /// The forward vector is flattened onto the horizontal plane before its yaw is read, so pitch
    /// does not change the result.
    /// </summary>
    static float Yaw(Transform t) => Quaternion.LookRotation(Vector3.ProjectOnPlane(t.forward, Vector3.up)).eulerAngles.y;
    /// <summary>
    /// Wraps a heading change into -180..180, so from 350 to 10 gives (-340 + 540) % 360 - 180 =
    /// 20, and from 10 to 350 gives 880 % 360 - 180 = -20.
    /// </summary>
    static float Turn(float from, float to) => ((to - from) % 360 + 540) % 360 - 180;

    [Fact]
    public void TheArrowLeadsAlongTheShortestRouteWhichShrinksAsPointsAreReached()
    {
        StartLevel();
        Assert.Equal(new[] { "N0", "N1", "N2" }, Route());
        var arrow = NavigationController.Instance.arrow;
        Assert.Same(Camera.main.transform, arrow.transform.parent);
        // The car was turned toward the first point.
        Assert.Equal(Scenes.Find("N0").transform.position.z > Player.Car.transform.position.z, Player.Car.transform.forward.z > 0);

        // Reaching N1 skips N0, and the route shrinks to the remaining point only.
        Player.Reach(Scenes.Find("N1"));
        Assert.Equal(new[] { "N2" }, Route());
        Camera.main.transform.rotation = Quaternion.Euler(0, 90, 0);
        float before = Yaw(arrow.transform);
        Host.Step();
        // Turning the camera to yaw 90 must move the arrow by at least 0.5 degrees in one step,
        // but by no more than 80 × 0.02 + 0.01 = 1.61 degrees.
        Assert.InRange(Mathf.Abs(Turn(before, Yaw(arrow.transform))), 0.5f, 80 * 0.02f + 0.01f);
        Host.Run(3);
        // After 3 more seconds the arrow settles on world yaw 0 to the nearest degree, although
        // the camera still faces 90.
        Assert.Equal(0, Turn(Yaw(arrow.transform), 0), 0);

        Player.Reach(Scenes.Find("N2"));
        // Reaching the last point destroys the arrow and empties the route.
        Assert.False(NavigationController.Instance.arrow);
        Assert.Empty(NavigationController.Instance.currentPath);
    }

    [Fact]
    public void AnOffRoutePointRoutesAgainFromThereAndAnUnlinkedFinishGivesNoTracking()
    {
        StartLevel();
        // N3 is not on the route N0, N1, N2, so reaching it gives a new route that starts from
        // there.
        Player.Reach(Scenes.Find("N3"));
        Assert.Equal(new[] { "N4", "N2" }, Route());

        // The rebuilt Forest removes every link to N2 and clears N2's own links, so the finish
        // cannot be reached by navigation and no route or arrow is made.
        Host.RegisterScene("Forest", () =>
        {
            Scenes.BuildLevel();
            foreach (var point in Object.FindObjectsOfType<NavPoint>()) point.navLinks.RemoveAll(p => p.name == "N2");
            Scenes.Find("N2").GetComponent<NavPoint>().navLinks.Clear();
        });
        StartLevel();
        Assert.Null(NavigationController.Instance.currentPath);
        Assert.False(NavigationController.Instance.arrow);
    }

    [Fact]
    public void WithoutPathPointsTheCarStaysWhereThePrefabPutsItAndNothingIsTracked()
    {
        Host.RegisterScene("Forest", () =>
        {
            Scenes.BuildLevel();
            foreach (var task in Object.FindObjectOfType<TaskController>().tasks) task.pathPoints.Clear();
        });
        StartLevel();
        // With every path point cleared there is no first point to place the car on, so it keeps
        // the prefab's zero position.
        Assert.Equal(Vector3.zero, Player.Car.transform.position);
        Assert.False(NavigationController.Instance.arrow);
    }

    [Fact]
    public void WhenTheSpawnRayMissesTheGroundTheCarStays100Up()
    {
        Host.RegisterScene("Forest", () =>
        {
            Scenes.BuildLevel();
            // Moving the ground to layer 0 makes the spawn ray miss it, so the car keeps its
            // starting height of 100.
            Scenes.Find("Ground").layer = 0;
        });
        StartLevel();
        Assert.Equal(100, Player.Car.transform.position.y, 3);
    }

    [Fact]
    public void FinishingUnlocksTheNextLevelSavesAndPausesAndTheLastLevelOpensTheNextPack()
    {
        var gm = StartLevel();
        var packs = PlayerData.levelPackInformation.levelPackInfo;
        // Entering the last path point of the current task finishes the level.
        Player.Enter(gm.taskController.currentTask.pathPoints.Last().gameObject);
        Assert.Equal(1, packs[0].levelSubpackInfo[0].currentHighestLevel);
        Assert.Equal(1, PlayerData.missionLevel);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("win", AudioManager.instance.source.playedClip.name);
        Assert.False(gm.commonGUI.activeSelf || gm.taskController.gameGUI.Any(g => g.activeSelf));
        Assert.False(packs[1].isAvailable);
        var saved = JsonUtility.FromJson<GameData>(File.ReadAllText(Path.Combine(saves, "playerDatav0_1.dat")));
        Assert.Equal(1, saved.levelPackInfo[0].levelSubpackInfo[0].currentHighestLevel);

        // Finishing the first level again unlocks nothing new.
        PlayerData.missionLevel = 0;
        // Level 0 is replayed while the highest level is already 1, so the value must stay at 1.
        Player.Enter(StartLevel().taskController.currentTask.pathPoints.Last().gameObject);
        Assert.Equal(1, PlayerData.levelPackInformation.levelPackInfo[0].levelSubpackInfo[0].currentHighestLevel);

        GameManager.instance.NextLevel();
        Host.Step();
        // The second level finishes the first pack, which makes pack 1 available both in memory
        // and in the saved file.
        Player.Enter(GameManager.instance.taskController.currentTask.pathPoints.Last().gameObject);
        Assert.True(PlayerData.levelPackInformation.levelPackInfo[1].isAvailable);
        saved = JsonUtility.FromJson<GameData>(File.ReadAllText(Path.Combine(saves, "playerDatav0_1.dat")));
        Assert.True(saved.levelPackInfo[1].isAvailable);

        // Finishing again keeps the level capped; on the last pack the last pack itself is marked.
        PlayerData.missionPack = 1;
        PlayerData.missionLevel = 1;
        StartLevel("Canyon");
        packs = PlayerData.levelPackInformation.levelPackInfo;
        // Pack 1 is made unavailable with its highest level set to 2 before finishing, so the test
        // can see that the level stays capped at 2 and that the last pack marks itself available.
        packs[1].isAvailable = false;
        packs[1].levelSubpackInfo[0].currentHighestLevel = 2;
        Player.Enter(GameManager.instance.taskController.currentTask.pathPoints.Last().gameObject);
        Assert.Equal(2, packs[1].levelSubpackInfo[0].currentHighestLevel);
        Assert.True(packs[1].isAvailable);
    }

    [Fact]
    public void NextLevelRestartAndMenuLoadTheRightSceneAndADlcPackGoesThroughTheDownloader()
    {
        var gm = StartLevel();
        Player.Enter(gm.taskController.currentTask.pathPoints.Last().gameObject);
        // The next level is Mission2, and timeScale returns to 1 after the pause that the win
        // caused.
        Player.Click("NextLevelButton");
        Assert.Equal("Mission2", GameManager.instance.taskController.currentTask.name);
        Assert.Equal(1, Time.timeScale);

        GameManager.instance.Restart();
        Host.Step();
        Assert.Equal("Mission2", GameManager.instance.taskController.currentTask.name);

        Player.Enter(GameManager.instance.taskController.currentTask.pathPoints.Last().gameObject);
        // Going next after Mission2 leads to the Menu scene and sets isLoadedFromGame.
        Player.Click("NextLevelButton");
        Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.True(PlayerData.isLoadedFromGame);

        PlayerData.missionLevel = 0;
        StartLevel();
        PlayerData.missionPack = 1;
        var back = Loading.Instance.Back;
        // missionPack is changed to 1 after the Forest level has started, so Restart shows
        // Loading's Back object and makes Canyon the active scene.
        GameManager.instance.Restart();
        Assert.True(back.activeSelf);
        Assert.Equal("Canyon", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void WaterAndAWreckEndInTheLossScreenAfter2SecondsAndOnlyAWreckBarsRestart()
    {
        var gm = StartLevel();
        Player.Enter(Scenes.Find("Water"));
        Assert.False(gm.commonGUI.activeSelf);
        Assert.Equal(10, Object.FindObjectOfType<RCCCamManager>().cameraChangeCount);
        // The loss screen is still hidden at 1.9 s and is shown once 2.1 s have passed.
        Host.Run(1.9f);
        Assert.False(gm.lose_screen.activeSelf);
        Host.Run(0.2f);
        Assert.True(gm.lose_screen.activeSelf);
        Assert.Equal("You sunk!", gm.loseText.text);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("fail", AudioManager.instance.source.playedClip.name);
        Assert.True(Scenes.Find("RestartButton").GetComponent<UnityEngine.UI.Button>().interactable);

        gm.Restart();
        gm = GameManager.instance;
        Host.Run(2.1f);
        Player.Drive(31, 1);
        // A hit while driving at 31 gives the wreck loss, which unlike sinking makes the restart
        // button not interactable.
        Player.Hit(new Vector3(0, 0, 3));
        Host.Run(2.1f);
        Assert.Equal("The truck is wrecked. Mission failed.", gm.loseText.text);
        Assert.False(Scenes.Find("RestartButton").GetComponent<UnityEngine.UI.Button>().interactable);
    }
}
