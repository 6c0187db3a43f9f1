/*
 * Wraps an AudioMixer asset in a singleton that finds mixer groups by slash-separated paths below
 * Master. LoadNames caches the group names once, and each path segment is checked against that
 * cache before the mixer is searched. FindGroup returns the first match or null, and the volume
 * helpers set or read exposed parameters through the mixer of the first group.
 */
using UnityEngine;
using UnityEngine.Audio;

public class TheAudioMixer : Singleton<TheAudioMixer>
{
    [SerializeField]
    AudioMixer m_asset;
    public static AudioMixer asset
    {
        get { return single.m_asset; }
    }

    AudioMixerGroup[] m_groups = null;
    string[] m_groupNames = null;

    //Empeche instanciation externe
    TheAudioMixer() : base(CtorArg) { }

    override protected void SingletonAwake()
    {
        LoadNames();
    }

    void Start()
    {

    }

    void Update()
    {

    }

    void LoadNames()
    {
        // Caches the groups matching Master; CheckPathComponents accepts only segments found among
        // their names.
        m_groups = asset.FindMatchingGroups("Master");
        m_groupNames = new string[m_groups.Length];
        for (int i = 0; i < m_groupNames.Length; i++)
        {
            m_groupNames[i] = m_groups[i].name;
        }
    }

    public static AudioMixerGroup[] FindGroups(string nodePath = "")
    {
        //Si vide on renvoi la racine, le master
        if (string.IsNullOrEmpty(nodePath))
        {
            return single.m_groups;
        }
        // For example, Ambiant becomes Master/Ambiant, and both of its segments must be cached
        // names.
        string searchPath = "Master" + "/" + nodePath;
        if (!CheckPathComponents(searchPath))
        {
            return null;
        }
        //Si non on cherche tous les sous éléments pour avoir la liste de tous les niveaux
        AudioMixerGroup[] _groups = asset.FindMatchingGroups(searchPath);
        if (_groups.Length == 0)
        {
            Debug.Log("Path " + searchPath + " doesn't exists in the AudioMixer");
            return null;
        }
        return _groups;
    }
    //Retourne la première couche
    public static AudioMixerGroup FindGroup(string path = "")
    {
        var groups = FindGroups(path);
        // A null from FindGroups is passed on as null.
        return groups == null ? null : groups[0];
    }

    public static void SetAudioMixerVolume(string volumeName, float volume)
    {
        // An empty path makes FindGroup return the first cached group, whose audioMixer is the
        // asset; volumeName must be a parameter exposed on that mixer.
        FindGroup().audioMixer.SetFloat(volumeName, volume);
    }

    public static float GetAudioMixerVolume(string volumeName)
    {
        float volume;
        // A name the mixer does not expose makes GetFloat fail, and the method then logs and
        // returns 0.
        if (FindGroup().audioMixer.GetFloat(volumeName, out volume))
        {
            return volume;
        }
        Debug.Log("Error : the name audiomixer is false");
        return 0.0f;
    }
    private static bool CheckPathComponents(string path)
    {
        string[] paths = path.Split('/');
        foreach (string s in paths)
        {
            if (!System.Linq.Enumerable.Contains(single.m_groupNames, s))
            {
                Debug.Log("Invalid name " + s + " in path " + path);
                return false;
            }
        }
        return true;
    }
}
