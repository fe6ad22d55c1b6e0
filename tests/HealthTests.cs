/*
 * Tests the Health component alone in an empty scene. It covers shield regeneration up to its cap,
 * laser damage that only drains the shield, other damage that empties the shield before touching
 * health, and removal with an explosion on death or when the object sits at height -10.5.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class HealthTests
{
    // G11: a GameObject carrying the game's Health, run by the stand-in's frames.
    [Fact]
    public void Shield_regenerates_to_its_cap_takes_damage_first_and_death_explodes()
    {
        // Menu loads the defaults first; switching to an empty scene then leaves only the objects
        // made here running.
        World.Menu();
        Engine.Start("Empty");
        GameObject explosion = Engine.Asset(new GameObject("Explosion"));
        Health health = new GameObject("Drone").AddComponent<Health>();
        health.max_health = 10;
        health.max_shield = 4;
        health.shield_regen = 2;
        health.explosion = explosion;
        Engine.Step();
        // LaserDamage(3) leaves the shield at 1 and health at 10, so the shield was full at 4 and
        // the laser touched only the shield.
        health.LaserDamage(3);
        Assert.Equal((10f, 1f), (health.GetHealth(), health.GetShield()));
        Engine.Step(0.5f);
        // Half a second at a regen of 2 restores 1 point, bringing the shield to 2. TakeDamage(5)
        // spends those 2 and takes the other 3 from health: 10 − 3 = 7.
        health.TakeDamage(5);
        Assert.Equal((7f, 0f), (health.GetHealth(), health.GetShield()));
        for (int i = 0; i < 5; i++)
            Engine.Step(1f);
        // Five seconds of regen would give 10, but the shield stops at its cap of 4.
        Assert.Equal(4f, health.GetShield());
        // A laser hit far larger than the shield empties it without spilling into health.
        health.LaserDamage(100);
        Assert.Equal((7f, 0f), (health.GetHealth(), health.GetShield()));

        // This takes the last 7 health; after one step the component is destroyed and the
        // explosion asset is instantiated.
        health.TakeDamage(7);
        Engine.Step();
        Assert.True(health == null);
        Assert.NotNull(GameObject.Find("Explosion(Clone)"));

        Health falling = new GameObject("Falling").AddComponent<Health>();
        falling.max_health = 10;
        // Even with health left, an object at height -10.5 is destroyed after one step.
        falling.transform.position = new Vector3(0, -10.5f, 0);
        Engine.Step();
        Assert.True(falling == null);
    }
}
