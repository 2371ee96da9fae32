/*
 * Exercises the scene manager and its levels: a full level change with fade and events, an unknown
 * name, bringing up the manager from a level opened directly, restarts, object queries inside a
 * level, and level exits that save the player. Most tests start from StartGame and then wait with
 * RunUntil or fixed Engine.Run spans, because loading, fading and uncovering finish over later
 * frames.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

public class SceneFlowTests : GameTest
{
    [Fact]
    public void LevelChangeFadesUnloadsLoadsAndUncovers()
    {
        StartGame();
        LoadingScreen screen = UnityEngine.Object.FindObjectOfType<LoadingScreen>();
        // Each counter should end at exactly 1 after one full change.
        int unloaded = 0, loaded = 0, levelsUnloaded = 0, levelsLoaded = 0;
        SceneChanger.lMainMenu.OnUnloadLevel.AddListener(() => unloaded++);
        SceneChanger.lLevel_1.OnLoadLevel.AddListener(() => loaded++);
        SceneChanger.OnLevelsUnloaded.AddListener(() => levelsUnloaded++);
        SceneChanger.OnULevelsLoaded.AddListener(() => levelsLoaded++);

        SceneChanger.Load("Level_1");
        // The fade must cover the screen first: alpha is about 1 while the main menu is still open
        // and its unload event has not fired.
        RunUntil(() => LoadingScreen.isScreenHided);
        Assert.Equal(1, screen.loadingCanvasGroup.alpha, 1);
        Assert.True(IsOpen("MainMenu 3"));
        Assert.Equal(0, unloaded);

        RunUntil(() => !SceneChanger.isLoading);
        Assert.False(IsOpen("MainMenu 3"));
        Assert.True(IsOpen("Level_1"));
        Assert.Equal(TypeLevelSection.Game, SceneChanger.currentLevelSection);
        // After the change only Level_1 is tracked as loaded and the section is Game.
        Assert.Equal(new[] { SceneChanger.lLevel_1 }, SceneChanger.levelsLoaded);

        // The extra 1.5 seconds lets the screen uncover; by then each of the four events has fired
        // once.
        Engine.Run(1.5f);
        Assert.Equal((1, 1, 1, 1), (unloaded, loaded, levelsUnloaded, levelsLoaded));
        Assert.False(screen.loadingGroup.activeSelf);
    }

    [Fact]
    public void UnknownLevelNameOnlyWarns()
    {
        StartGame();
        // Output is captured only around the Load call, so the warning must be written during it;
        // finally restores the real writer even if Load throws.
        var console = new StringWriter();
        TextWriter stdout = Console.Out;
        Console.SetOut(console);
        try { SceneChanger.Load("NoSuchLevel"); }
        finally { Console.SetOut(stdout); }
        // A second later nothing is loading and the main menu is still open.
        Engine.Run(1);

        Assert.Contains("Can't find NoSuchLevel", console.ToString());
        Assert.False(SceneChanger.isLoading);
        Assert.True(IsOpen("MainMenu 3"));
    }

    [Fact]
    public void LevelOpenedDirectlyBringsUpTheManagerOnce()
    {
        SceneChanger announced = null;
        SceneChanger.OnSceneChangerLoaded.AddListener(sc => announced = sc);
        OpenScene("Level_1", () =>
        {
            // Two bootstraps run in the same scene, yet only one FirstScene may open and one
            // manager be announced.
            new GameObject("Bootstrap").AddComponent<LoadFirstScene>();
            new GameObject("Bootstrap again").AddComponent<LoadFirstScene>();
        });

        RunUntil(() => announced != null);
        // The exact list shows FirstScene opened once beside the level and the level was not
        // reloaded.
        Assert.Equal(new[] { "Level_1", "FirstScene" }, Engine.OpenScenes);
        Assert.Same(SceneChanger.Get(), announced);
        Assert.True(SceneChanger.lLevel_1.isLoaded);
        Assert.Equal(new[] { SceneChanger.lLevel_1 }, SceneChanger.levelsLoaded);
        Assert.Equal(TypeLevelSection.Game, SceneChanger.currentLevelSection);
        // LoadMe returns false for the manager that is already registered.
        Assert.False(SceneChanger.LoadMe(announced));
        Engine.Run(1.5f);
        Assert.False(UnityEngine.Object.FindObjectOfType<LoadingScreen>().loadingGroup.activeSelf);

        announced.LoadMainMenu();
        RunUntil(() => !SceneChanger.isLoading);
        // Sorted because only which scenes are open is checked, not their order: Level_1 is gone
        // and FirstScene stays.
        Assert.Equal(new[] { "FirstScene", "MainMenu 3" }, Engine.OpenScenes.OrderBy(s => s));
    }

    [Fact]
    public void ManagerLoadEndsEvenWhenItsCallerIsDestroyed()
    {
        GameObject bootstrap = null;
        OpenScene("Level_1", () => bootstrap = new GameObject("Bootstrap"));
        // The bootstrap is added after the scene opened, gets one frame to start the load, and is
        // then destroyed; FirstScene must still open and later loads still finish.
        bootstrap.AddComponent<LoadFirstScene>();
        Engine.Frame();
        UnityEngine.Object.Destroy(bootstrap);
        RunUntil(() => IsOpen("FirstScene"));
        Engine.Run(1.5f);

        SceneChanger.Get().LoadMainMenu();
        RunUntil(() => !SceneChanger.isLoading);
        Assert.True(IsOpen("MainMenu 3"));
    }

    [Fact]
    public void OnlyAPlayedLevelRestartsAndComesBackInactive()
    {
        SceneChanger sc = StartGame();
        int built = 0, restarted = 0;
        // Each build of Level_1 bumps the counter and adds one root Enemy, so a rebuild shows up
        // as built 2.
        LoadLevel("Level_1", () => { built++; new GameObject("Enemy"); });
        Level level = SceneChanger.lLevel_1;
        // A fresh event is set so the counter can listen for the restart.
        level.isRestared = new UnityEvent();
        level.isRestared.AddListener(() => restarted++);

        // Before SetActiveOriginal the restart is ignored: after half a second there is no rebuild
        // and no event.
        sc.RestartScene(level);
        Engine.Run(0.5f);
        Assert.Equal((1, 0), (built, restarted));

        level.SetActiveOriginal();
        sc.RestartScene(level);
        RunUntil(() => restarted == 1);
        Assert.Equal(2, built);
        Assert.True(level.scene.IsValid());
        // The restarted level returns with its single Enemy root inactive and stays in
        // levelsLoaded.
        Assert.False(level.scene.GetRootGameObjects().Single().activeSelf);
        Assert.Contains(level, SceneChanger.levelsLoaded);
    }

    [Fact]
    public void LevelQueriesFindMoveAndSwitchObjects()
    {
        SceneChanger sc = StartGame();
        LoadLevel("Level_1", () =>
        {
            new GameObject("Door").AddComponent<Animator>();
            var holder = new GameObject("Holder");
            var lamp = new GameObject("Lamp");
            lamp.transform.SetParent(holder.transform);
            lamp.AddComponent<Light2D>();
            lamp.AddComponent<Animator>();
        });
        Level level = SceneChanger.lLevel_1;
        // The test expects roots[0] to be Door and roots[1] Holder.
        GameObject[] roots = level.scene.GetRootGameObjects();

        Assert.Same(roots[0].GetComponent<Animator>(), level.GetComponent<Animator>());
        Assert.Same(roots[0].GetComponent<Animator>(), SceneChanger.GetComponent<Animator>(level, "Door"));
        // Without true the child Lamp's Light2D is not found; with true it is, by name or with an
        // empty name.
        Assert.Null(SceneChanger.GetComponent<Light2D>(level));
        Light2D lamp = roots[1].transform.Find("Lamp").GetComponent<Light2D>();
        Assert.Same(lamp, level.GetComponent<Light2D>("Lamp", true));
        Assert.Same(lamp, level.GetComponent<Light2D>("", true));
        // The name picks Lamp's Animator over the root Door's.
        Assert.Same(lamp.GetComponent<Animator>(), level.GetComponent<Animator>("Lamp", true));

        var moved = new GameObject("Moved");
        SceneChanger.MoveGameObjectToScene(moved, level);
        Assert.Contains(moved, level.scene.GetRootGameObjects());
        // Moving makes it a root of the level and no longer a root of FirstScene.
        Assert.DoesNotContain(moved, SceneManager.GetSceneByName("FirstScene").GetRootGameObjects());

        // SetActiveScenes(false) deactivates every root of the level, and level.SetActive(true)
        // turns them all back on.
        sc.SetActiveScenes(false);
        Assert.All(level.scene.GetRootGameObjects(), g => Assert.False(g.activeSelf));
        level.SetActive(true);
        Assert.All(level.scene.GetRootGameObjects(), g => Assert.True(g.activeSelf));
    }

    /// <summary>
    /// Rows pair an exit with the scene it opens and the health and ammo left in PlayerPrefs:
    /// ToLabScene and ToLevel02 keep the player's 40 and 3, ToLevelBunker stores 100 and 10, and
    /// the rest leave 0, which PlayerPrefs also returns for a missing key.
    /// </summary>
    [Theory]
    [InlineData(typeof(ToLabScene), "Level_Lab", 40, 3)]
    [InlineData(typeof(ToLevel02), "Level by Fensanix1", 40, 3)]
    [InlineData(typeof(FinalCuteScene), "Level Lab", 0, 0)]
    [InlineData(typeof(ToLevelBunker), "Level Buncker", 100, 10)]
    [InlineData(typeof(Credits), "Credits", 0, 0)]
    [InlineData(typeof(BackToMainMenu), "MainMenu 3", 0, 0)]
    public void LevelExitSavesThePlayerAndLoadsTheNextLevel(Type exitType, string next, float health, int ammo)
    {
        StartGame();
        Player player = null;
        Component exit = null;
        LoadLevel("Level_1", () =>
        {
            player = NewPlayer();
            // Held inactive until the player reaches it, as a cut-scene's timeline would hold it.
            var go = new GameObject("Exit");
            go.SetActive(false);
            exit = AddComponent(go, exitType);
            if (exit is ToLevel02 toLevel02)
            {
                // ToLevel02 takes its target name and a fade Animator from fields, so the test
                // fills both.
                toLevel02.SceneName = next;
                toLevel02.fadeOut = go.AddComponent<Animator>();
            }
        });
        player.health = 40;
        player.Ammo = 3;
        exit.gameObject.SetActive(true);
        Touch(exit, player);

        // Wait until the next scene is open and loading is over; the manager must survive the
        // change.
        RunUntil(() => IsOpen(next) && !SceneChanger.isLoading);
        Assert.False(IsOpen("Level_1"));
        Assert.NotNull(SceneChanger.Get());
        Assert.Equal((health, ammo), (PlayerPrefs.GetFloat("health"), PlayerPrefs.GetInt("Ammo")));
    }
}
