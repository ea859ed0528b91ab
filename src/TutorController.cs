using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the tutorial sections of a level: a section starts when the player enters its
/// PositionStart, and its steps are shown and closed by index.
/// </summary>
public class TutorController : MonoBehaviour
{
    public static TutorController instance;

    public List<SectionTutor> sections;

    private SectionTutor currentSection;

    private void Awake()
    {
        instance = this;
    }

    public void StartSection(OnTutorialTriggerEnter positionStart)
    {
        currentSection = sections.Find(section => section.PositionStart == positionStart);
        currentSection.ActivateGameObject(true);
        ShowStep(0);
    }

    public void ShowStep(int index)
    {
        currentSection.StepsTutor[index].OnStep();
    }

    public void CloseStep(int index)
    {
        currentSection.StepsTutor[index].OffStep();
    }
}
