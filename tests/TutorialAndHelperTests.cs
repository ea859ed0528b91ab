/*
 * The tests start a level and check the tutorial and several small scene helpers. The first lesson
 * section shows its steps in turn as the tire slider, the winch and the end zone are used. A tire
 * lesson without a next step completes the mission instead. The rest covers the target marker, the
 * tutorial arrow, pause and play, teleport and camera reset, the context-menu helpers, and which
 * steering input each steering type turns on.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Tutorials and scene helpers.</summary>
public class TutorialAndHelperTests : EngineTest
{
    [Fact]
    public void TheLessonShowsItsStepsInTurnAndTheWinchHoldsTheCarUntilTheEndZone()
    {
        StartLevel();
        Host.Run(2.1f);
        var section = TutorController.instance.sections[0];
        var text = Scenes.Find("TutorialText").GetComponent<Text>();
        // Reaching the section start shows its objects and the first step's text.
        Player.Reach(section.PositionStart.gameObject);
        Assert.True(section.SectionGameObjects[0].activeSelf);
        Assert.Equal(section.StepsTutor[0].Description, text.text);

        var slider = Scenes.Find("TutorialTireSlider").GetComponent<Scrollbar>();
        // 0.3 leaves the step unchanged, while 0.28 advances it within three Steps, and the mobile
        // release scrollbar then reads 0.14.
        slider.value = 0.3f;
        Host.Step();
        Assert.Equal(section.StepsTutor[0].Description, text.text);
        slider.value = 0.28f;
        Host.Step(3);
        Assert.Equal(0.14f, Object.FindObjectOfType<RCC_MobileButtons>().tireReleaseScrollbar.value);
        Assert.False(section.StepsTutor[0].GameObjectCanvas.activeSelf);
        Assert.Equal(section.StepsTutor[1].Description, text.text);

        Player.Drive(10, 1);
        Host.Step();
        // The winch step holds the car at rest despite the drive input until AttackTree is called
        // and the end zone is reached; after that a drive of 10 m/s holds.
        Assert.Equal(0, Player.Car.GetComponent<Rigidbody>().velocity.magnitude);
        WinchLogic.instance.AttackTree();
        Assert.Equal(section.StepsTutor[2].Description, text.text);
        Player.Reach(Scenes.Find("WinchEndZone"));
        Assert.Equal(section.StepsTutor[3].Description, text.text);
        Player.Drive(10, 1);
        Host.Step();
        Assert.Equal(10, Player.Car.GetComponent<Rigidbody>().velocity.magnitude, 3);
    }

    [Fact]
    public void ATireLessonWithoutANextStepCompletesTheMission()
    {
        StartLevel();
        var lesson = TutorController.instance.gameObject.GetComponentInChildren<TutorTires>(true);
        // Scenes.Set clears the isNextStep field, so completing the tire step finishes the
        // mission: missionLevel becomes 1 and time stops.
        Scenes.Set(lesson, "isNextStep", false);
        Player.Reach(TutorController.instance.sections[0].PositionStart.gameObject);
        Scenes.Find("TutorialTireSlider").GetComponent<Scrollbar>().value = 0.14f;
        Host.Step();
        Assert.Equal(1, PlayerData.missionLevel);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void TheTargetMarkerHidesWhileThePlayerIsInside()
    {
        StartLevel();
        var marker = Scenes.Find("TargetMarker");
        Player.Reach(marker);
        Assert.False(marker.GetComponent<MeshRenderer>().enabled);
        Player.Exit(marker);
        Assert.True(marker.GetComponent<MeshRenderer>().enabled);
    }

    [Fact]
    public void TheTutorialArrowTurnsToItsTargetAtStart()
    {
        StartLevel();
        var arrow = Scenes.Find("TutorialArrow").GetComponent<LockAtButton>();
        Near((arrow.target.position - arrow.transform.position).normalized, arrow.transform.forward);
    }

    [Fact]
    public void PauseStopsTimeAndBothPlayButtonsResumeIt()
    {
        var gm = StartLevel();
        gm.Pause();
        Assert.Equal(0, Time.timeScale);
        Player.Click("PlayButton");
        Assert.Equal(1, Time.timeScale);
        gm.Pause();
        // The save is deleted first so the assertion shows that Play writes it again.
        System.IO.File.Delete(System.IO.Path.Combine(saves, "playerDatav0_1.dat"));
        gm.Play();
        Assert.Equal(1, Time.timeScale);
        Assert.True(System.IO.File.Exists(System.IO.Path.Combine(saves, "playerDatav0_1.dat")));
    }

    [Fact]
    public void TeleportRotationAndCameraResetMoveTheCarAndTheCamera()
    {
        var gm = StartLevel();
        gm.TeleportToFinish();
        // TeleportToFinish places the car on the current task's second path point.
        Assert.Equal(gm.taskController.currentTask.pathPoints[1].position, Player.Car.transform.position);
        var target = Scenes.Find("N3").transform;
        gm.UpdateRotation(target);
        Near((target.position - Player.Car.transform.position).normalized, Player.Car.transform.forward);
        Near(Player.Car.transform.forward, Camera.main.transform.forward);
        Camera.main.transform.position = Vector3.zero;
        gm.ResetCameraWiew();
        // The reset camera sits 2 up and 6 behind the car in the car's own space.
        Near(Player.Car.transform.TransformPoint(new Vector3(0, 2, -6)), Camera.main.transform.position);
    }

    [Fact]
    public void TheContextMenuMarksTheLowestRendererBoundAndDeletesAllPrefs()
    {
        var gm = StartLevel();
        Scenes.Find("Rock").SendMessage("Find");
        // RockBase, 1.5 high at y -0.25 under the rock at (10, 0, 30), reaches lowest.
        Near(new Vector3(10, -1, 30), Scenes.Find("Rock_Ymin").transform.position);
        // The NotFirstTime key exists once a level is running, and DeleteAll removes it.
        Assert.True(PlayerPrefs.HasKey("NotFirstTime"));
        gm.DeleteAll();
        Assert.False(PlayerPrefs.HasKey("NotFirstTime"));
    }

    [Fact]
    public void SteeringTypesSetTheSteeringInputAndOthersLeaveIt()
    {
        var gm = StartLevel();
        var settings = RCC_Settings.instance;
        // Type 1 turns on the steering wheel, 2 and 4 the accelerometer, and 3 neither; 3 is also
        // stored in PlayerData.steeringType.
        gm.SetStereringType(1);
        Assert.True(settings.useSteeringWheelForSteering && !settings.useAccelerometerForSteering);
        gm.SetStereringType(2);
        Assert.True(!settings.useSteeringWheelForSteering && settings.useAccelerometerForSteering);
        gm.SetStereringType(4);
        Assert.True(!settings.useSteeringWheelForSteering && settings.useAccelerometerForSteering);
        gm.SetStereringType(3);
        Assert.False(settings.useSteeringWheelForSteering || settings.useAccelerometerForSteering);
        Assert.Equal(3, PlayerData.steeringType);
    }
}
