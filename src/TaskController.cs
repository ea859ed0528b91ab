using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One mission of a level scene: the route from the start point to the finish.
/// </summary>
[Serializable]
public class MissionTask
{
    public string name;
    /// <summary>
    /// [0] is where the car starts; the last point is the finish.
    /// </summary>
    public List<Transform> pathPoints = new List<Transform>();
}

/// <summary>
/// The missions of a level scene, one per PlayerData.missionLevel.
/// </summary>
public class TaskController : MonoBehaviour
{
    public List<MissionTask> tasks = new List<MissionTask>();
    [Tooltip("GUI of the missions, hidden when one ends")]
    public GameObject[] gameGUI;

    [HideInInspector]
    public MissionTask currentTask;

    public event Action MissionCompleted;

    /// <summary>
    /// Called from GameManager.Awake, before the car is placed.
    /// </summary>
    public void Init()
    {
        currentTask = tasks[PlayerData.missionLevel];
        foreach (var gui in gameGUI)
        {
            gui.SetActive(true);
        }
    }

    /// <summary>
    /// The car is placed in GameManager.Awake, so the route is tracked from here on.
    /// </summary>
    private void Start()
    {
        if (currentTask.pathPoints.Count != 0)
        {
            GameManager.instance.navigationController.StartTrackingFree(currentTask.pathPoints);
        }
    }

    public void CompleteMission()
    {
        if (MissionCompleted != null)
        {
            MissionCompleted();
        }
    }

    /// <summary>
    /// Puts the player car at the finish point.
    /// </summary>
    public void Teleport()
    {
        GameManager.instance.playerTransform.position = currentTask.pathPoints[currentTask.pathPoints.Count - 1].position;
    }
}
