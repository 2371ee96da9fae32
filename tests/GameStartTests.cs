/*
 * Checks that FirstScene, for either choice of first section, loads its level behind the loading
 * screen, raises both load events once and hides the screen afterwards.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

public class GameStartTests : GameTest
{
    [Theory]
    [InlineData(TypeLevelSection.MainMenu, "MainMenu 3")]
    [InlineData(TypeLevelSection.Game, "tutorialScene")]
    public void FirstSceneLoadsTheFirstLevelBehindTheLoadingScreen(TypeLevelSection first, string level)
    {
        Engine.Register(level, () => new GameObject("SceneCamera") { tag = "MainCamera" }.AddComponent<Camera>());
        // These count the static C# event and the UnityEvent; each is expected to fire once per
        // level load.
        int loaded = 0, uLoaded = 0;
        SceneChanger.OnLevelsLoaded += () => loaded++;
        SceneChanger.OnULevelsLoaded.AddListener(() => uLoaded++);
        SceneManager.LoadScene(SceneChanger.nameSceneChanger);
        // The section is set right after FirstScene opens, before any frame lets it start loading.
        SceneChanger.Get().levelSectionLoadFirst = first;
        LoadingScreen screen = Object.FindObjectOfType<LoadingScreen>();

        Engine.Frame();
        Assert.True(SceneChanger.isLoading);
        Assert.False(IsOpen(level));
        Assert.True(screen.cameraM.gameObject.activeSelf);

        while (SceneChanger.isLoading) Engine.Frame();
        Assert.True(IsOpen(level));
        Assert.Equal((1, 1), (loaded, uLoaded));
        Assert.False(screen.cameraM.gameObject.activeSelf);
        Assert.True(screen.loadingGroup.activeSelf);

        // The loading group hides within 1.5 s after the load ends.
        Engine.Run(1.5f);
        Assert.False(screen.loadingGroup.activeSelf);
        Assert.False(LoadingScreen.isScreenHided);
    }
}
