/*
 * Serializable description of one tutorial step: its text, an optional arrow target with offsets,
 * and the step that follows.
 */
using UnityEngine;

[System.Serializable]
public class TutorialStep
{
    public tutorial name;
    public string text;
    public bool useArrow;
    public RectTransform arrowTarget;
    public Vector2 arrowOffset;
    public Vector2 textOffset;
    public tutorial nextStep;
}
