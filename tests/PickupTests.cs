/*
 * Drives each pickup with a new player, E presses and trigger messages, then checks ammo, health,
 * removal and the idle light and spin animation. Open builds the pickup by type, sets the player
 * and pickup fields every test uses, and runs one frame.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityStandIn;
using Xunit;

public class PickupTests : GameTest
{
    Player player;
    Component pickup;

    void Open(Type type)
    {
        OpenScene("Level_1", () =>
        {
            player = NewPlayer();
            var go = new GameObject("Pickup");
            pickup = AddComponent(go, type);
            // The pickup types are reached through their public lightComponent field, so one
            // helper serves all three.
            type.GetField("lightComponent").SetValue(pickup, go.AddComponent<Light2D>());
        });
        Engine.Frame();
    }

    [Theory]
    [InlineData(typeof(BulletDropRed), 22, 40)]
    [InlineData(typeof(BulletDropRotation), 12, 40)]
    [InlineData(typeof(FirstAidKit), 10, 90)]
    public void PickupIsTakenWithEOnlyInsideItsTrigger(Type type, int ammo, float health)
    {
        Open(type);
        player.health = 40;
        Touch(pickup, player);
        // After the exit message the pickup is out of reach, so E changes nothing: ammo stays at
        // the starting 10 and health at 40.
        Touch(pickup, player, "OnTriggerExit2D");
        Engine.Press(KeyCode.E);
        Engine.Frame();
        Assert.Equal((10, 40f), (player.Ammo, player.health));

        Touch(pickup, player);
        Engine.Press(KeyCode.E);
        Engine.Frame();
        // Expected values are start plus pickup, e.g. 10 ammo plus 12 gives 22 for BulletDropRed,
        // and 40 health plus 50 gives 90 for the kit.
        Assert.Equal((ammo, health), (player.Ammo, player.health));
        Assert.True(pickup == null);
    }

    [Fact]
    public void FirstAidKitIsLeftAtFullHealth()
    {
        Open(typeof(FirstAidKit));
        Touch(pickup, player);
        Engine.Press(KeyCode.E);
        Engine.Frame();
        Assert.Equal(100, player.health);
        Assert.True(pickup != null);
    }

    [Theory]
    [InlineData(typeof(BulletDropRed))]
    [InlineData(typeof(BulletDropRotation))]
    [InlineData(typeof(FirstAidKit))]
    public void PickupSpinsAndItsLightPulsesBetweenMinAndMax(Type type)
    {
        Open(type);
        var light = (Light2D)type.GetField("lightComponent").GetValue(pickup);
        // The light must reach near 3, fall near 0.5 and climb back, each swing within the limit
        // of 3.
        RunUntil(() => light.intensity > 2.99f, 3);
        RunUntil(() => light.intensity < 0.51f, 3);
        RunUntil(() => light.intensity > 2.99f, 3);
        Assert.NotEqual(0, pickup.transform.up.x);
    }
}
