using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Play sets the time scale back to 1, so a paused game resumes.
/// </summary>
public class PlayGame : MonoBehaviour 
{
	public void Play()
	{
        Time.timeScale = 1;
	}

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
