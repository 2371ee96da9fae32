using System;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Object = UnityEngine.Object;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a fresh engine, with the game's static state as a new process would have it.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Engine.Reset();
        foreach (Type t in typeof(SceneChanger).Assembly.GetTypes())
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly)
                    f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            if (t.TypeInitializer == null) continue;
            // Reflection runs a type initializer only once, so it is called again through IL.
            var initializer = new DynamicMethod("reinitialize", null, Type.EmptyTypes, t.Module, true);
            ILGenerator il = initializer.GetILGenerator();
            il.Emit(OpCodes.Call, t.TypeInitializer);
            il.Emit(OpCodes.Ret);
            initializer.Invoke(null, null);
        }
        FirstScene.Register();
    }

    /// <summary>Opens FirstScene as Unity does and lets it load its first level.</summary>
    protected static SceneChanger StartGame()
    {
        SceneManager.LoadScene(SceneChanger.nameSceneChanger);
        FirstScene.RunWhileLoading();
        return SceneChanger.Get();
    }

    /// <summary>Opens a scene directly, as Unity opens the first scene, with what the builder makes.</summary>
    protected static void OpenScene(string name, Action build)
    {
        Engine.Register(name, build);
        SceneManager.LoadScene(name);
    }

    /// <summary>Loads a level through SceneChanger, as a menu button would, and waits out the fade.</summary>
    protected static void LoadLevel(string name, Action build)
    {
        Engine.Register(name, build);
        SceneChanger.Load(name);
        FirstScene.RunWhileLoading();
    }

    protected static void RunUntil(Func<bool> done, float seconds = 10)
    {
        for (float t = 0; !done(); t += 1 / 60f)
        {
            Assert.True(t < seconds, "timed out");
            Engine.Frame();
        }
    }

    protected static bool IsOpen(string scene) => Engine.OpenScenes.Contains(scene);

    /// <summary>Builds, in the scene being built, the player with its HUD, gun, flashlight and the cameras it
    /// reads, as a level holds them.</summary>
    protected static Player NewPlayer()
    {
        new GameObject("MainCamera") { tag = "MainCamera" }.AddComponent<Camera>();
        var virtualCamera = new GameObject("VirtualCamera");
        virtualCamera.AddComponent<CinemachineBasicMultiChannelPerlin>();
        virtualCamera.AddComponent<CinemachineVirtualCamera>();
        virtualCamera.AddComponent<CameraShake>();

        var go = new GameObject("Player") { tag = "Player" };
        go.AddComponent<Collider2D>();
        go.AddComponent<Animator>();
        Player player = go.AddComponent<Player>();
        player.AmmoDisplay = new GameObject("Ammo").AddComponent<TMP_Text>();
        player.displayHealth = new GameObject("Health").AddComponent<TMP_Text>();
        player.Shoot_Point = new GameObject("ShootPoint").transform;
        player.Bullet = Engine.Prefab("Bullet");
        player.Bullet.tag = "Bullet";
        player.Bullet.AddComponent<Rigidbody2D>();
        player.OutOfAmmo = new GameObject("OutOfAmmo").AddComponent<Animator>();
        player.fireEffect = new GameObject("FireEffect").AddComponent<Animator>();
        player.GunShotSFX = go.AddComponent<AudioSource>();
        player.FlashLight = go.AddComponent<Light2D>();
        return player;
    }

    /// <summary>Builds, in the scene being built or on the given object, a light with its collider, hit
    /// sound and drop.</summary>
    protected static T NewLight<T>(GameObject go = null) where T : Lights, new()
    {
        go = go ?? new GameObject("Light");
        go.tag = "Light";
        go.AddComponent<Collider2D>();
        T light = go.AddComponent<T>();
        light.mylight = go.AddComponent<Light2D>();
        light.Gun_Shot_Hit_Glass_SFX = go.AddComponent<AudioSource>();
        light.dropBullets = Engine.Prefab("Drop");
        light.dropBullets.tag = "Drop";
        return light;
    }

    protected static GameObject NewBullet(string tag = "Bullet")
    {
        var go = new GameObject(tag) { tag = tag };
        go.AddComponent<Collider2D>();
        return go;
    }

    /// <summary>Delivers a trigger contact as the physics would.</summary>
    protected static void Touch(Component target, Object other, string message = "OnTriggerEnter2D")
    {
        GameObject go = other as GameObject ?? ((Component)other).gameObject;
        target.gameObject.SendMessage(message, go.GetComponent<Collider2D>());
    }

    /// <summary>Sets a field as the scene's serialized data would, private ones included.</summary>
    protected static void SetField(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    protected static Component AddComponent(GameObject go, Type type) =>
        (Component)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(go, null);
}
