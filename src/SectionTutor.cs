/*
 * Serializable data for a tutorial: a section groups its named steps with the scene objects it
 * owns, and each step writes its description into a text element and toggles its canvas and
 * objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class SectionTutor
{
    public string NameSection;
    public OnTutorialTriggerEnter PositionStart;
    public List<StepTutor> StepsTutor;
    public GameObject[] SectionGameObjects;

    public void ActivateGameObject(bool isActivate)
    {
        // Each array entry must be assigned, because a null slot throws partway through and leaves
        // the earlier objects already switched.
        foreach (var item in SectionGameObjects) item.SetActive(isActivate);
    }
}

[System.Serializable]
public class StepTutor
{
    public string Name;
    public string Description;
    public Text StepText;
    public GameObject GameObjectCanvas;
    public GameObject[] GameObjectsStep;
    public Button CloseButton;

    public void OnStep()
    {
        StepText.text = Description;
        GameObjectCanvas.SetActive(true);
        foreach (var item in GameObjectsStep)
            item.SetActive(true);
    }

    /// <summary>
    /// StepText is left unchanged here; the next OnStep overwrites it.
    /// </summary>
    public void OffStep()
    {
        GameObjectCanvas.SetActive(false);
        foreach (var item in GameObjectsStep)
            item.SetActive(false);
    }
}
