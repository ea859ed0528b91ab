/*
 * Runs one play session. On Awake it initializes the task controller and spawns the chosen car
 * from Resources, applies upgrades to its torque and drops it onto the current task's first path
 * point. It shows the win menu when the task controller reports completion, and the lose screen
 * two seconds after GameOver. Pausing sets Time.timeScale to 0; Play, Restart, Menu and NextLevel
 * set it back to 1 and save player data before loading a scene. Other scripts reach it through the
 * lazily found static instance.
 */
using DG.Tweening;
using FyberPlugin;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
    
public class GameManager : MonoBehaviour
{
    public TutorController tutorialControler;
    public TaskController taskController;
    public NavigationController navigationController;

    public GameObject lose_screen;
    public Text loseText;
    public TextManager textManager;

    [SerializeField]
    LayerMask layerSpawn;

    [Header("GUIs")]
    [Tooltip("Shared between all cars GUI")]
    public GameObject commonGUI;
    [Tooltip("Shared between all cars car GUI")]
    public GameObject commonCarGUI;

    public Text missionInPauseText;
    public GameObject lowOnButton;
    public GameObject lowOffButton;

    public GameObject diffLockOnButton;
    public GameObject diffLockOffButton;
    
    [SerializeField] private Button btnRestart;


    private OffroadCarController carController;

    public Transform playerTransform;

    [Header("Offroad Settings")]
    public Image DirtImage;
    public AudioSource MudAudioSource;
    public AudioSource SplashAudioSource;

    public CarView playerCar;
    public bool inDirt() { return carController.inDirt; }

    public LoadingScreen LodadScreen;

    /// <summary>
    /// Filled on first access by searching the scene, and filled again after the cached object is
    /// destroyed, because a destroyed Unity object tests false.
    /// </summary>
    private static GameManager _instance;

