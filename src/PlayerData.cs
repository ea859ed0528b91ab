/*
 * Holds player progress in static fields that survive scene loads. The first PlayerData instance
 * loads car, level pack and damage data from Resources, and LoadData then restores the saved
 * state. Gold comes from PlayerPrefs; steering, cars, level packs and the current car come from
 * one JSON file; per-car damage comes from a second file. With no GoldCurrent key, defaults are
 * built and saved instead. SaveData writes all three stores and also runs on quit; GameData and
 * PlayerDataInfoCar are the shapes written to the two files.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class GameData
{
    public static GameData Instance;
    public int currentCar;
    public int steeringType;
    public bool menuSteeringChoose;
    public bool isLoadedFromGame;
 
    public CarInfo[] cars;
    public LevelPackInfo[] levelPackInfo;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }
   
}

public class PlayerData : MonoBehaviour
{

    public static PlayerData instance = null;

    private string dataPathInfoCar;

    private const string DATA_FILE_NAME = "playerInfoPartCar.json";

    [HideInInspector]
    public int currentCar = 0; //фиксирование выбранного главного автомобиля

    public static CarInformation carInformation;

    public static LevelPackInformation levelPackInformation;

    public static DamageInfo carDamageInfo;

    public static int missionLevel = 0; //текущая миссия
    public static int missionPack = 0;
    public static int missionSubpack = 0;
    public static int steeringType;
    public static bool menuSteeringChoose;

    public static bool CrossPromoShowed;


    private static int gold;

    public static bool isLoadedFromGame;

    public static System.Action OnGoldChanged;

    /// <summary>
    /// The setter fires OnGoldChanged. Loading writes the gold field directly, so loading does not
    /// fire it.
    /// </summary>
    public static int Gold
    {
        get { return gold; }
        set
        {
            gold = value;
            if (OnGoldChanged != null)
            {
                OnGoldChanged();
            }
        }
    }



    /// <summary>
    /// Starts with a slash because it is appended to persistentDataPath as text rather than joined
    /// with Path.Combine.
    /// </summary>
    string savePath = "/playerDatav0_1.dat";

    #region DebuggingMethods

    [ContextMenu("Teleport To Finish")]
    public void Teleport()
    {
        FindObjectOfType<TaskController>().Teleport();
    }

    #endregion


    void Awake()
    {
        dataPathInfoCar = Path.Combine(Application.persistentDataPath, DATA_FILE_NAME);
        Debug.Log($"Profile path: {dataPathInfoCar}");

        // The first instance persists and loads the data. Later copies destroy themselves, so the
        // static state stays with the first instance.
        if (instance == null)
        {
            DontDestroyOnLoad(this.gameObject);
            instance = this;

            carInformation = Resources.Load<CarInformation>("Data/CarInfo");
            levelPackInformation = Resources.Load<LevelPackInformation>("Data/level_pack_information");
            carDamageInfo = Resources.Load<DamageInfo>("DamageInfo");

            // On the very first launch the daily reward is not shown at start; on later launches
            // it is. DailyRewardScript.instance must already exist at this point.
            if (!PlayerPrefs.HasKey("NotFirstTime"))
            {
                PlayerPrefs.SetString("NotFirstTime", "NotFirstTime");
                GM.Plugins.DailyReward.DailyRewardScript.instance.showAtStart = false;
            }
            else
                GM.Plugins.DailyReward.DailyRewardScript.instance.showAtStart = true;


            LoadData();
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    public void LoadData() //загрузка содержимого из сэйв файла
    {
        // Every SaveData writes GoldCurrent, so its absence marks a profile that has never been
        // saved.
        if (!PlayerPrefs.HasKey("GoldCurrent"))
        {
            LoadDefault();
        }
        else
        {
            gold = PlayerPrefs.GetInt("GoldCurrent");
            
            LoadBinaryFile();
            Load();
        }
    }

    private void LoadDefault()
    {
        // Debug builds start with a fixed nonzero gold amount, other builds with none.
        gold = Debug.isDebugBuild ? 100500 : 0;
        menuSteeringChoose = false;
        Initialize();
        // ClearData deletes every PlayerPrefs key, so NotFirstTime, written just before in Awake,
        // is written again for the next launch.
        ClearData();
        PlayerPrefs.SetString("NotFirstTime", "NotFirstTime");
        SaveData();
        LoadDefaultInfoCar();
    }


    public void SaveData() //сохранение содержимого в сэйв файл
    {
        PlayerPrefs.SetInt("GoldCurrent", gold);
        PlayerPrefs.Save();
        SaveToBinaryFile();   
        Save();
    }

    void OnApplicationQuit()
    {
        SaveData();
    }


    public void SetSteeringType(int type)
    {
        steeringType = type;
        SaveData();
    }


    void Start()
    {

    }

    [ContextMenu("Clear")]
    public void ClearData()
    {
        // DeleteAll wipes every PlayerPrefs key, GoldCurrent included, so LoadData takes the
        // default path until SaveData runs again.
        PlayerPrefs.DeleteAll();

        carInformation.Clear();
        levelPackInformation.Clear();

        dataPathInfoCar = Path.Combine(Application.persistentDataPath, DATA_FILE_NAME);
        Initialize();
    }

    private void SaveToBinaryFile()
    {
        // Gold and car damage are not stored in this file; they go to PlayerPrefs and to the
        // damage file.
        var data = new GameData
        {
            steeringType = steeringType,
            menuSteeringChoose = menuSteeringChoose,
            cars = carInformation.carInfo.ToArray(),
            levelPackInfo = levelPackInformation.levelPackInfo.ToArray(),
            isLoadedFromGame = isLoadedFromGame,
            currentCar = currentCar
        };

        // JsonUtility writes public instance fields only, so the static GameData.Instance is left
        // out.
        File.WriteAllText(Application.persistentDataPath + savePath, JsonUtility.ToJson(data));
    }
    
    private void LoadBinaryFile()
    {
        GameData data = null;
        // A missing file, or one that JsonUtility rejects with ArgumentException, leaves data
        // null. The in-memory state is then written out as a new file.
        if (File.Exists(Application.persistentDataPath + savePath))
        {
            try
            {
                data = JsonUtility.FromJson<GameData>(File.ReadAllText(Application.persistentDataPath + savePath));
            }
            catch (ArgumentException)
            {
                Debug.LogWarning("Save file could not be read.");
            }
        }

        if (data != null)
        {
            steeringType = data.steeringType;
            menuSteeringChoose = data.menuSteeringChoose;

            // The loaded resources' lists are replaced with new lists built from the saved arrays.
            carInformation.carInfo = new List<CarInfo>(data.cars);
            levelPackInformation.levelPackInfo = new List<LevelPackInfo>(data.levelPackInfo);

            isLoadedFromGame = data.isLoadedFromGame;

            currentCar = data.currentCar;
        }
        else
        {
            Initialize();
            SaveToBinaryFile();
        }
    }



    private void Save()
    {
        PlayerDataInfoCar data = SerializeTo();
        string json = JsonUtility.ToJson(data, true);
        File.WriteAllText(dataPathInfoCar, json);
        Debug.Log("SAVE");
    }

    private PlayerDataInfoCar SerializeTo()
    {
        var data = new PlayerDataInfoCar();

        data.infoCarDamage = carDamageInfo.infoCarDamage.ToArray();

        return data;
    }


    private void Load()
    {
        Debug.Log("LOAD");
        // A missing damage file falls back to one default entry per car.
        if (!File.Exists(dataPathInfoCar))
        {
            LoadDefaultInfoCar();
        }
        else
        {
            string json = File.ReadAllText(dataPathInfoCar);
            PlayerDataInfoCar data = JsonUtility.FromJson<PlayerDataInfoCar>(json);
            DeserializeFrom(data);
        }
    }

    private void LoadDefaultInfoCar()
    {
        List<InfoCarDamage> carDamageInfoTemp = new List<InfoCarDamage>();

        foreach (var nameCar in carInformation.carInfo)
        {
            carDamageInfoTemp.Add(new InfoCarDamage(nameCar.type));
        }


        carDamageInfo.infoCarDamage.Clear();
        carDamageInfo.infoCarDamage = carDamageInfoTemp;
        Debug.Log("DEFAULT LOADED");
    }

    private void DeserializeFrom(PlayerDataInfoCar data)
    {
        carDamageInfo.infoCarDamage.Clear();

        // An empty saved array also rebuilds the defaults from the current car list.
        if (data.infoCarDamage.Length != 0)
            carDamageInfo.infoCarDamage = data.infoCarDamage.ToList();

        else
            LoadDefaultInfoCar();
    }

    private void Initialize()
    {
    }
}

[Serializable]
public class PlayerDataInfoCar
{
    public InfoCarDamage[] infoCarDamage;
}
