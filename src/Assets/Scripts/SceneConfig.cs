/*
 * Keeps a scene's companion scenes in step with it: Awake loads the queried and composition scenes
 * by name if they are missing, and Start may make this scene active and subscribes to scene
 * events. When this scene is about to unload, its composition scenes are unloaded too.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneConfig : MonoBehaviour
{
    [SerializeField]
    bool takeMasterOnStart = false;

    [SerializeField]    
    string[] scenesToQuery = null;

    [SerializeField] 
    string[] sceneComposition = null;

    [SerializeField]
    string[] scenesNotToCollideWith = null; 

	void Awake()
	{
        if (scenesToQuery != null)
        {
            foreach (var s in scenesToQuery)
            {
                TheScenes.EnsureExistance(s);
            }
        }
        if (sceneComposition != null)
        {
            foreach (var s in sceneComposition)
            {
                TheScenes.EnsureExistance(s);
            }
        }
	}

    void Start()
    {
        if (takeMasterOnStart)
        {
            TheScenes.master = this.gameObject.scene;
        }

        // Both events are static, which is why OnDestroy unsubscribes from them again.
        SceneManager.sceneLoaded += OnSceneLoaded;

        TheScenes.beforeUnload += BeforeUnloaded;
    }
    
    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        TheScenes.beforeUnload -= BeforeUnloaded;
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scenesNotToCollideWith != null)
        {
            var unSuited = scenesNotToCollideWith.Where(s => s == scene.name);
            // Any newly loaded scene whose name is listed here causes this config's own scene to
            // unload itself.
            if (unSuited.Count() > 0)
            {
                TheScenes.UnloadAsync(this.gameObject.scene);
            }
        }
    }

    void BeforeUnloaded(Scene scene)
    {        
        // beforeUnload fires for every unloaded scene, so only this config's own scene triggers
        // the cleanup.
        if ((scene == this.gameObject.scene) && sceneComposition != null)
        {
            foreach (var s in sceneComposition)
            {
                TheScenes.EnsureInexistance(s);
            }
        }
    }
}