    public static GameManager instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType<GameManager>();
            }
            return _instance;
        }
    }
    /// <summary>
    /// Task initialization must come first, because ChooseCar reads
    /// taskController.currentTask.pathPoints to place the car.
    /// </summary>
    private void Awake()
    {
        taskController.Init();
        ChooseCar();

    }

    /// <summary>
    /// Registered in Start, so every scene loaded afterwards begins unpaused, even if it was left
    /// at timeScale 0.
    /// </summary>
    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Time.timeScale = 1;
    }
    private void Start()
    {
        taskController.MissionCompleted += ShowWinMenu;
        SceneManager.sceneLoaded += OnSceneLoaded;
        // Saved data is loaded before the saved steering type is applied to RCC_Settings.
        PlayerData.instance.LoadData(); SetStereringType(PlayerData.steeringType);
    }

    public void ShowADS()
    {
        GMHZ_Show.Instance.ShowNow();
    }

    public void TeleportToFinish() { PlayerData.instance.Teleport(); }
    public bool rain;

    private void ChooseCar()
    {
        // The prefab path is Cars/ plus the enum name of the current car type, so each type needs
        // a prefab of that exact name under Resources.
        GameObject prefab = Resources.Load<GameObject>("Cars/" + PlayerData.carInformation.currentCar.type.ToString());
        playerCar = Instantiate(prefab).GetComponent<CarView>();
        playerCar.view.SetActive(true);

        playerCar.view.GetComponent<RCC_CarControllerV3>().enabled = true;

        // Upgrades add linearly. Engine 3 with EngineUpgrade 2 gives 3*50+100*2 = 350, and brake 2
        // with BrakeUpgrade 1 gives 2*200+100 = 500.
        playerCar.view.GetComponent<RCC_CarControllerV3>().engineTorque = PlayerData.carInformation.currentCar.engineOriginal * 50 + 100 * PlayerData.carInformation.currentCar.EngineUpgrade;
        playerCar.view.GetComponent<RCC_CarControllerV3>().brakeTorque = PlayerData.carInformation.currentCar.brakeOriginal * 200 + 100 * PlayerData.carInformation.currentCar.BrakeUpgrade;
        carController = playerCar.GetComponent<OffroadCarController>();
        carController.Init(lowOnButton, lowOffButton, diffLockOnButton, diffLockOffButton, playerCar.view.GetComponent<RCC_CarControllerV3>().engineTorque, playerCar.view.GetComponent<RCC_CarControllerV3>().maxspeed);

        var particles = playerCar.view.GetComponentsInChildren<ParticleSystem>();
        foreach (var particle in particles)
        {
            particle.transform.gameObject.SetActive(true);

        }
        playerTransform = playerCar.transform;

        FindObjectOfType<RCCCarCamera>().playerCar = playerTransform;
        commonGUI.SetActive(true);
        commonCarGUI.SetActive(true);
        if (taskController.currentTask.pathPoints.Count != 0)
        {
            // Lifting the car 100 units above the first path point makes the downward ray from its
            // floor marker start above the terrain.
            playerCar.gameObject.transform.position = taskController.currentTask.pathPoints[0].transform.position + Vector3.up * 100;
            playerCar.gameObject.transform.eulerAngles = taskController.currentTask.pathPoints[0].transform.eulerAngles;
            if (playerCar.FloorTransform != null)
            {
                // The ray reaches 500 units on layerSpawn only, and moving down by the hit
                // distance sets the floor marker on the hit surface. With no hit the method
                // returns here, and HoldBrake is not started.
                if (!Physics.Raycast(new Ray(playerCar.FloorTransform.position, Vector3.down), out RaycastHit hit, 500, layerSpawn)) return;
                playerCar.transform.position += Vector3.down * hit.distance;
            }

            else
            {

                // Without a floor marker, the car is placed 1 unit above the path point with that
                // point's rotation.
                playerTransform.transform.position = new Vector3(taskController.currentTask.pathPoints[0].transform.position.x, taskController.currentTask.pathPoints[0].transform.position.y + 1, taskController.currentTask.pathPoints[0].transform.position.z);
                playerTransform.transform.rotation = taskController.currentTask.pathPoints[0].transform.rotation;
            }
        }
        StartCoroutine(HoldBrake());
    }
    float holdTime = 0;
    /// <summary>
    /// Holds the car still with full brake for 2 seconds of scaled time. It makes no progress while
    /// timeScale is 0. holdTime is reset so it can run again.
    /// </summary>
    IEnumerator HoldBrake()
    {

        while (holdTime < 2)
        {
            holdTime += Time.deltaTime;
            // Each frame the velocity is zeroed and a large brake input applied, so the car cannot
            // roll while it settles.
            playerCar.view.GetComponent<Rigidbody>().velocity = Vector3.zero;
            playerCar.view.GetComponent<RCC_CarControllerV3>().brakeInput = 10000f;
              playerCar.view.GetComponent<RCC_CarControllerV3>().GearBox();
            yield return null;
        }
        holdTime = 0;
        yield return null;
    }
        
    public void ShowWinMenu()
    {
        AudioManager.instance.PlaySound("win");
        Pause();
        foreach (var extraGUI in taskController.gameGUI)
        {
            extraGUI.SetActive(false);
        }

        // The level is advanced before saving, so saved progress already points at the next
        // mission; NextLevel compares this value.
        PlayerData.missionLevel++;

        instance.commonGUI.SetActive(false);

        PlayerData.instance.SaveData();


    }
    #region GUI Events
    public void DiffLock()
    {
        carController.DiffLock();
    }

    public void LowGear()
    {
        carController.LowGear();
    }
    #endregion
    public void GameOver(CauseOfDeath causeOfDeath)
    {
        foreach (var extraGUI in taskController.gameGUI)
        {
            extraGUI.SetActive(false);

        }
        instance.commonGUI.SetActive(false);

        FindObjectOfType<RCCCamManager>().cameraChangeCount = 10;
        FindObjectOfType<RCCCamManager>().ChangeCamera();

        // The lose screen follows a 2-second wait in scaled time, so play continues until
        // ShowGameOver pauses. Restart is disabled only for a wrecked car.
        StartCoroutine(ShowGameOver(causeOfDeath));

        if (btnRestart == null) return;
        if (causeOfDeath == CauseOfDeath.brokenCar)
        {
            btnRestart.interactable = false;
        }
        else
        {
            btnRestart.interactable = true;
        }
        return;
    }
    /// <summary>
    /// Counts losses on the same missionLevel, tracked with lastLoseLevel. Both are static, so they
    /// survive scene reloads. Two losses on level 4 give 2, and a loss on level 5 resets the count
    /// to 1.
    /// </summary>
    static int loseThatLevel = 0;
    IEnumerator ShowGameOver(CauseOfDeath causeOfDeath)
    {
        yield return new WaitForSeconds(2);
        switch (causeOfDeath)
        {
            case CauseOfDeath.timer:
                loseText.text = "Time's up!";
                break;
            case CauseOfDeath.drowning:
                loseText.text = "You sunk!";
                break;
            case CauseOfDeath.brokenCar:
                loseText.text = "The truck is wrecked. Mission failed.";
                break;
            default:
                loseText.text = string.Empty;
                break;
        }
        Pause();
        Debug.Log("Game Over");
        lose_screen.SetActive(true);
        AudioManager.instance.PlaySound("fail");

        if (PlayerData.missionLevel != lastLoseLevel)
        {
            lastLoseLevel = PlayerData.missionLevel;
            loseThatLevel = 0;
        }

        loseThatLevel++;

    }

    /// <summary>
    /// timeScale 0 also freezes WaitForSeconds and HoldBrake, which advance on scaled time.
    /// </summary>
    public void Pause()
    {
        Time.timeScale = 0;
    }

    public void Play(bool isAutoASave = true)
    {
        Time.timeScale = 1;
        if (isAutoASave) PlayerData.instance.SaveData();
    }

    public void Restart()
    {
        Play();

        PlayerData.instance.SaveData();
        LoadGameLevel();

    }
    static int lastLoseLevel;
    void LoadGameLevel()
    {
        // Regular packs load by scene name through Loading. DLC packs show the loading backdrop
        // and load through the DLC manager.
        var sceneName = PlayerData.levelPackInformation.CurrentLevelPackInfo.SceneName;
        if (!PlayerData.levelPackInformation.CurrentLevelPackInfo.isDLC)
        {
            Loading.LoadLevel(sceneName);
            return;
        }
        Loading.Instance.Back.SetActive(true);
        Debug.Log(sceneName);
        Singleton<DLCSystem.DLCManager>.Instance.LoadSceneFromDLC(sceneName, null);
    }

    public void Menu()
    {
        Play();
        PlayerData.isLoadedFromGame = true;

        PlayerData.instance.SaveData();
        Loading.LoadLevel("Menu");
    }

    public void NextLevel()
    {
        // With highestLevel 10, winning level 9 makes missionLevel 10 in ShowWinMenu, so this
        // sends the player to the menu instead.
        var levelHighest = PlayerData.levelPackInformation.CurrentLevelPackInfo.CurrentLevelSubpackInfo.highestLevel;
        if (PlayerData.missionLevel == levelHighest)
        {
            Menu();
            return;
        }

        Play();
        print("PlayerData.missionLevel = " + PlayerData.missionLevel);
        PlayerData.instance.SaveData();
        LoadGameLevel();

    }

    //Load scene in background
    IEnumerator cr_LoadLevel(string scene)
    {
        // The async operation's progress feeds the loading screen. Play(false) then restores
        // timeScale without saving.
        AsyncOperation ao = SceneManager.LoadSceneAsync(scene);
        while (!ao.isDone)
        {
            LodadScreen.value = ao.progress;
            yield return null;
        }

        yield return null;
        ao.allowSceneActivation = true;
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        Play(false);
    }

    [ContextMenu("Delete All Saves")]
    public void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
        Debug.Log("All Saves Deleted ");
    }

    public void UpdateRotation(Transform target)
    {
        // The car turns to face the target, and the main camera's RCCCarCamera transform copies
        // the car's new rotation.
        playerTransform.transform.LookAt(target);

        Camera.main.GetComponent<RCCCarCamera>().transform.rotation = playerTransform.transform.rotation;
    }
    public void ResetCameraWiew()
    {
        Camera.main.GetComponent<RCCCarCamera>().Init();
    }


    /// <summary>
    /// Stores the choice, then maps it onto RCC_Settings: 1 uses the steering wheel, 2 the
    /// accelerometer, 3 neither. Any other value is stored but leaves the settings unchanged.
    /// </summary>
    public void SetStereringType(int i)
    {
        PlayerData.steeringType = i;
        var carController = instance.playerCar.GetComponent<RCC_CarControllerV3>();
        if (PlayerData.steeringType == 1)
        {
            RCC_Settings.instance.useSteeringWheelForSteering = true;
            RCC_Settings.instance.useAccelerometerForSteering = false;
        }
        if (PlayerData.steeringType == 2)
        {
            RCC_Settings.instance.useAccelerometerForSteering = true;
            RCC_Settings.instance.useSteeringWheelForSteering = false;
        }
        if (PlayerData.steeringType == 3)
        {
            RCC_Settings.instance.useAccelerometerForSteering = false;
            RCC_Settings.instance.useSteeringWheelForSteering = false;
        }
    }
}
