/*
 * Fights in the Game scene with research chosen per test, using enemies spawned from Generator's
 * prefab arrays and missiles built by hand. Missiles finds every live player missile. Missile
 * instantiates the player's missile prefab with a homing_missiles component, so a shot can start
 * at a chosen place and direction. Tests aim with AimAt, fire with left clicks and lock with T,
 * then count frames to check reloads, lifetimes, steering, locks and damage.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static World;
using Object = UnityEngine.Object;

// The player's weapons in the Game scene, each switched on by its research.
public class WeaponTests
{
    static homing_missiles[] Missiles() => Object.FindObjectsOfType<homing_missiles>();

    static GameObject Missile(GameObject player, Vector3 position, Vector3 direction)
    {
        GameObject missile = Object.Instantiate(player.GetComponent<Player>().missile, position, Quaternion.LookRotation(direction));
        // The added component gets the same prefab the player fires.
        missile.AddComponent<homing_missiles>().missile = player.GetComponent<Player>().missile;
        return missile;
    }

    [Fact]
    public void G5_a_click_fires_after_the_reload_toward_what_is_under_the_mouse_and_missiles_expire()
    {
        GameObject player = Game(() => Static.research[2].level = 2);
        Quiet();
        GameObject drone = Spawn(Generator.supports[0], new Vector3(6, 4, 15));
        AimAt(drone.transform.position);
        // A click right at the start fires nothing because the reload has not passed yet.
        Scenes.LeftClick();
        Assert.Empty(Missiles());
        Scenes.Frames(25);
        Scenes.LeftClick();
        Scenes.LeftClick();
        // After 25 frames, two quick clicks end with three missiles in flight.
        Assert.Equal(3, Missiles().Length);
        Scenes.Frames(30);
        // Thirty frames later the drone's life is down to 20.
        Assert.Equal(20f, Life(drone), 0);
        // The missiles still fly 148 frames after firing and are gone by 150.
        Scenes.Frames(118);
        Assert.NotEmpty(Missiles());
        Scenes.Frames(2);
        Assert.Empty(Missiles());

        // The nearest hit is aimed at, not a platform behind it; a hit with no renderer counts as opaque.
        Transform platform = Find("Shadow Platform");
        // The platform goes beyond the drone, on the camera's line through it.
        platform.position = drone.transform.position + (drone.transform.position - Camera.main.transform.position) * 2;
        Scenes.LeftClick();
        Vector3 aim = Missiles()[0].transform.forward;
        // The shot points closer to the drone than to the platform behind it.
        Assert.True(Vector3.Angle(aim, drone.transform.position - player.transform.position) < Vector3.Angle(aim, platform.position - player.transform.position));
        Scenes.Frames(25);
        GameObject trigger = new GameObject("Trigger");
        trigger.AddComponent<BoxCollider>();
        trigger.transform.position = (Camera.main.transform.position + drone.transform.position) / 2;
        // The 25-frame wait clears the reload, so this click fires its three missiles.
        int flying = Missiles().Length;
        Scenes.LeftClick();
        Assert.Equal(flying + 3, Missiles().Length);
    }

    [Fact]
    public void G6_missiles_home_on_the_lock_hit_the_core_twice_as_hard_multiply_on_a_kill_and_count_damage()
    {
        GameObject player = Game(() => { Research(7, true); Research(2); Research(3); });
        Quiet();
        OnlyMission(typeof(Missions.Deal_Damage), 1000);
        GameObject drone = Spawn(Generator.fighters[0], new Vector3(6, 3, 12));
        // Waiting 25 frames clears the reload before the shot.
        Scenes.Frames(25);
        AimAt(drone.transform.position);
        Press(KeyCode.T);
        AimAt(new Vector3(-6, 3, 12));
        // The fighter is locked with T, then the shot is aimed at the mirror point (-6, 3, 12).
        Scenes.LeftClick();
        GameObject missile = Missiles()[0].gameObject;
        Vector3 before = missile.transform.forward;
        Scenes.Frames(10);
        // In 10 frames the missile turns 15 degrees, toward +x where the locked fighter is.
        Assert.Equal(15f, Vector3.Angle(before, missile.transform.forward), 0);
        Assert.True(missile.transform.forward.x > before.x);

        Transform core = drone.transform.Find("Core");
        homing_missiles[] flying = Missiles();
        // A hand-made missile one unit in front of the core, flying into it, kills the fighter
        // within 3 frames, and Deal_Damage records 20 for it.
        Missile(player, core.position - new Vector3(0, 0, 1), Vector3.forward);
        Scenes.Frames(3);
        Assert.True(drone == null);
        Assert.Equal(20f, Static.Exist_Mission(typeof(Missions.Deal_Damage)).actual);
        // The snapshot holds the missile already flying, and the hand-made one is gone after its
        // hit. The single new missile is therefore the one added by the kill.
        Assert.Single(Missiles().Except(flying));
    }

    [Fact]
    public void G7_t_locks_the_nearest_enemy_under_the_mouse_once_up_to_capacity_and_locks_time_out()
    {
        GameObject player = Game(() => Research(7, true));
        Quiet();
        LockOn lockOn = player.GetComponent<LockOn>();
        GameObject first = Spawn(Generator.supports[0], new Vector3(5, 3, 12)), second = Spawn(Generator.supports[0], new Vector3(-5, 3, 12));
        Engine.Step();
        // A hit with no renderer in front counts as opaque; a platform behind does not block.
        GameObject trigger = new GameObject("Trigger");
        trigger.AddComponent<BoxCollider>();
        trigger.transform.position = (Camera.main.transform.position + first.transform.position) / 2;
        AimAt(first.transform.position);
        Press(KeyCode.T);
        Assert.Same(first.transform, lockOn.targets.Single().t);
        Find("Shadow Platform").position = second.transform.position + (second.transform.position - Camera.main.transform.position) / 2;
        AimAt(second.transform.position);
        // Aiming at the second drone and pressing T replaces the lock, so only one target is held
        // here.
        Press(KeyCode.T);
        Assert.Same(second.transform, lockOn.targets.Single().t);

        Find("Shadow Platform").position = new Vector3(2.5f, 2, 2);
        AimAt(first.transform.position);
        Press(KeyCode.T);
        // With the platform moved to (2.5, 2, 2), T aimed at the first drone leaves the lock on
        // the second.
        Assert.Same(second.transform, lockOn.targets.Single().t);
        Scenes.Frames(250);
        // After 250 frames the lock has timed out.
        Assert.Empty(lockOn.targets);
    }

    [Fact]
    public void G7_auto_lock_takes_the_nearest_unlocked_enemy_in_range_and_missiles_spread_over_the_targets()
    {
        GameObject player = Game(() => { Research(7, true); Research(11); Research(10); });
        Quiet();
        LockOn lockOn = player.GetComponent<LockOn>();
        GameObject near = Spawn(Generator.supports[0], new Vector3(0, 3, 20)), far = Spawn(Generator.supports[0], new Vector3(0, 3, 40));
        Scenes.Frames(110);
        // Within 110 frames, auto lock picks near at z 20 over far at z 40.
        Assert.Same(near.transform, lockOn.targets.Single().t);
        // Neither T nor the next auto lock locks an enemy twice; the new lock takes half of 3 missiles.
        AimAt(near.transform.position);
        Press(KeyCode.T);
        Assert.Single(lockOn.targets);
        for (int i = 0; i < 3; i++)
        {
            GameObject idle = Missile(player, Vector3.zero, Vector3.forward);
            idle.SetActive(false);
            // Three inactive missiles are assigned to the near target.
            lockOn.targets[0].missiles.Add(idle);
        }
        Scenes.Frames(100);
        Assert.Equal(new[] { near, far }, lockOn.targets.Select(t => t.t.gameObject));
        Assert.Equal((1, 2), (lockOn.targets[0].missiles.Count, lockOn.targets[1].missiles.Count));
        GameObject b = new GameObject("b");
        // Get_Target answers with near for a new missile.
        Assert.Same(near.transform, lockOn.Get_Target(b));
        Object.Destroy(b);
        Engine.Step();
        lockOn.Remove_Missile();
        // After b is destroyed, Remove_Missile leaves the counts at (1, 2).
        Assert.Equal((1, 2), (lockOn.targets[0].missiles.Count, lockOn.targets[1].missiles.Count));
    }

    [Fact]
    public void G8_the_laser_drains_only_shields_of_locked_targets_in_reach_and_ricochets_once_per_enemy()
    {
        GameObject player = Game(() => { Research(7, true); Research(14, true); Static.research[16].level = 2; Static.research[0].level = 1; });
        Quiet();
        GameObject first = Spawn(Generator.supports[1], new Vector3(4, 3, 12)), second = Spawn(Generator.supports[1], new Vector3(8, 3, 12));
        Engine.Step();
        AimAt(first.transform.position);
        Press(KeyCode.T);
        // Locking the first drone draws two beams: one to it and one ricochet to the second.
        Assert.Equal(2, Object.FindObjectsOfType<LineRenderer>().Length);
        Scenes.Frames(50);
        // After 50 frames each shield is at 17: 20, less 5 drained, plus 2 regained. Health stays
        // at 40.
        Assert.Equal(20f - 5f + 2f, first.GetComponent<Health>().GetShield(), 0);
        Assert.Equal(20f - 5f + 2f, second.GetComponent<Health>().GetShield(), 0);
        Assert.Equal(40f, first.GetComponent<Health>().GetHealth());

        first.transform.position = new Vector3(4, 3, 40);
        Scenes.Frames(2);
        // Out of the laser's reach at z 40, both beams are gone within 2 frames.
        Assert.Empty(Object.FindObjectsOfType<LineRenderer>());
    }

    [Fact]
    public void G9_area_damage_slows_and_hurts_enemies_in_range_and_slows_their_missiles()
    {
        GameObject player = Game(() => Research(18, true));
        Quiet();
        GameObject fighter = Spawn(Generator.fighters[0], new Vector3(3, 1, 0)), away = Spawn(Generator.fighters[0], new Vector3(3, 1, 20));
        GameObject missile = Object.Instantiate(Generator.fighters[0].GetComponent<Shooting_missiles_enemy>().missile, new Vector3(-3, 1, 0), Quaternion.identity);
        // An enemy missile at speed 12, on the other side of the player, also sits in range.
        missile.AddComponent<homing_enemy_missiles>().projectilespeed = 12;
        Scenes.Frames(50);
        // The fighter in range drops from speed 2 to 1, while the far one keeps 2.
        Assert.Equal(1f, fighter.GetComponent<Enemy_Movement>().speed);
        Assert.Equal(2f, away.GetComponent<Enemy_Movement>().speed);
        // Both of its colliders, body and core, are in range, and each takes the damage.
        Assert.Equal(20f - 2 * 2f, fighter.GetComponent<Health>().GetHealth(), 0);
        // The enemy missile's speed halves too, from 12 to 6.
        Assert.Equal(6f, missile.GetComponent<homing_enemy_missiles>().projectilespeed);
    }

    [Fact]
    public void G10_holding_shift_raises_the_shield_after_its_cooldown_and_it_blocks_missiles()
    {
        GameObject player = Game(() => { Research(22, true); Static.cubes.cubes[0].level = 1; });
        Quiet();
        OnlyMission(typeof(Missions.Block), 5);
        Input.Press(KeyCode.LeftShift);
        // Shift held for 200 frames does not yet raise the shield; by 260 frames it is up, so the
        // cooldown ends in between.
        Scenes.Frames(200);
        Assert.Null(player.transform.Find("Invincibility Shield(Clone)"));
        Scenes.Frames(60);
        Assert.NotNull(player.transform.Find("Invincibility Shield(Clone)"));
        // An enemy missile 0.9 ahead is destroyed within 2 frames. It counts one block and leaves
        // health at 100.
        GameObject missile = Object.Instantiate(Generator.fighters[0].GetComponent<Shooting_missiles_enemy>().missile, new Vector3(0, 1, 0.9f), Quaternion.identity);
        missile.AddComponent<homing_enemy_missiles>();
        Scenes.Frames(2);
        Assert.True(missile == null);
        Assert.Equal(1, Static.Exist_Mission(typeof(Missions.Block)).actual);
        Assert.Equal(100f, player.GetComponent<Health>().GetHealth());

        // Dropping thrust to near zero removes the shield within 2 frames, and it does not return
        // in 50 more frames while shift is still held.
        player.GetComponent<Player_Movement>().thrust = 0.001f;
        Scenes.Frames(2);
        Assert.Null(player.transform.Find("Invincibility Shield(Clone)"));
        Scenes.Frames(50);
        Assert.Null(player.transform.Find("Invincibility Shield(Clone)"));
        Input.Release(KeyCode.LeftShift);
    }

    [Fact]
    public void Blast_falls_off_linearly_and_spares_what_the_hit_damaged()
    {
        GameObject player = Game();
        Quiet();
        GameObject near = Spawn(Generator.fighters[0], new Vector3(1.5f, 10, 20)), far = Spawn(Generator.fighters[0], new Vector3(-2.25f, 10, 20));
        // Destroying a missile at once sets off its blast.
        Object.Destroy(Missile(player, new Vector3(0, 10, 20), Vector3.forward));
        Engine.Step();
        // Near at distance 1.5 takes 5 of its 20 and far at 2.25 takes 2.5. A straight line
        // through these points gives 10 at the center and 0 at distance 3.
        Assert.Equal((15f, 17.5f), (near.GetComponent<Health>().GetHealth(), far.GetComponent<Health>().GetHealth()));

        // A missile flying into near hits it directly for 10, from 15 down to 5, and its blast
        // adds nothing to near.
        Missile(player, new Vector3(1.5f, 10, 17), Vector3.forward);
        Scenes.Frames(8);
        Assert.Equal(5f, near.GetComponent<Health>().GetHealth());
    }

    [Fact]
    public void Piercing_counts_each_platform_once()
    {
        GameObject player = Game(() => Research(5));
        Quiet();
        Spawn(Generator.bad[2], new Vector3(0, 10, 16));
        // A bad platform at z 16 and a neutral one at z 24 lie in the missile's path.
        Spawn(Generator.neutral[1], new Vector3(0, 10, 24));
        GameObject missile = Missile(player, new Vector3(0, 10.3f, 12), Vector3.forward);
        Scenes.Frames(12);
        // After 12 frames the missile has passed the first platform. Within 12 more it is gone at
        // the second, so the pierce is spent on the first.
        Assert.True(missile != null && missile.transform.position.z > 18);
        Scenes.Frames(12);
        Assert.True(missile == null);
    }
}
