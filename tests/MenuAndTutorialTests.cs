/*
 * Checks the pause menu, the volume options, the tutorial's scripted run and the explosion
 * animation. The pause and tutorial tests load levels through SceneChanger, by way of StartGame
 * and LoadLevel, with the loading screen in between. The options and explosion tests open one
 * scene directly. Trigger zones are tagged colliders made with NewBullet and entered or left
 * through Touch.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

public class PauseMenuTests : GameTest
{
    [Fact]
    public void EscapePausesOnlyInGameAndTheMainMenuButtonUnpausesOnLoad()
    {
        StartGame();
        PauseMenu menu = Object.FindObjectOfType<PauseMenu>();
        GameObject canvas = menu.canvasPauseMenu.gameObject;
        // In the scene StartGame reaches, Escape does not pause.
        Engine.Press(KeyCode.Escape);
        Engine.Frame();
        Assert.False(PauseMenu.gameIsPaused);

        LoadLevel("Level_1", () => { });
        Engine.Press(KeyCode.Escape);
        Engine.Frame();
        // Inside a level, Escape pauses the game, sets time scale to 0 and shows the pause canvas.
        // Options and main groups swap back and forth, and Escape again undoes the pause.
        Assert.Equal((true, 0f, true), (PauseMenu.gameIsPaused, Time.timeScale, canvas.activeSelf));
        menu.OpenOptions();
        Assert.Equal((false, true), (menu.mainGroup.activeSelf, menu.optionsGroup.activeSelf));
        menu.CloseOptions();
        Assert.Equal((true, false), (menu.mainGroup.activeSelf, menu.optionsGroup.activeSelf));
        Engine.Press(KeyCode.Escape);
        Engine.Frame();
        Assert.Equal((false, 1f, false), (PauseMenu.gameIsPaused, Time.timeScale, canvas.activeSelf));

        Engine.Press(KeyCode.Escape);
        Engine.Frame();
        menu.OpenOptions();
        // Going to the main menu restores the time scale at once. The pause flag, canvas and
        // options group are all cleared once the menu has loaded.
        menu.GoToMainMenu();
        Assert.Equal(1, Time.timeScale);
        RunUntil(() => !SceneChanger.isLoading);
        Assert.True(IsOpen("MainMenu 3"));
        Assert.Equal((false, false, false), (PauseMenu.gameIsPaused, canvas.activeSelf, menu.optionsGroup.activeSelf));

        // This waits out the loading screen from the previous load before the next one starts.
        Engine.Run(1.5f);
        LoadLevel("Level_1", () =>
        {
            // This level brings a PauseMenu of its own. Leaving it for Level_Lab raises
            // OnGameUnpaused once.
            PauseMenu levelMenu = new GameObject("LevelPauseMenu").AddComponent<PauseMenu>();
            levelMenu.canvasPauseMenu = new GameObject("Canvas").AddComponent<Canvas>();
            (levelMenu.mainGroup, levelMenu.optionsGroup) = (new GameObject("Main"), new GameObject("Options"));
        });
        int unpaused = 0;
        PauseMenu.OnGameUnpaused.AddListener(() => unpaused++);
        LoadLevel("Level_Lab", () => { });
        Assert.Equal(1, unpaused);
    }
}

public class OptionsTests : GameTest
{
    /// <summary>
    /// The slider and the field share the panel's object. The listener is added before the first
    /// frame runs.
    /// </summary>
    static ScriptSliderPanelSetting Panel(UnityAction<float> changed)
    {
        var go = new GameObject("Panel");
        ScriptSliderPanelSetting panel = go.AddComponent<ScriptSliderPanelSetting>();
        panel.slider = go.AddComponent<Slider>();
        panel.inputField = go.AddComponent<InputField>();
        panel.OnValueChanged.AddListener(changed);
        return panel;
    }

    static void Type(ScriptSliderPanelSetting panel, string text)
    {
        panel.inputField.text = text;
        panel.inputField.onEndEdit.Invoke(text);
    }

    [Fact]
    public void SliderAndFieldStayInStepAndSetTheVolumes()
    {
        AudioMixer mixer = new AudioMixer();
        ScriptSliderPanelSetting common = null, audio = null, speech = null, music = null;
        OpenScene("MainMenu 3", () =>
        {
            OptionsChange options = new GameObject("Options").AddComponent<OptionsChange>();
            options.mixer = new AudioMixerGroup { audioMixer = mixer };
            (common, audio, speech, music) = (Panel(options.CommonSoundChanged), Panel(options.AudioSoundChanged),
                Panel(options.SpeechSoundChanged), Panel(options.MusicSoundChanged));
        });
        Engine.Frame();
        int raised = 0;
        audio.OnValueChanged.AddListener(v => raised++);

        common.slider.value = 0.5f;
        // Moving the slider sets AudioListener.volume and writes the value back into the field as
        // text.
        Assert.Equal((0.5f, "0.5"), (AudioListener.volume, common.inputField.text));

        // The repeated entry and the text that is not a number raise nothing more, and the bad
        // text is replaced by the last good value.
        Type(audio, "0.25");
        Type(audio, "0.25");
        Type(audio, "loud");
        Assert.Equal((1, 0.25f, "0.25"), (raised, audio.slider.value, audio.inputField.text));
        mixer.GetFloat("VolumeAudio", out float db);
        // -12.04 is 20·log10(0.25), that is, 0.25 expressed in decibels.
        Assert.Equal(-12.04f, db, 2);
        audio.slider.value = 1;
        // Typing 5 with the slider at 1 clamps to 1, so nothing changes, nothing is raised and the
        // field shows 1. The count of 2 comes from the slider move.
        Type(audio, "5");
        Assert.Equal((2, 1f, "1"), (raised, audio.valueDirty, audio.inputField.text));

        speech.slider.value = 0.5f;
        speech.slider.value = 0;
        music.slider.value = 1;
        mixer.GetFloat("VolumeSpeech", out float speechDb);
        mixer.GetFloat("VolumeMusic", out float musicDb);
        Assert.Equal((-80f, 0f), (speechDb, musicDb));
    }
}

public class TutorialTests : GameTest
{
    [Fact]
    public void TutorialRunsFromTheMoveHintToLevel1()
    {
        StartGame();
        PlayerCuteScene scene = null;
        // Zones are just tagged colliders, made by NewBullet with the zone's tag.
        GameObject zone(string tag) => NewBullet(tag);
        GameObject moveZone = null, bullet = null;
        LoadLevel("tutorialScene", () =>
        {
            scene = new GameObject("Player").AddComponent<PlayerCuteScene>();
            (moveZone, bullet) = (zone("HowToMove"), NewBullet());
            Animator Anim() => new GameObject("Animator").AddComponent<Animator>();
            AudioSource Sound() => new GameObject("Sound").AddComponent<AudioSource>();
            GameObject Hidden() => new GameObject("Object");
            (scene.HowToMove, scene.MoveDownTutorialScene, scene.MoveUpTutorialScene, scene.doorOpen, scene.fadeOut) = (Anim(), Anim(), Anim(), Anim(), Anim());
            (scene.ShootTutorial, scene.GoBackToBase, scene.BaseOpen, scene.doorAudio, scene.CaptainTalk, scene.JimmyTalk) = (Sound(), Sound(), Sound(), Sound(), Sound(), Sound());
            (scene.roof, scene.NPCs, scene.Lights, scene.SpawnCaptain, scene.DoorlightLeft, scene.DoorlightRight) = (Hidden(), Hidden(), Hidden(), Hidden(), Hidden(), Hidden());
            scene.monsterSpawnTutorial = Engine.Prefab("Monster");
            // The monster prefab gets the light parts, so the copy spawned later can be found by
            // its Light tag, while the prefab itself cannot.
            scene.monsterIsDead = NewLight<Lights>(scene.monsterSpawnTutorial);
            scene.JimmyRotation = new GameObject("Jimmy").transform;
            scene.JimmyRotation.position = new Vector3(5, 0, 0);
            scene.BaseDoorBlockCollider = new GameObject("Door").AddComponent<Collider2D>();
        });
        Assert.False(scene.NPCs.activeSelf || scene.Lights.activeSelf || scene.SpawnCaptain.activeSelf || scene.DoorlightLeft.activeSelf);
        // Jimmy starts out turned so that his up axis points along -x.
        Assert.Equal(-1, scene.JimmyRotation.up.x, 4);

        Touch(scene, moveZone);
        Engine.Frame();
        Assert.True(scene.HowToMove.GetBool("IsOn") && scene.MoveUpTutorialScene.GetBool("IsOn"));
        Touch(scene, moveZone, "OnTriggerExit2D");
        Engine.Frame();
        Assert.False(scene.HowToMove.GetBool("IsOn"));

        Touch(scene, zone("ShootTutorialPlayAudio"));
        Assert.True(scene.ShootTutorial.isPlaying);
        // The shoot hint starts the clock. No monster appears within 11.9 s, then one appears
        // within the next 0.2 s at 17.01, 8.7.
        Engine.Run(11.9f);
        Assert.Null(GameObject.FindGameObjectWithTag("Light"));
        RunUntil(() => GameObject.FindGameObjectWithTag("Light") != null, 0.2f);
        Lights monster = GameObject.FindGameObjectWithTag("Light").GetComponent<Lights>();
        Assert.Equal(new Vector3(17.01f, 8.7f, 0), monster.transform.position);

        // One hit on the monster starts the go-back audio within 1.5 s, then the move-down hint
        // within 10 s more.
        Touch(monster, bullet);
        RunUntil(() => scene.GoBackToBase.isPlaying, 1.5f);
        RunUntil(() => scene.MoveDownTutorialScene.GetBool("IsOn"), 10);

        Touch(scene, zone("OpenBase"));
        Assert.True(scene.BaseOpen.isPlaying && scene.DoorlightLeft.activeSelf && scene.DoorlightRight.activeSelf);
        // The door opens within 16 s of entering the OpenBase zone. By then its sound plays, the
        // lights and NPCs are on, the roof is destroyed and the door's collider is off.
        RunUntil(() => scene.doorOpen.GetBool("Open"), 16);
        Assert.True(scene.doorAudio.isPlaying && scene.Lights.activeSelf && scene.NPCs.activeSelf && scene.roof == null);
        Assert.False(scene.BaseDoorBlockCollider.enabled);

        // Entering Jimmy's zone closes the door and turns its collider back on.
        Touch(scene, zone("JImmyFirstScene"));
        Assert.True(scene.doorOpen.GetBool("Close") && scene.BaseDoorBlockCollider.enabled && scene.SpawnCaptain.activeSelf && scene.JimmyTalk.isPlaying);

        Touch(scene, zone("CaptainFirstScene"));
        Assert.True(scene.CaptainTalk.isPlaying);
        // After the captain speaks, the fade starts within 13.1 s, and Level_1 replaces the
        // tutorial within 5 s more.
        RunUntil(() => scene.fadeOut.GetBool("fadeOut"), 13.1f);
        RunUntil(() => IsOpen("Level_1") && !SceneChanger.isLoading, 5);
        Assert.False(IsOpen("tutorialScene"));
    }
}

public class LightAnimationExplosionTests : GameTest
{
    [Fact]
    public void PlayExplosionPlaysTheStateFromItsStart()
    {
        Animator animator = null;
        LightAnimationExplosion explosion = null;
        OpenScene("Level_1", () =>
        {
            var go = new GameObject("Explosion");
            animator = go.AddComponent<Animator>();
            explosion = go.AddComponent<LightAnimationExplosion>();
        });
        Engine.Frame();
        // Right after PlayExplosion, the layer-0 state is Explosion at normalized time 0.
        explosion.PlayExplosion();
        AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
        Assert.True(state.IsName("Explosion"));
        Assert.Equal(0, state.normalizedTime);
    }
}
