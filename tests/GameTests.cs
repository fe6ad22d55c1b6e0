/*
 * Runs whole Game scene sessions through the World helpers and asserts gameplay rules: world
 * generation and its research-shifted chances, mission timers, the player's parts and stats,
 * movement, braking, camera, HUD, pause, time scale, layer pass-through, death and logging. Each
 * test builds a fresh scene with Game. Some pass an action that sets research, and the asserts
 * that follow expect the scene to reflect it. The tests then advance time with Engine.Step or
 * Scenes.Frames and feed keys, mouse buttons and axes through Input. Private world_generator
 * methods are reached by name through Call, private fields through Field, and Census compares two
 * generated worlds by what they contain.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static World;
using Object = UnityEngine.Object;

public class GameTests
{
    /// <summary>
    /// Counts over all live objects: Values whose name starts with "Bad", all Values, the summed
    /// xp/10 of every Rewards, and the Rewards count. xp/10 is integer division, so a drone with xp
    /// 40 adds 4 and one with 35 adds 3. G1 treats Values as platforms and Rewards as drones.
    /// </summary>
    static (int bad, int all, int droneLevels, int drones) Census() => (
        Object.FindObjectsOfType<Values>().Count(v => v.name.StartsWith("Bad")), Object.FindObjectsOfType<Values>().Length,
        Object.FindObjectsOfType<Rewards>().Sum(r => r.xp / 10), Object.FindObjectsOfType<Rewards>().Length);

    [Fact]
    public void G1_the_world_starts_the_player_and_fills_the_bands_shifted_by_research()
    {
        GameObject player = Game();
        Assert.Equal("player 1(Clone)", player.name);
        // Scaling by (1, 0, 1) drops the height, so only the horizontal position has to sit at the
        // origin.
        Assert.Equal(Vector3.zero, Vector3.Scale(player.transform.position, new Vector3(1, 0, 1)));
        Assert.InRange(player.transform.position.y, 1, 1.1f);
        Values[] platforms = Object.FindObjectsOfType<Values>();
        Assert.All(platforms, p => Assert.InRange(p.transform.position.y, 3, 240));
        Assert.All(platforms, p => Assert.True(Mathf.Abs(p.transform.position.x) <= 15 && Mathf.Abs(p.transform.position.z) <= 15));
        // Platform names end in their number followed by "(Clone)", so the lowest platform must be
        // a Platform1.
        Assert.EndsWith("Platform1(Clone)", platforms.OrderBy(p => p.transform.position.y).First().name);
        // "(Clone)" is seven characters, so index Length - 8 is the digit just before it; every
        // platform below height 60 must be number 1 to 4.
        Assert.All(platforms.Where(p => p.transform.position.y < 60), p => Assert.InRange(p.name[p.name.Length - 8], '1', '4'));
        // More than one distinct rotation means the platforms are not all laid the same way.
        Assert.True(platforms.Select(p => p.transform.rotation.y).Distinct().Count() > 1);
        Rewards[] drones = Object.FindObjectsOfType<Rewards>();
        // The larger of |x| and |z| is at least 6, so drones leave a square of half-width 6 around
        // the spawn clear.
        Assert.All(drones, d => Assert.True(Mathf.Max(Mathf.Abs(d.transform.position.x), Mathf.Abs(d.transform.position.z)) >= 6));
        // Drones below height 60 carry xp 10 to 40, which Census counts as 1 to 4.
        Assert.All(drones.Where(d => d.transform.position.y < 60), d => Assert.InRange(d.xp, 10, 40));
        var plain = Census();

        // The second world is built with research 29 and 30 at level 2. Totals must match while
        // bad platforms and summed drone xp both fall, so research changes the mix without
        // changing how much is placed.
        Game(() => { Static.research[29].level = 2; Static.research[30].level = 2; });
        var researched = Census();
        Assert.Equal((plain.all, plain.drones), (researched.all, researched.drones));
        Assert.True(researched.bad < plain.bad);
        Assert.True(researched.droneLevels < plain.droneLevels);
    }

    /// <summary>
    /// Builds one level and chance pair for the list-based generator methods called below.
    /// </summary>
    static world_generator.Pair Pair(int lvl, float chance) => new world_generator.Pair { lvl = lvl, chance = chance };

    [Fact]
    public void Research_shifts_keep_the_chances_total_and_bands_interpolate_level_chances()
    {
        Game(() => { Static.research[29].level = 2; Static.research[30].level = 2; });
        world_generator world = Find("World").GetComponent<world_generator>();
        // The input sums to 100 and so does the result: 30 drops to 12, 50 rises to 52 and 20
        // rises to 36, an 18-point shift out of the first entry.
        Assert.Equal(new Vector3(12, 52, 36), (Vector3)Call(world, "Better_Platforms", new Vector3(30, 50, 20)));
        var reduced = (List<world_generator.Pair>)Call(world, "Reduce_Drones_Levels", new List<world_generator.Pair> { Pair(1, 40), Pair(3, 60) });
        // From 40 at level 1 and 60 at level 3, the result holds level 3 at 36, a new level 2 at
        // 18 and level 1 at 46, again 100 in all, in the order the method returns them.
        Assert.Equal(new[] { (3, 36f), (2, 18f), (1, 46f) }, reduced.Select(p => (p.lvl, p.chance)));

        var from = new List<world_generator.Pair> { Pair(1, 100) };
        var to = new List<world_generator.Pair> { Pair(2, 100) };
        // ToList copies give this call list instances separate from the from and to lists handed
        // to Pair_Level_Change.
        var floor = (List<world_generator.Pair>)Call(world, "Pair_Level_Chance", from.ToList(), to.ToList());
        var unit = (List<world_generator.Pair>)Call(world, "Pair_Level_Change", from, to, 10);
        // Adding the step computed with 10 five times must end at 50 each for levels 1 and 2, an
        // even split between the from and to lists.
        for (int i = 0; i < 5; i++)
            floor = (List<world_generator.Pair>)Call(world, "Add_Pairs", floor, unit);
        Assert.Equal(new[] { (1, 50f), (2, 50f) }, floor.Select(p => (p.lvl, p.chance)));
    }

    [Fact]
    public void G2_missions_gain_time_until_done_and_survive_gains_progress()
    {
        Game();
        // Clearing first leaves only the two missions built here to be updated.
        Static.active_missions.Clear();
        Static.Mission survive = new Static.Mission { mission_type = typeof(Missions.Survive), target = 300 };
        Static.Mission done = new Static.Mission { mission_type = typeof(Missions.Kill_Enemies), target = 1, actual = 1 };
        Static.active_missions.AddRange(new[] { survive, done });
        // Fifty frames are expected to add exactly one second.
        Scenes.Frames(50);
        // Survive counts time as progress, so its actual keeps pace with curent_time.
        Assert.Equal(1f, survive.actual, 2);
        Assert.Equal(1f, survive.curent_time, 2);
        // A mission already at its target gains no more time.
        Assert.Equal(0f, done.curent_time);
    }

    [Fact]
    public void G3_the_player_gets_its_parts_and_stats_from_upgrades_and_research()
    {
        GameObject player = Game();
        Assert.NotNull(player.GetComponent<Shooting_Missiles>());
        Assert.NotNull(player.GetComponent<Player_Movement>());
        Assert.Null(player.GetComponent<LockOn>());
        Assert.Null(player.GetComponent<AoE_Damage>());
        Health health = player.GetComponent<Health>();
        // Without upgrades the player has 100 health, no shield, and starts at full health.
        Assert.Equal((100f, 0f, 100f), (health.max_health, health.max_shield, health.GetHealth()));
        // The base thrust is asserted as 2 through thrust * 5 = 10.
        Assert.Equal(10f, player.GetComponent<Player_Movement>().thrust * 5);

        // Other tests use research 7, 14, 18 and 22 for lock-on, laser, area damage and
        // invincibility. With all five researched, passing true each time, every one of these
        // parts is attached.
        player = Game(() => { foreach (int i in new[] { 7, 14, 18, 22, 26 }) Research(i, true); });
        Assert.NotNull(player.GetComponent<LockOn>());
        Assert.NotNull(player.GetComponent<Laser>());
        Assert.NotNull(player.GetComponent<AoE_Damage>());
        Assert.NotNull(player.GetComponent<Invincibility>());
        health = player.GetComponent<Health>();
        // The shield stats come from this research: a cap of 20, a regen of 2, and a shield that
        // starts full at 20.
        Assert.Equal((20f, 2f, 20f), (health.max_shield, health.shield_regen, health.GetShield()));
    }

    [Fact]
    public void G4_keys_move_along_the_camera_brake_and_thrust_while_energy_lasts()
    {
        GameObject player = Game();
        Rigidbody rb = player.GetComponent<Rigidbody>();
        // Holding W for 11 frames must move the player along +z with no sideways drift.
        Press(KeyCode.W, 11);
        Assert.True(rb.velocity.z > 0.9f && Mathf.Abs(rb.velocity.x) < 1e-3f);
        // Holding LeftShift for 30 frames brakes the same velocity to below 0.2.
        Press(KeyCode.LeftShift, 30);
        Assert.True(rb.velocity.z < 0.2f);

        // Space stays pressed across both waits: after 60 frames the player is above 3, and after
        // 200 it is back at height 1 while thrust is still above 0.5.
        Input.Press(KeyCode.Space);
        Scenes.Frames(60);
        Assert.True(player.transform.position.y > 3);
        Player_Movement move = player.GetComponent<Player_Movement>();
        Scenes.Frames(140);
        Assert.True(move.thrust > 0.5f);
        Assert.Equal(1f, player.transform.position.y, 2);
        // Releasing for one step and pressing again lifts the player once more, above 1.5 within
        // 20 frames.
        Input.Release(KeyCode.Space);
        Engine.Step();
        Press(KeyCode.Space, 20);
        Assert.True(player.transform.position.y > 1.5f);

        Engine.Step();
        player.transform.position = new Vector3(0, 30, 0);
        rb.velocity = Vector3.zero;
        Engine.Step();
        // With the player moved to height 30 and at rest, one step gives -1.196. The -0.196
        // matches 9.81 × 0.02 of gravity over one step, and the extra -1 comes from the player's
        // own movement.
        Assert.Equal(-0.196f - 1f, rb.velocity.y, 3);
    }

    [Fact]
    public void Brake_grows_while_held_to_twice_its_base()
    {
        GameObject player = Game();
        Player_Movement move = player.GetComponent<Player_Movement>();
        Input.Press(KeyCode.LeftShift);
        Scenes.Frames(26);
        // After 26 frames the brake is 0.15, halfway from its base of 0.1 to the cap of 0.2.
        Assert.Equal(0.15f, Field<float>(move, "brakes"), 3);
        Scenes.Frames(50);
        Input.Release(KeyCode.LeftShift);
        // After 76 frames held in all it stays at the cap of 0.2, twice the base.
        Assert.Equal(0.2f, Field<float>(move, "brakes"), 3);
        Scenes.Frames(2);
        // Two frames after release it is back at the base of 0.1.
        Assert.Equal(0.1f, Field<float>(move, "brakes"), 3);
    }

    [Fact]
    public void G17_the_camera_orbits_clamps_its_pitch_zooms_and_fades_what_is_in_front()
    {
        GameObject player = Game();
        Transform camera = Find("Main Camera");
        // Holding the right mouse button lets the mouse orbit the camera. A Mouse X of 22.5 in one
        // step swings it to (-10, 1, 0), at distance 10 on the player's -x side.
        Input.PressMouse(1);
        Input.SetAxis("Mouse X", 22.5f);
        Engine.Step();
        Assert.Equal(new Vector3(-10, 1, 0), camera.position);
        // A huge downward Mouse Y would flip the camera over the top, so the pitch has to be
        // clamped. The offset ends 90.01 degrees from +x, just short of vertical.
        Input.SetAxis("Mouse Y", -1000);
        Engine.Step();
        Input.ReleaseMouse(1);
        Assert.Equal(90.01f, Vector3.Angle(camera.position - player.transform.position, Vector3.right), 2);
        for (int i = 0; i < 10; i++)
        {
            // Negative scroll zooms out, and ten steps end at distance 15.
            Input.SetAxis("Mouse ScrollWheel", -0.1f);
            Engine.Step();
        }
        Assert.Equal(15f, Vector3.Distance(camera.position, player.transform.position), 3);
        for (int i = 0; i < 10; i++)
        {
            // Ten positive steps from there end at distance 8.
            Input.SetAxis("Mouse ScrollWheel", 0.1f);
            Engine.Step();
        }
        Assert.Equal(8f, Vector3.Distance(camera.position, player.transform.position), 3);

        Transform shade = Find("Shadow Platform");
        Material material = shade.GetComponent<Renderer>().material;
        // A platform moved to (0, 5, 0) is in front of the camera and its material fades to alpha
        // 0.2. Moved away to x 50, it returns to opaque.
        shade.position = new Vector3(0, 5, 0);
        Scenes.Frames(2);
        Assert.Equal(0.2f, material.color.a);
        shade.position = new Vector3(50, 5, 0);
        Scenes.Frames(2);
        Assert.Equal(1f, material.color.a);
    }

    [Fact]
    public void G18_the_hud_shows_health_shield_thrust_xp_money_and_lock_on()
    {
        Game();
        // Without lock-on research, the HUD's LockOn marker starts hidden.
        Assert.False(Find("HUD").Find("LockOn").gameObject.activeSelf);
        GameObject player = Game(() => Research(7, true));
        Transform hud = Find("HUD");
        // The starting texts show full health, no shield, level 0 needing 100 xp, and the default
        // money.
        Assert.Equal(new[] { "HP: 100/100", "Sh: 0/0", "Lvl: 0  XP: 0/100", "Money: 999999" },
            new[] { "Health", "Shield", "XP", "Money" }.Select(n => Text(hud.Find(n))));
        player.GetComponent<Health>().TakeDamage(40);
        // A thrust of 1 is half the base of 2 (see G3), so the thrust bar's x scale becomes 0.5.
        player.GetComponent<Player_Movement>().thrust = 1;
        // Adding any target makes the LockOn marker show.
        player.GetComponent<LockOn>().targets.Add(new LockOn.Target(Find("Start Platform")));
        // Level 9 is the last level (see the Add_xp test), so the XP line switches to the
        // max-level text.
        Static.cubes.cubes[0].level = 9;
        Engine.Step();
        Assert.Equal(("HP: 60/100", "Max lvl reached"), (Text(hud.Find("Health")), Text(hud.Find("XP"))));
        Assert.Equal(0.5f, hud.Find("Thrust Bar").localScale.x, 2);
        Assert.True(hud.Find("LockOn").gameObject.activeSelf);
    }

    [Fact]
    public void G19_escape_pauses_and_resumes_and_quit_saves_and_returns_to_the_menu()
    {
        string dir = Menu();
        GameObject player = Game();
        // Escape pauses: time stops, camera control and shooting are disabled, and the pause panel
        // lists one row per active mission.
        Press(KeyCode.Escape);
        Transform panel = Find("Pause").GetChild(0);
        Assert.Equal((0f, false, false), (Time.timeScale, Camera.main.GetComponent<cameracontrol>().enabled, player.GetComponent<Shooting_Missiles>().enabled));
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal(Static.active_missions.Count, panel.Find("Missions").childCount);
        // A second Escape resumes time, re-enables shooting and hides the panel.
        Press(KeyCode.Escape);
        Assert.Equal((1f, true, false), (Time.timeScale, player.GetComponent<Shooting_Missiles>().enabled, panel.gameObject.activeSelf));

        Press(KeyCode.Escape);
        File.Delete(Path.Combine(Application.persistentDataPath, "saves.dat"));
        // Quit is clicked from the paused state after the save is deleted. The asserts show that
        // quitting writes the save, ends the game scene, restores the time scale to 1 and loads
        // the menu, which holds an EventSystem.
        Scenes.Click(Button(panel.Find("Quit")));
        // Unity's overloaded == reports a destroyed object as null, so this checks that the player
        // was torn down.
        Assert.True(player == null);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "saves.dat")));
        Assert.Equal(1f, Time.timeScale);
        Assert.NotNull(GameObject.Find("EventSystem"));
    }

    [Fact]
    public void G20_the_scroll_wheel_sets_the_time_scale_and_quitting_restores_it()
    {
        Game();
        // Each negative scroll step lowers the time scale. After twelve steps it is 0.1, and the
        // fixed step scales with it: 0.02 × 0.1 = 0.002.
        for (int i = 0; i < 12; i++)
        {
            Input.SetAxis("Mouse ScrollWheel", -0.1f);
            Engine.Step();
        }
        Assert.Equal(0.1f, Time.timeScale, 3);
        Assert.Equal(0.002f, Time.fixedDeltaTime, 4);
        Assert.Equal("Time Scale : 0.1", Text(Find("Time Scale")));
        // Twelve positive steps bring the scale and its label back to 1.
        for (int i = 0; i < 12; i++)
        {
            Input.SetAxis("Mouse ScrollWheel", 0.1f);
            Engine.Step();
        }
        Assert.Equal("Time Scale : 1", Text(Find("Time Scale")));
        Time.timeScale = 0.5f;
        // Quitting from any scale must restore the defaults of 1 and 0.02.
        Application.Quit();
        Assert.Equal((1f, 0.02f), (Time.timeScale, Time.fixedDeltaTime));
    }

    [Fact]
    public void G21_left_ctrl_lets_the_player_through_layer_13()
    {
        GameObject player = Game();
        // Dropped at (0, 4, 7), the player settles at 3.75, held up by a surface above the ground.
        player.transform.position = new Vector3(0, 4, 7);
        Scenes.Frames(10);
        Assert.Equal(3.75f, player.transform.position.y, 2);
        // Holding LeftControl lets the player fall through that surface to the ground at 1; by the
        // test's name, the surface is on layer 13.
        Press(KeyCode.LeftControl, 30);
        Assert.Equal(1f, player.transform.position.y, 2);
    }

    [Fact]
    public void G22_the_players_death_saves_and_returns_to_the_menu()
    {
        GameObject player = Game();
        // With the save deleted first, destroying the player must write a new save within one step
        // and bring back the menu scene.
        File.Delete(Path.Combine(Application.persistentDataPath, "saves.dat"));
        Object.Destroy(player);
        Engine.Step();
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "saves.dat")));
        Assert.NotNull(GameObject.Find("EventSystem"));
    }

    [Fact]
    public void G23_log_messages_are_appended_to_the_desktop_log()
    {
        Game();
        Debug.Log("climbing");
        // The log sits in Logs/my_log.txt on the desktop. Each entry is "Log: ", the message, " -
        // StackTrace: ", the trace and a newline, and the trace is empty here.
        string file = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop), "Logs", "my_log.txt");
        Assert.Contains("Log: climbing - StackTrace: \n", File.ReadAllText(file));
    }
}
