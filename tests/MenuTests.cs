/*
 * Drives the menu scene built by Menu and checks its rules through clicks and the shared Static
 * state. It covers loading, defaults and saving, buying and selecting cubes and their upgrade
 * values, buying and selecting research, showing and collecting missions, the live texts, scene
 * buttons, the side menu and the idle camera. Scenes.Click returns whether a button took the
 * click, which tells locked buttons from open ones. Cube and BuyLabel reach the cube rows by
 * index, and the tests match that index to Static.cubes.cubes.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static World;

public class MenuTests
{
    static Transform Cube(int i) => Find("Cubes").GetChild(i);
    static string BuyLabel(int i) => Text(Cube(i).Find("Buy").GetChild(0));

    [Fact]
    public void M1_loads_the_defaults_fills_the_mission_slots_and_saves()
    {
        // Menu returns the folder holding saves.dat; a fresh start loads the defaults and writes
        // them straight back.
        string dir = Menu();
        Assert.Equal(999999, Static.Money);
        Assert.Equal(4, Static.cubes.cubes.Count);
        Assert.Equal(2, Static.active_missions.Count);
        string saved = File.ReadAllText(Path.Combine(dir, "saves.dat"));
        Assert.Contains("\"money\":999999", saved);

        // A save passed in is loaded as it is, so changing only the money shows up in
        // Static.Money.
        Menu(saved.Replace("\"money\":999999", "\"money\":1234"));
        Assert.Equal(1234, Static.Money);
        // Save text that cannot be parsed falls back to the defaults instead of failing.
        Menu("not json");
        Assert.Equal(999999, Static.Money);
    }

    [Fact]
    public void M2_buys_a_cube_only_with_the_money_and_selects_it()
    {
        Menu();
        Assert.Equal(4, Find("Cubes").childCount);
        // The labels show Selected for the current cube and the price of each other one. The price
        // of 1500000 exceeds the 999999 money, so that label is red.
        Assert.Equal(new[] { "Selected", "1000", "5000", "1500000" }, Enumerable.Range(0, 4).Select(BuyLabel));
        Assert.Equal(Color.red, Cube(3).Find("Buy").GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().color);

        // Clicking a cube that cannot be afforded changes neither ownership nor money.
        Scenes.Click(Button(Cube(3).Find("Buy")));
        Assert.False(Static.cubes.cubes[3].bought);
        Assert.Equal(999999, Static.Money);

        // Cube 1 costs 1000, so money drops to 998999, cube 1 becomes selected, and the old cube's
        // label turns to Bought.
        Scenes.Click(Button(Cube(1).Find("Buy")));
        Assert.Equal((998999, 1), (Static.Money, Static.cubes.selected));
        Assert.Equal(new[] { "Bought", "Selected" }, new[] { BuyLabel(0), BuyLabel(1) });
        // The first upgrade row holds the very Upgrade instance of the selected cube, not a copy.
        Assert.Same(Static.cubes.cubes[1].upgrades_list[0], Find("Content").GetChild(0).GetComponent<UpgradeButton>().upgrade);
    }

    [Fact]
    public void M3_buys_levels_in_order_at_the_cube_level_and_counts_the_mission()
    {
        Menu();
        // Exist_Mission gives null when no such mission is active, so one is added to let the
        // upgrade be counted.
        if (Static.Exist_Mission(typeof(Missions.Upgrade_Cubes)) == null)
            Static.active_missions.Add(new Static.Mission { mission_type = typeof(Missions.Upgrade_Cubes), target = 10 });
        Static.cubes.cubes[0].level = 1;
        Scenes.Click(Button(Cube(0).Find("Buy")));
        Transform row = Find("Content").GetChild(0);
        // Value 1 is selected, value 2 costs 500 and value 3 is locked at cube level 1; clicking
        // the locked value is refused.
        Assert.Equal(new[] { "Selected", "500", "Locked" }, new[] { 1, 2, 3 }.Select(i => Text(row.GetChild(i).GetChild(0))));
        Assert.False(Scenes.Click(Button(row.GetChild(3))));

        // Buying value 2 takes 500, selects it as index 1 and counts once toward Upgrade_Cubes.
        // Value 3 now shows LVL 3.
        Assert.True(Scenes.Click(Button(row.GetChild(2))));
        Static.Upgrade up = Static.cubes.cubes[0].upgrades_list[0];
        Assert.Equal((true, 1, 999499), (up.values[1].bought, up.selected, Static.Money));
        Assert.Equal(new[] { "Bought", "Selected", "LVL 3" }, new[] { 1, 2, 3 }.Select(i => Text(row.GetChild(i).GetChild(0))));
        Assert.Equal(1, Static.Exist_Mission(typeof(Missions.Upgrade_Cubes)).actual);

        // Selecting an already bought value costs nothing.
        Scenes.Click(Button(row.GetChild(1)));
        Assert.Equal((0, 999499), (up.selected, Static.Money));
    }

    [Fact]
    public void M4_research_is_bought_with_its_requirements_and_selected_with_ability_points()
    {
        Menu();
        // There are enough TechBytes for several purchases, so only requirements can block a buy.
        Static.TechBytes = 5000;
        Transform tree = Find("Research Tree"), panel = Find("Research Panel");
        Scenes.Click(Button(tree.Find("Invincibility")));
        // Invincibility's panel names a player level requirement. Neither it nor Laser can be
        // bought yet: both stay at level 0 and no TechBytes are spent.
        Assert.Contains("player 1 level", Scenes.Show(panel));
        Scenes.Click(Button(Find("Research Button")));
        Scenes.Click(Button(tree.Find("Laser")));
        Scenes.Click(Button(Find("Research Button")));
        Assert.Equal((0, 0, 5000), (Static.research[22].level, Static.research[14].level, Static.TechBytes));

        Scenes.Click(Button(tree.Find("LockOn")));
        // LockOn is open at level 0 of a max of 1, and its select toggle stays disabled until it
        // is bought.
        Assert.Equal(("LockOn", "L0", "Max L1"), (Text(panel.Find("Name")), Text(panel.Find("Level")), Text(panel.Find("Max Level"))));
        UnityEngine.UI.Toggle select = Find("Select").GetComponent<UnityEngine.UI.Toggle>();
        Assert.False(select.interactable);
        // Buying costs 1000 and reaches the max, which enables the toggle; switching the toggle on
        // makes the tech value 1.
        Scenes.Click(Button(Find("Research Button")));
        Assert.Equal((1, 4000, "Max"), (Static.research[7].level, Static.TechBytes, Text(Find("Research Button").GetChild(0))));
        Assert.True(select.interactable);
        select.isOn = true;
        Assert.Equal(1, Static.Find_Tech_Value("LockOn"));

        // With LockOn owned, the Laser purchase now goes through for another 1000. Its toggle
        // stays disabled: in that state the StaticTests check finds no ability points left.
        Scenes.Click(Button(tree.Find("Laser")));
        Scenes.Click(Button(Find("Research Button")));
        Assert.Equal((1, 3000), (Static.research[14].level, Static.TechBytes));
        Assert.False(select.interactable);
    }

    [Fact]
    public void M5_missions_fill_the_slots_and_a_done_one_is_collected()
    {
        Menu();
        Transform list = Find("Missions");
        // There is one row per active mission, in the same order, each showing the mission name
        // and a progress text of actual/target that starts at 0.
        Assert.Equal(Static.active_missions.Select(m => m.name), list.Cast<Transform>().Select(t => Text(t.Find("name"))));
        Assert.Equal("0/" + Static.active_missions[1].target, Text(list.GetChild(1).Find("target")));
        // An unfinished mission cannot be collected.
        Assert.False(Scenes.Click(Button(list.GetChild(1).Find("collect"))));

        Static.Mission done = Static.active_missions[1];
        done.Add_Target(done.target);
        done.curent_time = 150;
        list.GetComponent<Missions_Display>().Update_Missions();
        Engine.Step();
        // Once the mission reaches its target and the display refreshes, collect works. It pays
        // the reward in TechBytes, replaces the mission so two stay active, and counts one
        // completion for its category in the matching template.
        Assert.True(Scenes.Click(Button(list.GetChild(1).Find("collect"))));
        Assert.Equal((int)done.reward, Static.TechBytes);
        Assert.Equal(2, Static.active_missions.Count);
        Assert.DoesNotContain(done, Static.active_missions);
        Assert.Equal(1, Static.all_missions.Single(t => t.GetType() == done.mission_type).categories.Single(c => c.type == done.category).times_completed);
        Assert.Equal(2, list.childCount);
    }

    [Fact]
    public void M6_texts_follow_money_level_and_techbytes()
    {
        Menu();
        Static.Money = 42;
        Static.TechBytes = 7;
        Static.cubes.cubes[0].level = 3;
        // One step is enough for the money, level and TechBytes texts to follow the new values.
        Engine.Step();
        Assert.Equal(("Money: 42", "Level: 3", "TechBytes: 7"), (Text(Find("Money")), Text(Find("Texts").Find("Level")), Text(Find("TechBytes").GetChild(0))));
    }

    [Fact]
    public void M7_scene_buttons_save_load_and_quit()
    {
        string dir = Menu();
        File.Delete(Path.Combine(dir, "saves.dat"));
        // Play must save before loading the game scene, which holds World.
        Scenes.Click(Button(Find("Play")));
        Assert.True(File.Exists(Path.Combine(dir, "saves.dat")));
        Assert.NotNull(GameObject.Find("World"));

        Scenes.Click(Button(Find("Menu")));
        Assert.NotNull(GameObject.Find("EventSystem"));
        // Menu returns to the menu scene. Quit sets Engine.quit, after which a step no longer
        // advances Time.time.
        Scenes.Click(Button(Find("Quit")));
        float time = Time.time;
        Engine.Step();
        Assert.True(Engine.quit);
        Assert.Equal(time, Time.time);
    }

    [Fact]
    public void M8_a_click_hides_the_menu_unless_it_is_on_the_menu_button()
    {
        Menu();
        GameObject side = Find("Side Menu").gameObject;
        // A click at screen point (640, 100), away from the menu button, hides the side menu. A
        // click at (60, 690), on the button, shows it again.
        Scenes.LeftClick(640, 100);
        Assert.False(side.activeSelf);
        Scenes.LeftClick(60, 690);
        Assert.True(side.activeSelf);
    }

    [Fact]
    public void M9_the_camera_circles_the_ball_and_the_ball_spins()
    {
        Menu();
        Transform camera = Find("Main Camera"), ball = Find("Ball");
        Quaternion spin = ball.rotation;
        Vector3 before = camera.position;
        // Over 50 frames the camera stays 5 units from the ball, looks straight at it and moves
        // more than 0.5, while the ball turns 90 degrees.
        Scenes.Frames(50);
        Assert.Equal(5f, Vector3.Distance(camera.position, ball.position), 3);
        Assert.True(Vector3.Angle(camera.forward, ball.position - camera.position) < 0.1f);
        Assert.True(Vector3.Distance(before, camera.position) > 0.5f);
        Assert.Equal(90f, Quaternion.Angle(spin, ball.rotation), 0);
    }
}
