/*
 * Level-select button: Set names the object and its label by the level number and starts it
 * locked, and the Open setter switches interactivity, sprite and label visibility together.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ButtonLevel : MonoBehaviour
{
    public Sprite OpenLevel, ClosedLevel;

    public Image img;
    public Text LevelText;
    public Button btn;

    public bool Opened;

    static UnityAction di;

    public bool Open
    {
        set
        {
            Opened = value;
            btn.interactable = Opened;
            img.sprite = Opened ? OpenLevel : ClosedLevel;
            LevelText.enabled = Opened;
        }
    }

    public void Set(int Level,MenuController mc)
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(() => { return; });
        LevelText = GetComponentInChildren<Text>();
        string levelName = Level.ToString();
        LevelText.text = levelName;
        name = levelName;
        img = GetComponent<Image>();
        transform.localScale = Vector3.one;
        // Set must assign btn, img and LevelText first, because the Open setter uses all three.
        Open = false;
    }
}
