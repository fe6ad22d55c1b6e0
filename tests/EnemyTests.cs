/*
 * Checks drones and hazards in the Game scene. Each test builds the scene with Game and calls
 * Quiet, then places prefabs from Generator's lists at set positions. It advances the world with
 * Engine.Step or Scenes.Frames and asserts on health, speeds, money, mission counts and which
 * objects remain. HP and Drop are shared helpers. Private members of the movement script are
 * reached through Call and Field.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static World;
using Object = UnityEngine.Object;

// Drones and hazards in the Game scene.
public class EnemyTests
{
    static float HP(GameObject go) => go.GetComponent<Health>().GetHealth();

    /// <summary>
    /// Sets the player the given height above the platform's centre and stops it, so the fall
    /// starts from rest and the impact depends only on the height.
    /// </summary>
    static void Drop(GameObject player, GameObject platform, float height)
    {
        player.transform.position = platform.transform.position + new Vector3(0, height, 0);
        player.GetComponent<Rigidbody>().velocity = Vector3.zero;
    }

    [Fact]
    public void G12_ramming_hurts_both_sides_by_speed()
    {
        GameObject player = Game();
        Quiet();
        GameObject rambo = Spawn(Generator.rambo[0], new Vector3(1.5f, 10, 0));
        Engine.Step();
        player.transform.position = new Vector3(0, 10, 0);
        // The player starts at x = 0 with 6 along x, so within the three frames it runs into the
        // rambo 1.5 away.
        player.GetComponent<Rigidbody>().velocity = new Vector3(6, 0, 0);
        Scenes.Frames(3);
        Assert.Equal(2f, rambo.GetComponent<Rigidbody>().velocity.x, 3);
        Assert.Equal(100f - 1 * 2f, HP(player), 3);
        // Ties the rambo's damage to the player's speed after the hit. For example, a speed of 2
        // must leave the rambo at 18 health.
        Assert.Equal(player.GetComponent<Rigidbody>().velocity.magnitude, 20f - HP(rambo), 3);
    }

    [Fact]
    public void G13_drones_face_the_player_stay_in_bounds_clear_of_platforms_and_are_slowed_for_2_s()
    {
        GameObject player = Game(() => Research(18, true));
        Quiet();
        GameObject drone = Spawn(Generator.supports[0], new Vector3(0, 30, 20));
        Spawn(Generator.neutral[0], new Vector3(0, 30, 24));
        Scenes.Frames(100);
        Assert.True(Vector3.Angle(drone.transform.forward, player.transform.position - drone.transform.position) < 20);
        Enemy_Movement move = drone.GetComponent<Enemy_Movement>();
        // Each of 300 calls must pick a target within 8 of the spawn point (0, 30, 20) in x and z
        // and within 4 in y. The target must also never be blocked by the platform placed at z =
        // 24.
        for (int i = 0; i < 300; i++)
        {
            Call(move, "Movement");
            Vector3 to = Field<Vector3>(move, "moveto");
            Assert.InRange(to.x, -8, 8);
            Assert.InRange(to.y, 26, 34);
            Assert.InRange(to.z, 12, 28);
            Assert.False((bool)Call(move, "Blocked"));
        }

        // Brings the player within 3 of the drone for one step and then moves it away. The drone
        // should be left at speed 1, and be back at 2 after 101 more frames.
        player.transform.position = drone.transform.position + new Vector3(3, 0, 0);
        Engine.Step();
        player.transform.position = new Vector3(0, 1, 0);
        Assert.Equal(1f, move.speed);
        Scenes.Frames(101);
        Assert.Equal(2f, move.speed);
    }

    [Fact]
    public void G14_fighters_fire_in_view_and_range_and_the_missile_homes_hurts_and_leaves_its_smoke()
    {
        GameObject player = Game();
        Quiet();
        // Only facing looks back toward the player at the origin from 20 away. Away looks along
        // +z, away from the player, and far looks toward the player but from 40 away. So one
        // missile, launched from facing's position, is expected.
        GameObject facing = Spawn(Generator.fighters[0], new Vector3(0, 3, 20)), away = Spawn(Generator.fighters[0], new Vector3(10, 3, 20)), far = Spawn(Generator.fighters[0], new Vector3(0, 3, -40));
        away.transform.rotation = Quaternion.LookRotation(Vector3.forward);
        facing.transform.rotation = Quaternion.LookRotation(Vector3.back);
        far.transform.rotation = Quaternion.LookRotation(Vector3.forward);
        // Movement is turned off so the rotations set above hold while the loop waits for a
        // missile.
        foreach (GameObject drone in new[] { facing, away, far })
            drone.GetComponent<Enemy_Movement>().enabled = false;
        homing_enemy_missiles missile = null;
        for (int i = 0; i < 400 && !missile; i++)
        {
            Engine.Step();
            missile = Object.FindObjectsOfType<homing_enemy_missiles>().FirstOrDefault();
        }
        Assert.Equal(new Vector3(0, 3, 20), missile.transform.position);
        Assert.Single(Object.FindObjectsOfType<homing_enemy_missiles>());
        // The smoke is taken before the missile is destroyed, so the test can check that it was
        // unparented, stopped and removed 51 frames later.
        Transform smoke = missile.transform.Find("SmokeEffect");
        player.transform.position = new Vector3(2, 1, 0);
        for (int i = 0; i < 150 && missile; i++)
            Engine.Step();
        Assert.Equal(95f, HP(player));
        Assert.Null(smoke.parent);
        Assert.False(smoke.GetComponent<ParticleSystem>().emission.enabled);
        Scenes.Frames(51);
        Assert.True(smoke == null);

        Shooting_missiles_enemy gun = facing.GetComponent<Shooting_missiles_enemy>();
        // Slow(50) is expected to double attackspeed from 5 to 10 and return it to 5 once 101
        // frames have passed.
        gun.Slow(50);
        Assert.Equal(10f, gun.attackspeed);
        Scenes.Frames(101);
        Assert.Equal(5f, gun.attackspeed);
    }

    [Fact]
    public void G15_a_kill_pays_xp_money_and_kill_missions_while_the_player_lives_and_blasts_nearby()
    {
        GameObject player = Game();
        Quiet();
        OnlyMission(typeof(Missions.Kill_Enemies), 10);
        Static.cubes.cubes[0].xp = 50;
        GameObject drone = Spawn(Generator.fighters[7], new Vector3(0, 20, 20)), rambo = Spawn(Generator.rambo[0], new Vector3(3, 1, 0));
        Engine.Step();
        drone.GetComponent<Health>().TakeDamage(1000);
        rambo.GetComponent<Health>().TakeDamage(1000);
        Scenes.Frames(2);
        // Read as a start of 50 xp, plus 80 and 10 for the two kills, minus 100 spent on reaching
        // level 1, which leaves 40. Money gains 400 and 50 from the same kills, and the mission
        // counts both.
        Assert.Equal((1, 50 + 80 + 10 - 100), (Static.cubes.cubes[0].level, Static.cubes.cubes[0].xp));
        Assert.Equal(999999 + 400 + 50, Static.Money);
        Assert.Equal(2, Static.active_missions[0].actual);
        Assert.NotNull(GameObject.Find("Explosion(Clone)"));
        // The rambo dies 3 from the player, so its blast is expected to take 10 health.
        Assert.Equal(100f - 10f, HP(player));

        GameObject late = Spawn(Generator.fighters[0], new Vector3(0, 20, 20));
        Engine.Step();
        // The player is destroyed in the same step as the late fighter, so money must stay 450
        // above the start: a kill pays only while the player lives.
        Object.Destroy(player);
        Object.Destroy(late);
        Engine.Step();
        Assert.Equal(999999 + 450, Static.Money);
    }

    [Fact]
    public void G16_lava_burns_per_second_spikes_by_impact_at_most_once_a_second_and_energy_refills()
    {
        GameObject player = Game();
        Quiet();
        Player_Movement move = player.GetComponent<Player_Movement>();
        GameObject lava = Spawn(Generator.bad[0], new Vector3(20, 10, 0)), spike = Spawn(Generator.bad[1], new Vector3(-20, 10, 0));
        GameObject good = Spawn(Generator.good[0], new Vector3(0, 10, -30));
        Engine.Step();
        // Fifty frames standing on lava should cost 5 health. Precision 0 allows a rounding-sized
        // difference.
        Drop(player, lava, 0.75f);
        Scenes.Frames(50);
        Assert.Equal(95f, HP(player), 0);

        Drop(player, spike, 1.5f);
        Scenes.Frames(10);
        float low = 95f - HP(player);
        // A second landing from the same height within 10 frames must cost nothing, since the
        // spikes hurt at most once a second.
        Drop(player, spike, 1.5f);
        Scenes.Frames(10);
        Assert.Equal(95f - low, HP(player));
        Scenes.Frames(40);
        // After 40 more frames the spikes can hurt again. A drop from 4 must cost more than the
        // drop from 1.5 did, and that first cost must be above zero.
        Drop(player, spike, 4f);
        Scenes.Frames(25);
        Assert.True(95f - low - HP(player) > low && low > 0);

        move.thrust = 0;
        Drop(player, good, 0.75f);
        Scenes.Frames(25);
        // Thrust is emptied and then refilled on the good platform. After 25 frames it should be
        // (0.5 + 1.5) × 0.5 = 1, to one decimal place.
        Assert.Equal((0.5f + 1.5f) * 0.5f, move.thrust, 1);
    }

    [Fact]
    public void G16_a_mine_blasts_the_player_within_15_a_seeker_heads_for_where_the_player_was_and_effects_fade()
    {
        GameObject player = Game();
        Quiet();
        GameObject mine = Spawn(Generator.bad[2], new Vector3(0, 10, 30));
        Transform seeker = Spawn(Generator.bad[3], new Vector3(10, 20, 0)).transform.Find("Seeker");
        player.transform.position = new Vector3(0, 1, 5);
        Scenes.Frames(50);
        // After 50 frames the seeker should be about 1.5 closer to (0, 1.1, 0) than it was from
        // its start at (10, 21, 0).
        Assert.Equal(Vector3.Distance(new Vector3(10, 21, 0), new Vector3(0, 1.1f, 0)) - 1.5f, Vector3.Distance(seeker.position, new Vector3(0, 1.1f, 0)), 1);

        // The player at (0, 1, 5) is about 27 from the mine at (0, 10, 30), beyond 15, so Explode
        // must neither remove the mine nor hurt the player.
        mine.GetComponent<Space_Mine>().Explode();
        Assert.NotNull(mine.GetComponent<Space_Mine>());
        Assert.Equal(100f, HP(player));
        Drop(player, mine, 1.5f);
        Scenes.Frames(10);
        Assert.True(mine == null);
        // Landing on the mine sets it off within 10 frames and costs the player 60 health.
        Assert.Equal(40f, HP(player));
        player.transform.position = new Vector3(0, 1, 0);
        Scenes.Frames(488);
        // Two Destroy objects must still exist 488 frames later, and both must be gone 12 frames
        // after that.
        Assert.Equal(2, Object.FindObjectsOfType<Destroy>().Length);
        Scenes.Frames(12);
        Assert.Empty(Object.FindObjectsOfType<Destroy>());
    }
}
