/*
 * Checks the plain and the yellow light scripts. Lights are built with GameTest.NewLight, and
 * yellow ones also get an attack light and sound. Players come from NewPlayer, and bullet hits
 * arrive through Touch. Random choices are pinned by writing the private randomNumber field with
 * SetField before frames run.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityStandIn;
using Xunit;

public class LightsTests : GameTest
{
    [Fact]
    public void LightFlickersAtARandomPointOfItsBox()
    {
        Lights light = null;
        OpenScene("Level_1", () =>
        {
            light = NewLight<Lights>();
            (light.MinLightSpawnX, light.MaxLightSpawnX, light.MinLightSpawnY, light.MaxLightSpawnY) = (2, 4, 5, 6);
        });
        var collider = light.GetComponent<Collider2D>();
        Engine.Frame();
        // After the first frame the light is dark and cannot be hit, because its collider is off.
        Assert.Equal((0f, false), (light.mylight.intensity, collider.enabled));

        // The light must come on within 1 s, somewhere inside its box, and be hittable while lit.
        // It then goes dark again within 1.5 s.
        RunUntil(() => light.mylight.intensity > 0, 1);
        Vector3 p = light.transform.position;
        Assert.InRange(p.x, 2, 4);
        Assert.InRange(p.y, 5, 6);
        Assert.True(collider.enabled);

        RunUntil(() => light.mylight.intensity == 0, 1.5f);
        Assert.False(collider.enabled);
    }

    [Fact]
    public void EachBulletTakesOneHealthAndTheLastDestroysTheLight()
    {
        Lights light = null, reported = null;
        GameObject bullet = null;
        OpenScene("Level_1", () =>
        {
            light = NewLight<Lights>();
            light.health = 2;
            light.transform.position = new Vector3(1, 2, 0);
            bullet = NewBullet();
        });
        int damaged = 0, destroyed = 0;
        light.OnGetDamage.AddListener(() => damaged++);
        light.OnLightDestroyed.AddListener(l => { reported = l; destroyed++; });
        Engine.Frame();

        Touch(light, bullet);
        Assert.Equal((1f, 1), (light.health, damaged));
        Assert.Null(reported);

        // With health 2, the second hit reports this light, plays the glass sound and leaves a
        // drop at the light's position 1,2.
        Touch(light, bullet);
        Assert.Same(light, reported);
        Assert.True(light.Gun_Shot_Hit_Glass_SFX.isPlaying);
        Assert.Equal(new Vector3(1, 2, 0), GameObject.FindGameObjectWithTag("Drop").transform.position);
        // A further hit on the dying light reports no second destruction.
        Touch(light, bullet);
        Assert.Equal(1, destroyed);
        // The object lives on for at least 0.9 s after the kill and is gone by about 1.2 s.
        Engine.Run(0.9f);
        Assert.True(light != null);
        RunUntil(() => light == null, 0.3f);
    }
}

public class LightsYellowTests : GameTest
{
    Player player;
    LightsYellow light;

    static LightsYellow NewYellowLight(Vector3 position)
    {
        LightsYellow light = NewLight<LightsYellow>();
        light.transform.position = position;
        (light.MinLightSpawnX, light.MaxLightSpawnX, light.MinLightSpawnY, light.MaxLightSpawnY) = (position.x, position.x, position.y, position.y);
        light.CurrentLevel = "Level_1";
        light.lightAttack = new GameObject("Attack").AddComponent<Light2D>();
        light.audioAttack = new GameObject("AttackSound").AddComponent<AudioSource>();
        light.audioAttack.clip = new AudioClip { length = 1 };
        return light;
    }

    void Open(Vector3 lightPosition)
    {
        OpenScene("Level_1", () =>
        {
            player = NewPlayer();
            light = NewYellowLight(lightPosition);
        });
    }

    [Fact]
    public void FindsChasesAndPulsesAttacksWithACooldownButNotWhilePaused()
    {
        Open(new Vector3(4.5f, 0, 0));
        (light.MinLightSpawnX, light.MaxLightSpawnX) = (9, 9);
        PauseMenu.gameIsPaused = true;
        Engine.Frame();
        SetField(light, "randomNumber", 0);
        Engine.Run(1);
        Assert.False(light.isFollowing);
        Assert.Equal(new Vector3(4.5f, 0, 0), light.transform.position);

        PauseMenu.gameIsPaused = false;
        // After unpausing, randomNumber is 9 for one frame and then 0. That sequence leaves the
        // light following this player.
        SetField(light, "randomNumber", 9);
        Engine.Frame();
        SetField(light, "randomNumber", 0);
        Engine.Frame();
        Assert.True(light.isFollowing);
        Assert.Same(player, light.playerFounded);
        Engine.Run(0.5f);
        // Half a second of chasing moves the light from 4.5 toward the player, with x staying
        // within 0 to 4.5.
        Assert.InRange(light.transform.position.x, 0, 4.5f);
        RunUntil(() => light.isAttaking, 2);
        Engine.Frame();
        Assert.True(light.audioAttack.isPlaying);
        Assert.True(light.lightAttack.pointLightOuterRadius > 0);

        // One attack takes 30 of the player's 100 health and leaves the light faster than its base
        // speed.
        RunUntil(() => player.health < 100, 1);
        Assert.Equal(70, player.health);
        Assert.True(light.currentSpeed > light.lightMoveSpeed);
        Engine.Frame();
        Assert.Equal(0, light.lightAttack.pointLightOuterRadius);
        // No second hit comes in the next 0.9 s, but one lands within the following second and
        // takes health to 40.
        Engine.Run(0.9f);
        Assert.Equal(70, player.health);
        RunUntil(() => player.health == 40, 1);
    }

    [Fact]
    public void FirstBulletOnlyAlertsAndLaterOnesHurtAndCalmIt()
    {
        GameObject bullet = null;
        OpenScene("Level_1", () =>
        {
            player = NewPlayer();
            light = NewYellowLight(new Vector3(20, 0, 0));
            light.health = 2;
            bullet = NewBullet();
        });
        Engine.Frame();

        // The first hit leaves health at 2. The light starts following between 1.4 s and 1.6 s
        // later, at a speed other than its base speed.
        Touch(light, bullet);
        Assert.Equal(2, light.health);
        Engine.Run(1.4f);
        Assert.False(light.isFollowing);
        Engine.Run(0.2f);
        Assert.True(light.isFollowing);
        Assert.NotEqual(light.lightMoveSpeed, light.currentSpeed);

        // The second hit costs one health and restores the base speed. It also sets the private
        // magnitude to 0.55, which is read by reflection.
        Touch(light, bullet);
        Assert.Equal(1, light.health);
        Assert.Equal(light.lightMoveSpeed, light.currentSpeed);
        Assert.Equal(0.55f, (float)typeof(LightsYellow).GetField("magnitude", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(light));
    }

    [Fact]
    public void PlayersDeathResetsThePrefsAndReloadsTheLevel()
    {
        StartGame();
        int built = 0;
        LoadLevel("Level_1", () =>
        {
            built++;
            player = NewPlayer();
            light = NewYellowLight(new Vector3(1, 0, 0));
            // The light is built inactive and switched on only after the level load ends, so its
            // first frame runs in the loaded level.
            light.gameObject.SetActive(false);
        });
        light.gameObject.SetActive(true);
        Engine.Frame();
        SetField(light, "randomNumber", 9);
        (light.isFollowing, light.playerFounded, player.health) = (true, player, 30);
        PlayerPrefs.SetFloat("health", 30);

        RunUntil(() => !player.gameObject.activeSelf, 2);
        // Three more seconds pass without a rebuild. The reload then rebuilds the level once, with
        // the prefs reset to health 100 and ammo 10.
        Engine.Run(3);
        Assert.Equal(1, built);
        RunUntil(() => built == 2 && !SceneChanger.isLoading);
        Assert.Equal((100f, 10), (PlayerPrefs.GetFloat("health"), PlayerPrefs.GetInt("Ammo")));
        Assert.True(IsOpen("Level_1"));
    }
}
