using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J1-J5: start, navigation, finish, next level / restart / menu, loss.</summary>
public class MissionTests : EngineTest
{
    [Fact]
    public void J1_TheUpgradedCarStandsOnTheGroundAtTheFirstPointAndIsHeldFor2Seconds()
    {
        StartLevel();
        PlayerData.carInformation.currentCar.EngineUpgrade = 2;
        PlayerData.carInformation.currentCar.BrakeUpgrade = 1;
        PlayerData.steeringType = 2;
        PlayerData.instance.SaveData();

        Loading.LoadLevel("Forest");
        var gm = GameManager.instance;
        var rcc = Player.Car.GetComponent<RCC_CarControllerV3>();
        Assert.Equal(3 * 50 + 100 * 2, rcc.engineTorque);
        Assert.Equal(2 * 200 + 100 * 1, rcc.brakeTorque);
        var start = gm.taskController.currentTask.pathPoints[0].position;
        Assert.Equal(0, gm.playerCar.FloorTransform.position.y, 3);
        Assert.Equal(new Vector3(start.x, 1, start.z), Player.Car.transform.position);
        Assert.Same(Player.Car.transform, Camera.main.GetComponent<RCCCarCamera>().playerCar);
        Assert.True(gm.commonGUI.activeSelf && gm.commonCarGUI.activeSelf && gm.taskController.gameGUI.All(g => g.activeSelf));
        Host.Step();
        Assert.True(RCC_Settings.instance.useAccelerometerForSteering);

        Player.Drive(10, 1);
        Host.Run(1.5f);
        Assert.Equal(0, rcc.speed);
        Assert.Equal(10000, rcc.brakeInput);
        Host.Run(0.6f);
        Player.Drive(10, 1);
        Host.Step();
        Assert.Equal(36, rcc.speed, 2);
    }
}
