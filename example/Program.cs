// Plays Unity's part: registers the scenes, loads the first level through the game's own
// Loading.LoadLevel and plays a short mission the way a player would, printing what the game's
// code computed. Saves go to Application.persistentDataPath (UNITY_PERSISTENT_DATA_PATH).
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Prints one labelled result, prefixed so it stands apart from anything else written to the
    /// console.
    /// </summary>
    static void Show(string what, object value) => Console.WriteLine("  >> " + what + ": " + value);

    /// <summary>dotnet run --project example</summary>
    public static int Main()
    {
        // Scene builders and car prefabs are registered before the first scene name is loaded
        // below.
        Scenes.RegisterAll();
        Show("saves in", Application.persistentDataPath);
        PlayMission();
        return 0;
    }

    /// <summary>
    /// Joins the names of the points on the current route, giving for example "N0 -&gt; N1 -&gt;
    /// N2".
    /// </summary>
    static string Route() => string.Join(" -> ", NavigationController.Instance.currentPath.Select(p => p.name));

    static void PlayMission()
    {
        var packs = Resources.Load<LevelPackInformation>("Data/level_pack_information");
        // The scene name comes from the pack entry at PlayerData.missionPack, the same index
        // CurrentLevelPackInfo uses.
        Loading.LoadLevel(packs.levelPackInfo[PlayerData.missionPack].SceneName);
        var gm = GameManager.instance;
        var rcc = Player.Car.GetComponent<RCC_CarControllerV3>();
        var task = gm.taskController.currentTask;
        Show("scene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + ", mission " + task.name);
        Show("car", PlayerData.carInformation.currentCar.type + " at " + Player.Car.transform.position
            + ", first path point " + task.pathPoints[0].position + ", floor y " + gm.playerCar.FloorTransform.position.y);
        Show("engineTorque / brakeTorque", rcc.engineTorque + " / " + rcc.brakeTorque);
        Show("camera follows", Camera.main.GetComponent<RCCCarCamera>().playerCar.name);

        // One step lets the new scene's Start methods run, and TaskController.Start begins route
        // tracking there.
        Host.Step();
        Show("route", Route());
        Show("arrow under", NavigationController.Instance.arrow.transform.parent.name);

        // Sets 10 m/s along the heading with full gas; the two runs add up to 2.1, so the second
        // reading falls after the 2 s hold named in the first label.
        Player.Drive(10, 1);
        Host.Run(1);
        Show("speed during the 2 s hold", rcc.speed + " km/h, brakeInput " + rcc.brakeInput);
        Host.Run(1.1f);
        Player.Drive(10, 1);
        Host.Step();
        Show("speed after the hold", rcc.speed + " km/h");

        // Subscribed before the hit so the damage event is seen; the HUD image is found by the
        // part's enum name, which is how BuildHud names them.
        Player.Car.GetComponent<CarDamageSystem>().DamagePartAction += (part, condition, message) =>
            Show("hit " + part, "condition " + condition + ", HUD colour " + Scenes.Find(part.ToString()).GetComponent<UnityEngine.UI.Image>().color);
        // In the car's space (-2, 0, 2) lies 2 m left of and 2 m ahead of the centre, nearest the
        // front-left wheel at (-1, -0.5, 1.5).
        Player.Hit(new Vector3(-2, 0, 2));
        Show("front-left wheel condition", rcc.FrontLeftWheelCollider.conditionPart + ", damage message shown " + Scenes.Find("DamageMessage").activeSelf);
        // The damage record saved for the type of the car now in use.
        var saved = PlayerData.carDamageInfo.infoCarDamage.First(c => c.carType == PlayerData.carInformation.currentCar.type);
        Show("PlayerData damage", string.Join(", ", saved.carParts.Select(p => p.NamePart + " " + p.ConditonalParts)));

        // Reach lifts the car 1 m above the point and then enters its trigger.
        Player.Reach(Scenes.Find("N1"));
        Show("route after N1", Route());
        Player.Reach(Scenes.Find("N2"));
        Show("arrow after N2", NavigationController.Instance.arrow ? "shown" : "gone");

        // The last path point of Mission1 carries the FinishMission trigger, so entering it ends
        // the mission.
        Player.Enter(task.pathPoints.Last().gameObject);
        var subpack = PlayerData.levelPackInformation.CurrentLevelPackInfo.CurrentLevelSubpackInfo;
        Show("win: missionLevel", PlayerData.missionLevel + ", currentHighestLevel " + subpack.currentHighestLevel
            + ", timeScale " + Time.timeScale + ", sound " + AudioManager.instance.source.playedClip.name);
        Show("saved files", string.Join(", ", Directory.GetFiles(Application.persistentDataPath).Select(Path.GetFileName).OrderBy(n => n)));
    }
}
