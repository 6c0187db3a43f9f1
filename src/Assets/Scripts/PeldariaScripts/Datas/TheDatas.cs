/*
 * Holds player tuning values and persistent save data behind static properties on a singleton. The
 * tuning values live only in memory. The save data, made of the highest unlocked level and the
 * option settings, is written to and read from a JSON file under Application.persistentDataPath by
 * Save and Load. ResetData, run from the singleton's awake hook, sets the save data back to level
 * 1 and the inspector's default options.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;

public class TheData : Singleton<TheData>
{
    Savable m_savable;

    [SerializeField]
    OptionSetting m_defaultOptionSetting = new OptionSetting();

    //Player settings
    float m_speedMove = 8f;
    float m_jumpPow = 9f;
    float m_speedRotation = 360f * 4f;
    float m_radiusGround = 0.02f;
    float m_speedPush = 4f;
    float m_heightAuto = 0.25f;
    float m_fallTime = 0.005f;
    float m_autoClimb = 0.2f;
    //Camera settings
    Vector3 m_offsetRefCam = new Vector3(0f, 1f, 0f);

    TheData() : base(CtorArg) { }

    public static float SpeedMove
    {
        get { return single.m_speedMove; }
        set { single.m_speedMove = value; }
    }

    public static float JumpPow
    {
        get { return single.m_jumpPow; }
        set { single.m_jumpPow = value; }
    }

    public static float SpeedRotation
    {
        get { return single.m_speedRotation; }
        set { single.m_speedRotation = value; }
    }

    public static float RadiusGround
    {
        get { return single.m_radiusGround; }
        set { single.m_radiusGround = value; }
    }

    public static float SpeedPush
    {
        get { return single.m_speedPush; }
        set { single.m_speedPush = value; }
    }

    public static float HeightAuto
    {
        get { return single.m_heightAuto; }
        set { single.m_heightAuto = value; }
    }

    public static float FallTime
    {
        get { return single.m_fallTime; }
        set { single.m_fallTime = value; }
    }

    public static float AutoClimb
    {
        get { return single.m_autoClimb; }
        set { single.m_autoClimb = value; }
    }

    public static Vector3 OffsetRefCam
    {
        get { return single.m_offsetRefCam; }
        set { single.m_offsetRefCam = value; }
    }

    public static int UnlockedLevel
    {
        get { return single.m_savable.m_unlockedLevel; }
        set { single.m_savable.m_unlockedLevel = value; }
    }

    /// <summary>
    /// Only raises the stored level: with 3 unlocked, passing 2 keeps 3 and passing 5 stores 5.
    /// </summary>
    public static void IncrementUnlockedLevel(int currentLevel)
    {
        if (currentLevel > single.m_savable.m_unlockedLevel)
        {
            single.m_savable.m_unlockedLevel = currentLevel;
        }
    }

    public static OptionSetting OptionSetting
    {
        get { return single.m_savable.m_optionSetting; }
        set { single.m_savable.m_optionSetting = value; }
    }
    public static void Save() {

        // Load reads from this same path. The Save folder is created first because
        // File.WriteAllText does not create directories.
        string savePath = Application.persistentDataPath + "/Save/TestSave.save";
        Directory.CreateDirectory(Path.GetDirectoryName(savePath));
        File.WriteAllText(savePath, JsonUtility.ToJson(single.m_savable));
    }

    public static void Load() {

        string savePath = Application.persistentDataPath + "/Save/TestSave.save";

        // With no save file, the current data, normally what ResetData set, stays in place.
        if (File.Exists(savePath))
        {
            single.m_savable = JsonUtility.FromJson<Savable>(File.ReadAllText(savePath));
        }
    }

    public static void ResetData() {

        single.m_savable.m_unlockedLevel = 1;
        // The round trip through JSON yields a separate copy, so later edits to the option
        // settings leave m_defaultOptionSetting as it was.
        single.m_savable.m_optionSetting = JsonUtility.FromJson<OptionSetting>(JsonUtility.ToJson(single.m_defaultOptionSetting));
    }

    override protected void SingletonAwake()
    {
        ResetData();

    }
}
