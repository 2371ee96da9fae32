using UnityEngine;
using UnityStandIn;

/// <summary>
/// The host's part of the scene "FirstScene", which Unity opens first: the manager, the loading screen with its
/// loading camera, and the pause menu, joined as the scene joins them.
/// </summary>
public static class FirstScene
{
    public static void Register() => Engine.Register(SceneChanger.nameSceneChanger, Build);

    static void Build()
    {
        var loading = new GameObject("LoadingScreen");
        LoadingScreen loadingScreen = loading.AddComponent<LoadingScreen>();
        loadingScreen.loadingGroup = Child(loading, "LoadingGroup");
        loadingScreen.loadingCanvasGroup = loadingScreen.loadingGroup.AddComponent<CanvasGroup>();
        GameObject cameraObject = Child(loading, "LoadingCamera");
        cameraObject.SetActive(false);
        loadingScreen.cameraM = cameraObject.AddComponent<Camera>();
        loading.AddComponent<CameraForLoading>().cameraLoading = loadingScreen.cameraM;

        var manager = new GameObject("SceneChanger");
        manager.AddComponent<SceneChanger>().loadingScreen = loadingScreen;

        var pause = new GameObject("PauseMenu");
        PauseMenu pauseMenu = pause.AddComponent<PauseMenu>();
        GameObject canvas = Child(pause, "PauseCanvas");
        pauseMenu.canvasPauseMenu = canvas.AddComponent<Canvas>();
        pauseMenu.mainGroup = Child(canvas, "Main");
        pauseMenu.optionsGroup = Child(canvas, "Options");
    }

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    /// <summary>Runs frames until SceneChanger has finished loading, then while the screen fades out.</summary>
    public static void RunWhileLoading()
    {
        do Engine.Frame(); while (SceneChanger.isLoading);
        Engine.Run(1.5f);
    }
}
