/*
 * Keeps the most recently awakened Loading in Instance; LoadLevel is static, so it works before
 * any Loading exists.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour
{
    public static Loading Instance;

    [Tooltip("Backdrop shown while a scene loads")]
    public GameObject Back;

    private void Awake()
    {
        Instance = this;
    }

    public static void LoadLevel(string scene)
    {
        SceneManager.LoadScene(scene);
    }
}
