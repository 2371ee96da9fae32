/*
 * Loads and unloads levels as additive scenes around one persistent scene, named by
 * nameSceneChanger, that holds this component. A change fires OnStartChangeLevel and waits for
 * LoadingScreen to report the screen covered. It then unloads every level in levelsLoaded and
 * loads the target. Waiter coroutines treat an empty asyncOperations list as the end of the
 * change: they fire the unloaded and loaded events and clear isLoading.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Collections;
using System;


public class SceneChanger : MonoBehaviour
{
    public List<Level> levels = new List<Level>();
    public TypeLevelSection levelSectionLoadFirst = TypeLevelSection.MainMenu;
    public static UnityEvent OnULevelsLoaded = new UnityEvent();
    public static UnityEvent OnStartChangeLevel = new UnityEvent();
    public static UnityEvent<SceneChanger> OnSceneChangerLoaded = new UnityEvent<SceneChanger>();
    public static UnityEvent OnLevelsUnloaded = new UnityEvent();
    public static event Action OnLevelsLoaded;

    /// <summary>
    /// Declared before the static Level fields because static initializers run in text order. Each
    /// Level constructor adds itself to this list, so the list must already exist.
    /// </summary>
    public static List<Level> allLevels = new List<Level>(10);
    public static List<Level> levelsLoaded = new List<Level>(10);
    public static Scene sceneFromLoaded;
    public static string nameSceneChanger = "FirstScene";
    public static Level lMainMenu = new Level("MainMenu 3", TypeLevelSection.MainMenu);
    public static Level lMainMenuAdd = new Level("MainMenuAdd", TypeLevelSection.MainMenu, true);
    public static Level lTutorialScene = new Level("tutorialScene", TypeLevelSection.Game);
    public static Level lIntroCuteScene = new Level("IntroCuteScene", TypeLevelSection.Game);
    public static Level lTestScene = new Level("TestScene", TypeLevelSection.Game);
    public static Level lLevelBuncker = new Level("Level Buncker", TypeLevelSection.Game);
    public static Level lLevel_Lab = new Level("Level_Lab", TypeLevelSection.Game);
    public static Level lLevel_1 = new Level("Level_1", TypeLevelSection.Game);
    public static Level lLevelbyFensanix1 = new Level("Level by Fensanix1", TypeLevelSection.Game);
    public static Level lCredits = new Level("Credits", TypeLevelSection.Game);
    public static Level lLogo = new Level("Logo", TypeLevelSection.Game);
    public static Level lLevelLab = new Level("Level Lab", TypeLevelSection.Game);

    public LoadingScreen loadingScreen;
    /// <summary>
    /// Holds every load or unload still pending. Waiter coroutines take an empty list to mean a
    /// change has finished. LoadMe and Get start no new load of the persistent scene while the list
    /// holds anything.
    /// </summary>
    public static List<AsyncOperation> asyncOperations = new List<AsyncOperation>(10);
    public static LoadSceneParameters loadSceneParameters = new LoadSceneParameters(LoadSceneMode.Additive, LocalPhysicsMode.None);
    public static bool isLoading = false;
    /// <summary>
    /// Gates two opposite steps: UnloadAllScenes_ proceeds only while it is true, and
    /// SetAllLevelsLoaded only while it is false.
    /// </summary>
    static bool isNeedRestart_ = true;
    /// <summary>
    /// Set when loadFirstScene brought the persistent scene in from a level scene. Start then
    /// adopts that level instead of loading a first one.
    /// </summary>
    static bool isLoadedFromOtherScene = false;
    public static TypeLevelSection currentLevelSection = TypeLevelSection.MainMenu;
    private UnloadSceneOptions unloadSceneOptions_;

    void Start()
    {
        Application.targetFrameRate = 60;

        if (loadingScreen == null)
        {
            loadingScreen = FindObjectOfType<LoadingScreen>();
        }

        SetAllLevelsLoaded();

        // The persistent scene arrived through LoadMe. Start reveals the level that is already
        // running and registers it by the name saved in sceneFromLoaded.
        if (isLoadedFromOtherScene)
        {
            loadingScreen.UnHide();
            foreach (Level l in allLevels)
            {
                if (l.name == sceneFromLoaded.name)
                {
                    l.isLoaded = true;
                    l.scene = sceneFromLoaded;
                    currentLevelSection = l.section;
                    levelsLoaded.Add(l);
                    break;
                }
            }
            return;
        }
        else
        {
            // Lets LoadSomethingAsync pass its wait at once, and makes LoadingScreen.Hide return
            // without fading.
            LoadingScreen.isScreenHided = true;
            switch (levelSectionLoadFirst)
            {
                case TypeLevelSection.MainMenu:
                    LoadMainMenu();
                    break;
                case TypeLevelSection.Game:
                    LoadTutorial();
                    break;
            }
        }
        isNeedRestart_ = true;
    }

    /// <summary>
    /// Returns false, starting nothing, when the persistent scene already exists or any operation
    /// is pending. Otherwise it remembers the active scene, starts the additive load and returns
    /// true.
    /// </summary>
    public static bool LoadMe(MonoBehaviour mb)
    {
        Scene sceneChangerScene = SceneManager.GetSceneByName(SceneChanger.nameSceneChanger);
        if (sceneChangerScene.IsValid())
            return false;
        else if (asyncOperations.Count > 0)
            return false;

        sceneFromLoaded = SceneManager.GetActiveScene();
        // Runs on the caller, so destroying mb stops this coroutine, though not the load.
        mb.StartCoroutine(loadFirstScene());
        return true;
    }

    /// <summary>
    /// Returns the SceneChanger on a root of the persistent scene, but only once that scene is
    /// loaded. Otherwise it returns null. Given a caller and no pending operation, it also starts
    /// the load, so a usable result comes only on a later call.
    /// </summary>
    public static SceneChanger Get(MonoBehaviour mb = null)
    {
        SceneChanger sc = null;

        Scene scene = SceneManager.GetSceneByName(nameSceneChanger);

        if (scene.isLoaded)
        {
            GameObject[] rootGameObjects = scene.GetRootGameObjects();

            foreach (GameObject g in rootGameObjects)
            {
                sc = g.GetComponent<SceneChanger>();

                if (sc != null)
                    return sc;
            }
        }
        else if (mb == null)
        {
            Debug.LogWarning("SceneChanger not loaded");
        }
        else
        {
            if (asyncOperations.Count <= 0)
                LoadMe(mb);
        }


        return null;

    }
    static IEnumerator loadFirstScene()
    {
        isLoadedFromOtherScene = true;
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(nameSceneChanger, loadSceneParameters);
        asyncOperations.Add(asyncLoad);
        // Leaves the list on completion even when the coroutine was stopped with its caller.
        asyncLoad.completed += operation => asyncOperations.Remove(operation);
        while (!asyncLoad.isDone)
        {

            yield return null;
        }
        asyncOperations.Remove(asyncLoad);
        OnSceneChangerLoaded.Invoke(Get());
    }

    /// <summary>
    /// Replaces the level's scene with a fresh copy. It unloads the scene, reloads it by name,
    /// refreshes the handle, fires isRestared and then turns every root off. isLoaded stays true
    /// throughout.
    /// </summary>
    public IEnumerator RestartSceneAsync(Level level)
    {
        // Read before unloading, while the handle still refers to the open scene.
        string name = level.scene.name;
        AsyncOperation asyncUnload = SceneManager.UnloadSceneAsync(level.scene, unloadSceneOptions_);
        asyncOperations.Add(asyncUnload);
        while (!asyncUnload.isDone)
        {
            yield return null;
        }
        levelsLoaded.Remove(level);
        asyncOperations.Remove(asyncUnload);

        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(name, loadSceneParameters);
        asyncOperations.Add(asyncLoad);
        while (!asyncLoad.isDone)
        {
            yield return null;
        }
        asyncOperations.Remove(asyncLoad);

        level.scene = SceneManager.GetSceneByName(name);
        levelsLoaded.Add(level);
        level.isRestared.Invoke();
        level.SetActive(false);
    }

    /// <summary>
    /// Adopts scenes already open under known level names into levelsLoaded. levelSectionLoadFirst
    /// ends as the section of the last match in allLevels order.
    /// </summary>
    void SetAllLevelsLoaded()
    {
        if (!isNeedRestart_)
        {
            foreach (Level l in SceneChanger.allLevels)
            {
                Scene s = SceneManager.GetSceneByName(l.name);
                if (s.IsValid())
                {
                    l.scene = s;
                    l.isLoaded = true;
                    levelsLoaded.Add(l);
                    levelSectionLoadFirst = l.section;
                }
            }

            isNeedRestart_ = true;
        }
    }

    public void LoadMainMenu()
    {
        Load(lMainMenu);
    }

    public void LoadTutorial()
    {
        Load(lTutorialScene);
    }

    public void Load(Level l)
    {
        StartCoroutine(LoadSomethingAsync(l));
    }

    /// <summary>
    /// Loads the first level in allLevels whose name matches exactly, through Level.Load. An
    /// unknown name only logs a warning.
    /// </summary>
    public static void Load(string levelName)
    {
        foreach (Level l in allLevels)
        {
            if (l.name == levelName)
            {
                l.Load();
                return;
            }
        }
        Debug.LogWarning("Can't find " + levelName);
    }

    public IEnumerator LoadSomethingAsync(Level l)
    {
        int countOfScenes = asyncOperations.Count;
        isLoading = true;

        if(OnStartChangeLevel != null)
            OnStartChangeLevel.Invoke();

        // Hide sets LoadingScreen.isScreenHided when its fade finishes, so nothing is unloaded
        // until the screen is covered.
        while (!LoadingScreen.isScreenHided)
        {
            yield return null;
        }
        // Unloads start first, so their operations are already listed when the waiters below make
        // their first check.
        UnloadAllScenes_();
        // Waits for every pending operation, including the load started next, not only the
        // unloads.
        StartCoroutine(InvokeEventUnloadAsync_());
        StartCoroutine(LoadSceneAsync_(l));
        StartCoroutine(InvokeEventAsync_());

    }


    public void LoadIntro()
    {
        Load(lIntroCuteScene);
    }

    public void SetActiveScenes(bool active)
    {
        foreach (Level l in levelsLoaded)
        {
            l.SetActive(active);
        }
    }

    /// <summary>
    /// Only a level marked as played by Level.SetActiveOriginal restarts. The flag is cleared at
    /// once, so a second call before the reload finishes does nothing.
    /// </summary>
    public void RestartScene(Level level)
    {
        if (level.isWasPlayed)
        {
            StartCoroutine(RestartSceneAsync(level));
            level.isWasPlayed = false;
        }
    }
    public static void MoveGameObjectToScene(GameObject gameObject, Level level)
    {
        SceneManager.MoveGameObjectToScene(gameObject, level.scene);
    }
    public static T GetComponent<T>(Level level, string nameGameObject = "")
    {
        T t = default(T);

        GameObject[] objects = level.scene.GetRootGameObjects();
        foreach (GameObject g in objects)
        {
            if (nameGameObject == "" || g.name == nameGameObject)
            {
                t = g.GetComponent<T>();
                if (t != null)
                    return t;
            }
        }

        return t;
    }

    static IEnumerator LoadSceneAsync_(Level level, string name, bool inactive = false)
    {
        if (level.isLoaded)
            yield break;

        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(name, loadSceneParameters);
        asyncOperations.Add(asyncLoad);
        while (!asyncLoad.isDone)
        {
            yield return null;
        }
        asyncOperations.Remove(asyncLoad);

        level.scene = SceneManager.GetSceneByName(name);
        levelsLoaded.Add(level);
        level.isLoaded = true;
        level.name = level.scene.name;

        if (inactive)
        {
            GameObject[] objects = level.scene.GetRootGameObjects();
            foreach (GameObject g in objects)
            {
                level.activeObjects.Add(g.activeSelf);
                g.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Loads the level additively by name unless it is already open. It then records the scene,
    /// marks it loaded, sets currentLevelSection and fires OnLoadLevel.
    /// </summary>
    static IEnumerator LoadSceneAsync_(Level level, bool inactive = false)
    {
        if (level.name == "")
        {
            Debug.LogError("Load Scene without name");
            yield break;
        }


        // Waiting until nothing is pending lets an unload of this level, started in the same
        // change, clear isLoaded. Choosing the open level therefore reloads it. If the level is
        // still loaded afterwards, nothing is loaded.
        if (level.isLoaded)
        {
            while (asyncOperations.Count > 0)
            {
                yield return null;
            }
        }
        if (level.isLoaded)
            yield break;

        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(level.name, loadSceneParameters);
        asyncOperations.Add(asyncLoad);
        while (!asyncLoad.isDone)
        {
            yield return null;
        }
        asyncOperations.Remove(asyncLoad);

        level.scene = SceneManager.GetSceneByName(level.name);
        levelsLoaded.Add(level);
        level.isLoaded = true;
        currentLevelSection = level.section;

        level.OnLoadLevel.Invoke();

        // Each root's own active flag is appended to activeObjects in root order before that root
        // is turned off.
        if (inactive)
        {
            GameObject[] objects = level.scene.GetRootGameObjects();
            foreach (GameObject g in objects)
            {
                level.activeObjects.Add(g.activeSelf);
                g.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Fires OnUnloadLevel and turns the roots off before the unload starts. The level leaves
    /// levelsLoaded only after the unload is done.
    /// </summary>
    IEnumerator UnloadSceneAsync_(Level level)
    {
        if (!level.isLoaded)
            yield break;

        level.OnUnloadLevel.Invoke();
        level.SetActive(false);

        AsyncOperation asyncUnload = SceneManager.UnloadSceneAsync(level.scene, unloadSceneOptions_);
        asyncOperations.Add(asyncUnload);

        while (!asyncUnload.isDone)
        {
            yield return null;
        }
        asyncOperations.Remove(asyncUnload);
        levelsLoaded.Remove(level);
        level.isLoaded = false;
    }


    /// <summary>
    /// OnLevelsLoaded is a C# event and is null without subscribers, hence the check. Clearing
    /// isLoading last ends the CameraForLoading loop.
    /// </summary>
    IEnumerator InvokeEventAsync_()
    {
        while (asyncOperations.Count > 0)
        {
            yield return null;
        }
        if (OnLevelsLoaded != null)
            OnLevelsLoaded.Invoke();

        OnULevelsLoaded?.Invoke();
        isLoading = false;
    }

    void UnloadAllScenes_()
    {
        if (!isNeedRestart_)
            return;

        // Each unload runs up to its first yield here and leaves levelsLoaded only on a later
        // frame, so this loop never sees the list change.
        foreach (Level l in levelsLoaded)
        {
            Debug.Log("Unload " + l.name);
            StartCoroutine(UnloadSceneAsync_(l));
        }
    }


    IEnumerator InvokeEventUnloadAsync_()
    {
        while (asyncOperations.Count > 0)
        {
            yield return null;
        }
        OnLevelsUnloaded.Invoke();
    }


}
