// Starts the game on the engine stand-in: opens FirstScene, lets SceneChanger load the first level, and,
// given a level name, loads it as a main-menu button would.
using System;
using UnityEngine.SceneManagement;
using UnityStandIn;

FirstScene.Register();
SceneManager.LoadScene(SceneChanger.nameSceneChanger);
FirstScene.RunWhileLoading();
Console.WriteLine("Open scenes: " + string.Join(", ", Engine.OpenScenes));

if (args.Length > 0)
{
    SceneChanger.Load(args[0]);
    FirstScene.RunWhileLoading();
    Console.WriteLine("Open scenes: " + string.Join(", ", Engine.OpenScenes));
}
