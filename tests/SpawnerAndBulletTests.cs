/*
 * Tests the light spawner's one-shot and looping spawns, the timed removal of a bullet impact, and
 * which hits remove a main-menu bullet. The spawner tests share Open, which sets loop, a 1-second
 * delay and a zero timer before the first frame, and they watch OnLightSpawned to see each copy.
 */
using UnityEngine;
using UnityStandIn;
using Xunit;

public class LightSpawnerTests : GameTest
{
    LightSpawner spawner;

    void Open(bool loop)
    {
        OpenScene("Level_1", () =>
        {
            spawner = new GameObject("Spawner").AddComponent<LightSpawner>();
            spawner.lightToSpawn = NewLight<Lights>();
            (spawner.loop, spawner.spawnDelay, spawner.currentTimer) = (loop, 1, 0);
        });
        Engine.Frame();
    }

    [Fact]
    public void SpawnPutsAnActiveCopyOfTheHiddenTemplateAtItsPoint()
    {
        Open(false);
        Lights spawned = null;
        spawner.OnLightSpawned.AddListener(l => spawned = l);
        // After the first frame the template sits under a child named forCopy, kept inactive.
        Assert.False(spawner.transform.Find("forCopy").gameObject.activeSelf);

        spawner.Spawn(0.5f);
        // Spawn(0.5f) waits: nothing by 0.4 s, a copy within a further 0.2 s.
        Engine.Run(0.4f);
        Assert.Null(spawned);
        RunUntil(() => spawned != null, 0.2f);
        Assert.Equal("spawnedLight", spawned.gameObject.name);
        Assert.True(spawned.gameObject.activeInHierarchy);
        // The copy is placed at (3000, 3000, 0), and its mylight sits on its own object.
        Assert.Equal(new Vector3(3000, 3000, 0), spawned.transform.position);
        Assert.Same(spawned.gameObject, spawned.mylight.gameObject);
    }

    [Fact]
    public void LoopingSpawnerSpawnsOncePerDelay()
    {
        Open(true);
        int spawned = 0;
        spawner.OnLightSpawned.AddListener(l => spawned++);
        Engine.Run(2.5f);
        // Three spawns in 2.5 seconds at a 1-second delay fits one near the start, with the timer
        // at 0, and one each second after.
        Assert.Equal(3, spawned);
    }
}

public class BulletTests : GameTest
{
    [Fact]
    public void ImpactRemovesItselfAfterHalfASecond()
    {
        GameObject impact = null;
        OpenScene("Level_1", () => (impact = new GameObject("Impact")).AddComponent<BulletImpact>());
        // The impact is still there at 0.45 seconds and gone by 0.55.
        Engine.Run(0.45f);
        Assert.True(impact != null);
        Engine.Run(0.1f);
        Assert.True(impact == null);
    }

    [Fact]
    public void MenuBulletIsRemovedByLightsAndObjectsOnly()
    {
        BulletMainMenu byLight = null, byObject = null, byCollision = null, kept = null;
        GameObject light = null, wall = null, other = null;
        OpenScene("MainMenu 3", () =>
        {
            (light, wall, other) = (NewBullet("Light"), NewBullet("Objects"), NewBullet("Untagged"));
            BulletMainMenu Bullet() => NewBullet().AddComponent<BulletMainMenu>();
            (byLight, byObject, byCollision, kept) = (Bullet(), Bullet(), Bullet(), Bullet());
        });
        Touch(byLight, light);
        Touch(byObject, wall);
        // A collision with the Objects object removes the bullet, while a collision with the Light
        // object and a trigger with the Untagged one leave kept in place.
        byCollision.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = wall });
        Touch(kept, other);
        kept.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = light });
        // The removals are checked only after one frame.
        Engine.Frame();
        Assert.True(byLight == null && byObject == null && byCollision == null);
        Assert.True(kept != null);
    }
}
