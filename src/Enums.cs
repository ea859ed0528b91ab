/// <summary>
/// Enumerations shared by the game, each counting from zero in order; PartCarDamageEnum names also
/// name the HUD part images.
/// </summary>
public enum CauseOfDeath
{
    timer,
    drowning,
    brokenCar
}

public enum SideEnum
{
    Front,
    FrontLeft,
    FrontRight,
    BackLeft,
    BackRight
}

public enum PartCarDamageEnum
{
    Engine,
    WheelFrontLeft,
    WheelFrontRight,
    WheelBackLeft,
    WheelBackRight
}

/// <summary>
/// Names of the tutorial steps.
/// </summary>
public enum tutorial
{
    none,
    tires,
    winch,
    winchEnd
}
