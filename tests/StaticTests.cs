/*
 * Each test loads the menu for its defaults, sets research, xp or missions on Static directly, and
 * reads the results straight back, with no clicks or frames.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static World;

// The rules under the menu jobs: tech values, xp, which missions are offered, how categories grow.
public class StaticTests
{
    [Fact]
    public void Find_Tech_Value_gives_0_when_locked_or_unselected_minus_1_when_unknown_and_effects_by_name()
    {
        Menu();
        // Laser Damage is 0 while its research has no level.
        Assert.Equal(0, Static.Find_Tech_Value("Laser Damage"));
        Static.research[7].level = 1;
        Assert.Equal(0, Static.Find_Tech_Value("LockOn"));
        // Bought but unselected, LockOn gives 0 for the ability itself, while its LockOn Range
        // effect already gives 60.
        Assert.Equal(60, Static.Find_Tech_Value("LockOn Range"));
        Static.research[7].selected = true;
        Assert.Equal(1, Static.Find_Tech_Value("LockOn"));
        // With that one research selected, no ability points remain.
        Assert.Equal(1, Static.Available_Ability_Points() + 1);
        // An unknown name gives -1.
        Assert.Equal(-1, Static.Find_Tech_Value("Warp"));
        Static.research[30].level = 1;
        // Research 30 at level 1 gives 10 for the Platforms effect "bad->good", and -1 for an
        // effect name it lacks.
        Assert.Equal(10, Static.Find_Tech_Value("Platforms", "bad->good"));
        Assert.Equal(-1, Static.Find_Tech_Value("Platforms", "good->bad"));
    }

    [Fact]
    public void Add_xp_carries_over_several_levels_and_stops_at_the_last()
    {
        Menu();
        Static.Add_xp(350);
        // The HUD shows 100 xp for level 1. Reaching level 2 from 350 with 50 left means level 2
        // cost 200, so 300 in all.
        Assert.Equal((2, 50), (Static.cubes.cubes[0].level, Static.cubes.cubes[0].xp));
        Static.Add_xp(100000);
        // Xp stops converting at the last level. Of 100350 xp given in total, 49250 remains at
        // level 9, so 51100 went into levels.
        Assert.Equal((9, 49250), (Static.cubes.cubes[0].level, Static.cubes.cubes[0].xp));
    }

    [Fact]
    public void Add_Mission_offers_only_eligible_categories()
    {
        Menu();
        Static.active_missions.Clear();
        // Eight calls end with exactly these four missions, sorted here by name.
        for (int i = 0; i < 8; i++)
            Static.Add_Mission();
        Assert.Equal(new[] { "Deal 10 damage with player 1", "Kill 10 Drones", "Survive 5 minutes", "Upgrade cubes 10 times" },
            Static.active_missions.Select(m => m.name).OrderBy(n => n));
    }

    [Fact]
    public void Mission_time_stops_at_the_target_and_each_template_grows_its_category()
    {
        Menu();
        Static.Mission m = new Static.Mission { target = 10 };
        m.Add_Time(100);
        m.Add_Target(12);
        m.Add_Time(50);
        // Add_Target(12) is capped at the target of 10. Once the mission is done, the later
        // Add_Time(50) adds nothing, so curent_time stays at 100.
        Assert.Equal((10f, 100f), (m.actual, m.curent_time));

        var grown = new List<(float target, float reward)>();
        // The same finished mission, with actual 10 and time 100, updates the first category of
        // each template in turn. The indexes below follow the order of Static.all_missions, five
        // templates in all.
        foreach (Static.Mission_Template t in Static.all_missions)
        {
            Static.Mission_Category c = t.categories[0];
            m.category = c.type;
            t.Update_Category(c.type, m);
            grown.Add((c.target, c.reward));
        }
        foreach (int i in new[] { 0, 1, 4 })
            Assert.InRange(grown[i].target, 30f, 39f);
        Assert.Equal(new[] { 101f, 101f, 110f, 125f, 101f }, grown.Select(g => g.reward));
        Assert.Equal((300f, 12.5f), (grown[2].target, grown[3].target));
    }
}
