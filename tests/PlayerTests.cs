/*
 * Checks the player under fake axis, mouse, click and key input: starting values from PlayerPrefs,
 * movement, aiming, shooting, the flashlight and health limits. Open spawns the player, sets the
 * mouse and runs one frame, so each test begins after one update.
 */
using Cinemachine;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class PlayerTests : GameTest
{
    Player player;

    Player Open()
    {
        OpenScene("Level_1", () => player = NewPlayer());
        // The mouse sits 540 pixels right of x 960 at y 540, so the player turns to face +x, as
        // the up.x check of 1 shows.
        Engine.SetMouse(new Vector3(960 + 540, 540, 0));
        Engine.Frame();
        return player;
    }

    [Theory]
    [InlineData(false, 100, 10)]
    [InlineData(true, 40, 3)]
    public void StartsFromSavedHealthAndAmmoElseFromTheInspector(bool saved, float health, int ammo)
    {
        // The keys are case-sensitive: health lowercase, Ammo capitalised.
        if (saved)
        {
            PlayerPrefs.SetFloat("health", 40);
            PlayerPrefs.SetInt("Ammo", 3);
        }
        Open();
        Assert.Equal((health, ammo), (player.health, player.Ammo));
    }

    [Fact]
    public void MovesFacesTheMouseAndShootsTowardIt()
    {
        Engine.SetAxis("Horizontal", 1);
        Open();
        // 4/60 is one frame at 4 units per second with a 1/60-second frame.
        Assert.Equal(4 / 60f, player.transform.position.x, 4);
        Assert.Equal(1, player.transform.up.x, 4);

        Engine.Click(0);
        Engine.Frame();
        GameObject bullet = GameObject.FindGameObjectWithTag("Bullet");
        Assert.Equal(50, bullet.GetComponent<Rigidbody2D>().velocity.x, 3);
        Assert.Equal(5, Object.FindObjectOfType<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain);
        Assert.True(player.GunShotSFX.isPlaying);
        Assert.True(player.fireEffect.GetBool("FireEffect"));
        // One shot spends one of the 10 starting rounds.
        Assert.Equal(9, player.Ammo);

        // The displays are read after one more frame, showing 9 rounds and 100 health.
        Engine.Frame();
        Assert.Equal(("9", "100"), (player.AmmoDisplay.text, player.displayHealth.text));
    }

    [Fact]
    public void WithoutAmmoAClickOnlyShowsOutOfAmmoAndFTogglesTheFlashlight()
    {
        Open().Ammo = 0;
        Engine.Click(0);
        Engine.Press(KeyCode.F);
        Engine.Frame();
        Assert.Null(GameObject.FindGameObjectWithTag("Bullet"));
        Assert.True(player.OutOfAmmo.GetBool("OutOfAmmo"));
        Assert.False(player.GunShotSFX.isPlaying);
        Assert.Equal(0, player.FlashLight.intensity);

        Engine.Press(KeyCode.F);
        Engine.Frame();
        Assert.Equal(1.44f, player.FlashLight.intensity);
    }

    [Fact]
    public void HealthIsCappedAt100AndThePlayerIsSwitchedOffAtZero()
    {
        Open().health = 150;
        Engine.Frame();
        // The cap also writes 100 back under the health key.
        Assert.Equal((100f, 100f), (player.health, PlayerPrefs.GetFloat("health")));

        player.TakeDamage(60);
        Assert.True(player.gameObject.activeSelf);
        player.TakeDamage(40);
        // 60 damage leaves 40 and the player active; 40 more reaches zero and switches both the
        // object and the component off.
        Assert.False(player.gameObject.activeSelf);
        Assert.False(player.enabled);
    }
}
