/*
 * The tests start a level, drive the player's car with Drive, and then check how hits and mud
 * change it. A hit damages the part on the struck side in the profile's damage data, and that
 * damage shows on the wheel colliders, the max speed, the HUD colours and the engine effects. It
 * also survives a restart, and a part at the minimum condition ends the level. In the mud,
 * OffroadCarController brakes the wheels, cuts power and changes grip, particles, sounds and the
 * dirt overlay, while the low-gear and diff-lock buttons toggle their own settings. Rcc, Hud and
 * Saved read the current state again on each call, so they stay valid after a restart.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Collision damage, repair, mud with low gear and diff lock, mud effects.</summary>
public class TruckTests : EngineTest
{
    static RCC_CarControllerV3 Rcc => Player.Car.GetComponent<RCC_CarControllerV3>();
    static Color Hud(PartCarDamageEnum part) => Scenes.Find(part.ToString()).GetComponent<Image>().color;
    /// <summary>
    /// Returns the current car's stored parts in their saved order; per the hit test, index 0 takes
    /// front hits and is the part whose condition ends the level.
    /// </summary>
    static PartInfoCar[] Saved() => PlayerData.carDamageInfo.infoCarDamage.First(c => c.carType == PlayerData.carInformation.currentCar.type).carParts.ToArray();

    static GameManager Drive(float metresPerSecond)
    {
        var gm = StartLevel();
        Host.Run(2.1f);
        Player.Drive(metresPerSecond, 1);
        return gm;
    }

    [Fact]
    public void AHitDamagesThePartOnItsSideByTheSpeedAndTheNextLoadKeepsIt()
    {
        Drive(16);
        // 16 m/s is 57.6 km/h, so the curve is read in km/h.
        float damage = Resources.Load<DamageCount>("DamageCount").Damage(16 * 3.6f);
        var rcc = Rcc;
        float maxSpeed = rcc.maxspeed;
        // The hits land front, front-left and back-right, so parts 0, 1 and 4 lose the same amount
        // while parts 2 and 3 stay at 100.
        Player.Hit(new Vector3(0, 0, 3));
        Player.Hit(new Vector3(-2, 0, 2));
        Player.Hit(new Vector3(2, 0, -2));
        var saved = Saved();
        Assert.Equal(new[] { 100 - damage, 100 - damage, 100, 100, 100 - damage }, saved.Select(p => p.ConditonalParts));
        Assert.Equal(100 - damage, rcc.FrontLeftWheelCollider.conditionPart);
        Assert.Equal(100, rcc.FrontRightWheelCollider.conditionPart);
        // Max speed becomes the old value × (0.1 + condition / 100).
        Assert.Equal(maxSpeed * (0.1f + (100 - damage) / 100), rcc.maxspeed, 3);
        Assert.True(Player.Car.transform.Find("Engine/Explosions/BlackSmoke").gameObject.activeSelf);
        Assert.Equal(new Color(1, 1, 0), Hud(PartCarDamageEnum.Engine));
        var message = Scenes.Find("DamageMessage");
        // The damage message is still shown at 2.9 s and hidden by 3.1 s.
        Host.Run(2.9f);
        Assert.True(message.activeSelf);
        Host.Run(0.2f);
        Assert.False(message.activeSelf);

        // After Restart the car is built again, so Rcc is read again, and the saved damage is
        // applied to the new wheels and HUD.
        GameManager.instance.Restart();
        Host.Step();
        Assert.Equal(100 - damage, Rcc.RearRightWheelCollider.conditionPart);
        Assert.Equal(new Color(1, 1, 0), Hud(PartCarDamageEnum.WheelBackRight));
    }

    [Fact]
    public void APartBreaksAtTheMinimumAndNotAbove()
    {
        // At 109 km/h the front hit leaves the part above the minimum and no lose screen appears.
        // A second slow hit brings it exactly to MinСonditionPart, and the lose screen follows 2.1
        // s later.
        var gm = Drive(109 / 3.6f);
        Player.Hit(new Vector3(0, 0, 3));
        Host.Run(2.1f);
        Assert.False(gm.lose_screen.activeSelf);
        Player.Drive(2 / 3.6f, 1);
        Player.Hit(new Vector3(0, 0, 3));
        Assert.Equal(Resources.Load<DamageCount>("DamageCount").MinСonditionPart, Saved()[0].ConditonalParts, 3);
        Host.Run(2.1f);
        Assert.True(gm.lose_screen.activeSelf);
    }

    [Fact]
    public void HudColoursAndEngineEffectsFollowTheirConditionBands()
    {
        StartLevel();
        var hud = Object.FindObjectOfType<DisplayConditionCar>();
        // Per the pairs below, 96 is green, 95 yellow-green, 75 yellow, 35 orange and 25 red.
        foreach (var (condition, colour) in new[] { (96f, new Color(0, 1, 0)), (95f, new Color(0.6f, 1, 0)), (75f, new Color(1, 1, 0)), (35f, new Color(1, 0.5f, 0)), (25f, new Color(1, 0, 0)) })
        {
            hud.UpdateDisplayPartCar(PartCarDamageEnum.WheelBackLeft, condition, false);
            Assert.Equal(colour, Hud(PartCarDamageEnum.WheelBackLeft));
        }

        var effects = Player.Car.GetComponentInChildren<ExplosionsController>();
        // Builds a mask from the first letters of the active effects, with '-' for each one that
        // is off, in the order Fire, BlackSmoke, WhiteSmoke.
        string On() => string.Concat(new[] { "Fire", "BlackSmoke", "WhiteSmoke" }.Select(e => effects.transform.Find(e).gameObject.activeSelf ? e[0] : '-'));
        // White smoke appears from 85 down, black smoke by 64 and fire by 39, and 90 turns all
        // three off again, so each call sets the effects afresh.
        foreach (var (condition, shown) in new[] { (86f, "---"), (84f, "--W"), (85f, "--W"), (64f, "-BW"), (39f, "FBW"), (90f, "---") })
        {
            effects.SetDisplayExplosions(condition);
            Assert.Equal(shown, On());
        }
    }

    [Fact]
    public void RepairPricesTheDamagedCarAndRestoresItsParts()
    {
        Drive(10);
        Player.Hit(new Vector3(0, 0, 3));
        Player.Hit(new Vector3(-2, 0, -2));
        var info = PlayerData.carDamageInfo;
        var type = PlayerData.carInformation.currentCar.type;
        // The missing amount is the sum of 100 - condition over all parts, and the price is that
        // sum × CostRepearOneDamage. FindMaxDamagePart returns the largest single loss, not a part
        // index.
        float missing = Saved().Sum(p => 100 - p.ConditonalParts);
        Assert.Equal(missing, info.ConditionDamageCar(type));
        Assert.Equal(missing * info.CostRepearOneDamage, info.CostRepear(type));
        Assert.Equal(100 - Saved().Min(p => p.ConditonalParts), info.FindMaxDamagePart(type));

        // RepearCar restores only the profile data; the wheel colliders recover only through
        // CarDamageSystem.RepearAllPart.
        info.RepearCar(type);
        Assert.All(Saved(), p => Assert.Equal(100, p.ConditonalParts));
        Assert.Equal(0, info.CostRepear(type));
        Player.Car.GetComponent<CarDamageSystem>().RepearAllPart();
        Assert.Equal(100, Rcc.RearLeftWheelCollider.conditionPart);
    }

    [Fact]
    public void MudBrakesTheWheelsAndCutsPowerLowGearAndDiffLockToggleAndLeavingRestores()
    {
        var gm = Drive(5);
        var rcc = Rcc;
        float torque = rcc.engineTorque, maxSpeed = rcc.maxspeed;
        var mud = Scenes.Find("Mud");
        var wheel = rcc.FrontLeftWheelCollider;
        // In the mud the brake torque is 100000, engine torque drops to 1/100 and max speed to
        // 1/3.
        Player.Reach(mud);
        Host.Step();
        Assert.True(Player.Car.GetComponent<OffroadCarController>().inDirt);
        Assert.Equal(100000, wheel.wheelCollider.brakeTorque);
        Assert.Equal(torque / 100, rcc.engineTorque);
        Assert.Equal(maxSpeed / 3, rcc.maxspeed, 3);

        // Clicking LowOff turns low gear on and swaps the buttons. After the next Step, torque is
        // doubled, max speed is 10 with two gears, and the 5 m/s speed falls to 4.9.
        Player.Click("LowOff");
        Assert.True(gm.lowOnButton.activeSelf && !gm.lowOffButton.activeSelf);
        Host.Step();
        Assert.Equal(torque * 2, rcc.engineTorque);
        Assert.Equal(10, rcc.maxspeed);
        Assert.Equal(2, rcc.totalGears);
        Assert.Equal(5 * 0.98f, Player.Car.GetComponent<Rigidbody>().velocity.magnitude, 3);

        // With the diff lock on, biasedWheelTorque is 50; turning it off sets 80.
        Player.Click("DiffLockOff");
        Assert.True(rcc.difflock && gm.diffLockOnButton.activeSelf && !gm.diffLockOffButton.activeSelf);
        Assert.Equal(50, rcc.biasedWheelTorque);
        Player.Click("DiffLockOn");
        Assert.Equal(80, rcc.biasedWheelTorque);
        Assert.False(rcc.difflock);

        // Leaving the mud and turning low gear off brings back the torque and max speed read
        // before entering.
        Player.Exit(mud);
        Player.Click("LowOn");
        Host.Step();
        Assert.False(Player.Car.GetComponent<OffroadCarController>().inDirt);
        Assert.Equal(torque, rcc.engineTorque);
        Assert.Equal(maxSpeed, rcc.maxspeed);
    }

    [Fact]
    public void MudGripRisesAbove15KmhAndLowGearGripsMore()
    {
        Drive(0);
        var wheel = Rcc.RearRightWheelCollider;
        Player.Reach(Scenes.Find("Mud"));
        // Each row is low gear, speed in km/h and the stiffness that both friction curves must
        // show; crossing 15 km/h adds 0.1, and low gear adds 0.2.
        foreach (var (low, kmh, grip) in new[] { (false, 14f, 0.2f), (false, 16f, 0.3f), (true, 14f, 0.4f), (true, 16f, 0.5f) })
        {
            // The buttons only toggle, so one is clicked just when the current gear differs from
            // the row.
            if (Player.Car.GetComponent<OffroadCarController>().lowGear != low) Player.Click(low ? "LowOff" : "LowOn");
            Player.Drive(kmh / 3.6f, 0);
            Host.Step();
            Assert.Equal(grip, wheel.forwardFrictionCurve.stiffness);
            Assert.Equal(grip, wheel.sidewaysFrictionCurve.stiffness);
        }
    }

    [Fact]
    public void MovingInMudStartsParticlesSoundAndTheDirtFadeAndStoppingEndsThem()
    {
        // The random seed is fixed so that the timing ranges of the dirt fade repeat.
        Random.InitState(2);
        var gm = Drive(5);
        var particles = Player.Car.GetComponent<OffroadCarController>().dirtParaicles;
        var mud = Scenes.Find("Mud");
        Player.Reach(mud);
        Host.Step();
        // Driving with throttle emits at rate 25, speed 4 and size 0.5, and the mud sound plays.
        Assert.All(particles, p => Assert.True(p.enableEmission && p.emissionRate == 25 && p.startSpeed == 4 && p.startSize == 0.5f));
        Assert.True(gm.MudAudioSource.isPlaying);
        Host.Run(0.1f);
        Assert.InRange(gm.DirtImage.color.a, 0.5f, 0.99f);
        Host.Run(0.2f);
        Assert.True(gm.SplashAudioSource.isPlaying);
        Host.Run(1);
        Assert.InRange(gm.DirtImage.color.a, 0.1f, 0.99f);
        Host.Run(1);
        // 2.3 s after entering, the dirt overlay has faded to fully clear.
        Assert.Equal(0, gm.DirtImage.color.a);

        // Coasting without throttle gives rate 5, speed 5 and size 0.7, and standing still turns
        // emission and the mud sound off.
        Player.Drive(5, 0);
        Host.Step();
        Assert.All(particles, p => Assert.True(p.emissionRate == 5 && p.startSpeed == 5 && p.startSize == 0.7f));
        Player.Drive(0, 0);
        Host.Step();
        Assert.All(particles, p => Assert.False(p.enableEmission));
        Assert.False(gm.MudAudioSource.isPlaying);

        // Leaving the mud while still driving also turns them off.
        Player.Drive(5, 1);
        Host.Step();
        Player.Exit(mud);
        Host.Step();
        Assert.All(particles, p => Assert.False(p.enableEmission));
        Assert.False(gm.MudAudioSource.isPlaying);
    }
}
