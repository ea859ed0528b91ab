// The host's part: what Unity's physics and input would deliver to the player's car. Triggers
// and collisions reach the scripts through SendMessage, as the engine's physics would send them.
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
    public static GameObject Car => GameManager.instance.playerCar.gameObject;
    static Collider Body => Car.GetComponent<BoxCollider>();

    /// <summary>The car touches a trigger; a disabled collider reports nothing.</summary>
    public static void Enter(GameObject trigger)
    {
        var box = trigger.GetComponent<BoxCollider>();
        if (box == null || box.enabled) trigger.SendMessage("OnTriggerEnter", Body);
    }

    public static void Exit(GameObject trigger) => trigger.SendMessage("OnTriggerExit", Body);

    /// <summary>The car drives to the trigger's place and enters it.</summary>
    public static void Reach(GameObject trigger)
    {
        Car.transform.position = trigger.transform.position + Vector3.up;
        Enter(trigger);
    }

    /// <summary>Speed along the car's heading, in metres per second, and the throttle.</summary>
    public static void Drive(float metresPerSecond, float gas)
    {
        Car.GetComponent<Rigidbody>().velocity = Car.transform.forward * metresPerSecond;
        Car.GetComponent<RCC_CarControllerV3>().gasInput = gas;
    }

    /// <summary>A collision at a point given in the car's own space (x right, z forward).</summary>
    public static void Hit(Vector3 localPoint) =>
        Car.SendMessage("OnCollisionEnter", new Collision(Car.transform.TransformPoint(localPoint)));

    public static void Click(string button) => Scenes.Find(button).GetComponent<Button>().onClick.Invoke();
}
