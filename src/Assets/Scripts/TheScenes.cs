/*
 * Static wrapper over Unity's SceneManager that adds a few scene rules: scenes are looked up by
 * name, build index or path, loaded additively when absent, and unloaded by build index. The
 * "master" scene is the active scene. Every unload goes through UnloadAsync, which first raises
 * beforeUnload so listeners such as SceneConfig can react while the scene is still loaded.
 * Replacing the master unloads the current active scene and adds the new one without waiting for
 * the unload to finish.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class TheScenes
{
    public delegate void FnScene(Scene scene);
    
    /// <summary>
    /// Starting each event with an empty delegate lets it be invoked without a null check even when
    /// nobody has subscribed.
    /// </summary>
    public static FnScene beforeTakeMaster      = delegate (Scene s){};    

    public static FnScene beforeUnload        = delegate (Scene s){};
    public static FnScene onLevelMasterSceneLoaded   = delegate (Scene s){};

    //const names
    public const string kPersistent = "Persistent";

    /// <summary>
    /// Builds a fresh array of the currently loaded scenes on every read, so callers get a snapshot
    /// that later loads or unloads do not change.
    /// </summary>
    public static Scene[] scenes
    {
        get
        {
            Scene[] sceneArray = new Scene[SceneManager.sceneCount];
            for (int i = 0; i < SceneManager.sceneCount; ++i)
            {
                 sceneArray[i] =  SceneManager.GetSceneAt(i);
            }
            return sceneArray;
        }
    }

    public static Scene master
    {
        get
        {
            return SceneManager.GetActiveScene();
        }
        // Listeners see the incoming scene through beforeTakeMaster while the old one is still
        // active.
        set
        {
            beforeTakeMaster( value );
            
            SceneManager.SetActiveScene( value );
        }
    }
    /// <param name="where"> For instance, s => s.name == "MyScene"</param>
    public static Scene[] Where(Func<Scene, bool> where) 
    {   
       return scenes.Where( where ).ToArray();
    }

    public static Scene FromName(string name)
    {
        return SceneManager.GetSceneByName(name);
    }

    public static Scene FromId(int id)
    {
        return SceneManager.GetSceneByBuildIndex(id);
    }

    public static Scene FromPath(string path)
    {
        return SceneManager.GetSceneByPath(path);
    }

    /// <summary>
    /// Loads the scene additively if no loaded scene has this build index.
    /// </summary>
    /// <param name="id"></param>
    public static void EnsureExistance(int id)
    {
        // Matching is by build index, so any loaded copy of that scene counts and nothing is
        // added.
        var matchingScenes = Where( s => s.buildIndex == id );
        if (matchingScenes.Count()==0)
        {
            Add(id);
        }

    }

    public static void EnsureExistance(string name)
    {
        var matchingScenes = Where( s => s.name == name );
        if (matchingScenes.Count()==0)
        {
            Add(name);
        }
    }


    public static void EnsureInexistance(Scene scene)
    {
        // Every loaded scene sharing the given scene's build index is unloaded, so several
        // additive copies all go.
        var matchingScenes = Where( s => s.buildIndex == scene.buildIndex );        
        foreach (var matchingScene in matchingScenes)
        {
            UnloadAsync(matchingScene);
        }
    }

    public static void EnsureInexistance(string name)
    {
        EnsureInexistance(FromName(name));
    }

    public static void EnsureInexistance(int id)
    {
        EnsureInexistance(FromId(id));
    }

    /// <summary>
    /// Makes the object persistent. It will not be destroyed on scene change.
    /// </summary>
    /// <param name="go"></param>
    public static void MakePersistent(GameObject go)
    {
        // The persistent scene must be loaded before the move, since the object is moved into it
        // by name.
        EnsurePersistentExistence();
        MoveObject(go, kPersistent);
    }

    public static void EnsurePersistentExistence()
    {
        // IsValid is false when no loaded scene has that name, which is the case that triggers the
        // additive load.
        if (!FromName(kPersistent).IsValid())
        {            
            Add(kPersistent);
        }
    }

    public static void MoveObject(GameObject go, Scene scene)
    {   
        SceneManager.MoveGameObjectToScene(go, scene);
    }

    public static void MoveObject(GameObject go, int id)
    {
        MoveObject(go, FromId(id));
    }

    public static void MoveObject(GameObject go, string name)
    {
        MoveObject(go, FromName(name));
    }

    public static void Load(int id, LoadSceneMode mode)
    {
        SceneManager.LoadScene(id, mode);
    }
    public static void Load(string name, LoadSceneMode mode)
    {
        SceneManager.LoadScene(name, mode);
    }
    
    public static AsyncOperation LoadAsync(int id, LoadSceneMode mode)
    {
        return SceneManager.LoadSceneAsync(id, mode); 
    }
    public static AsyncOperation LoadAsync(string name, LoadSceneMode mode)
    {
        return SceneManager.LoadSceneAsync(name, mode); 
    }

    public static AsyncOperation UnloadAsync(Scene scene)
    {
        // Raised before the unload request so handlers still see the scene loaded; SceneConfig
        // uses this to unload its composition scenes.
        beforeUnload( scene );
        return SceneManager.UnloadSceneAsync(scene);
    }
    public static AsyncOperation UnloadAsync(int id)
    {
        return UnloadAsync(FromId( id ) );
    }
    public static AsyncOperation UnloadAsync(string name)
    {
        return UnloadAsync( FromName(name) );
    }

    public static void Add(int id)
    {
        Load( id, LoadSceneMode.Additive );
    }
    public static void Add(string name)
    {
        Load( name, LoadSceneMode.Additive );
    }

    public static AsyncOperation AddAsync(int id)
    {
        return LoadAsync(id, LoadSceneMode.Additive);
    }
    public static AsyncOperation AddAsync(string name)
    {
        return LoadAsync(name, LoadSceneMode.Additive);
    }

    public static void Replace(Scene from, int toId)
    {        
        // The unload is not awaited, so the new scene starts loading while the old one is still
        // being removed.
        UnloadAsync(from);
        Add(toId);
    }
    public static void Replace(Scene from, string toName)
    {        
        UnloadAsync(from);
        Add(toName);
    }

    public static AsyncOperation ReplaceAsync(Scene from, int toId)
    {        
        UnloadAsync(from);
        return AddAsync(toId);
    }
    public static AsyncOperation ReplaceAsync(Scene from, string toName)
    {        
        UnloadAsync(from);
        return AddAsync(toName);
    }

    /// <summary>
    /// Does not set master itself; a SceneConfig with takeMasterOnStart in the new scene can do so.
    /// </summary>
    public static void LoadMaster(int id)
    {
        Replace(master, id);
    }

    public static void LoadMaster(string name)
    {
        Replace(master, name);
    }

    public static AsyncOperation LoadMasterAsync(int id)
    {
        AsyncOperation ao = ReplaceAsync(master, id);
        // Once the new scene has finished loading it is made active through the master setter, so
        // beforeTakeMaster fires then.
        ao.completed += (AsyncOperation a) =>{ master = FromId(id); }; 
        return ao;
    }

    public static AsyncOperation LoadMasterAsync(string name)
    {
        AsyncOperation ao = ReplaceAsync(master, name);
        ao.completed += (AsyncOperation a) =>{ master = FromName(name); }; 
        return ao;
    }
}
