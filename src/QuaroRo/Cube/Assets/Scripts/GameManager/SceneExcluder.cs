/*
 * Keeps this object alive across scene loads and destroys it as soon as a scene whose name appears
 * in sceneNames is loaded; the O and P keys load build indices 0 and 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.SceneManagement;

public class SceneExcluder : MonoBehaviour
{
    [SerializeField]
    string[] sceneNames;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        SceneManager.sceneLoaded += OnSceneChange;
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.O))
        {
            SceneManager.LoadScene(0);
        }

        if (Input.GetKeyDown(KeyCode.P))
        {
            SceneManager.LoadScene(1);
        }
    }

    /// <summary>
    /// Unsubscribing from the static sceneLoaded event stops it from calling back into a destroyed
    /// object.
    /// </summary>
    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneChange;
    }
    
    void OnSceneChange(Scene scene, LoadSceneMode mode)
    {
        if (sceneNames != null)
        {
            IEnumerable<string> match = sceneNames.Where(s => s == scene.name);
            if(match.Count() > 0)
            {
                Destroy(gameObject);
            }
        }
    }
}
