/*
 * Defines the five mission kinds the game can offer and registers them. Each kind derives from
 * Static.Mission_Template and answers three questions per category index: whether a mission of
 * that category may be offered now, what its display name is, and how the category's reward and
 * target change after one is finished. A kind is not offered while a mission of its own type is
 * active, because every Can_Complete first asks Static.Exist_Mission. Initialize fills
 * Static.all_missions with one instance of each kind. Add_Kill keeps the shared drones tally that
 * gates the kill missions.
 */
using System.Collections.Generic;
using UnityEngine;

using TMPro;

public class Missions : MonoBehaviour
{
    public class Kill_Enemies : Static.Mission_Template
    {
        public Kill_Enemies(List<Static.Mission_Category> categories_)
            : base(categories_) { }

        /// <summary>
        /// The generic Drone category needs no prior kills. Any other category becomes available
        /// once some recorded enemy whose name contains the category type has at least 10 kills.
        /// </summary>
        public override bool Can_Complete(int index)
        {
            if (Static.Exist_Mission(typeof(Kill_Enemies)) != null)
                return false;

            if (categories[index].type == "Drone")
                return true;

            foreach (Drone d in drones)
                if (d.name.Contains(categories[index].type) && d.killed >= 10)
                    return true;

            return false;
        }

        public override string Get_Name(int index)
        {
            return "Kill " + categories[index].target.ToString() + " " + categories[index].type + "s";
        }

        public override void Update_Category(string category, Static.Mission m)
        {
            foreach(Static.Mission_Category c in categories)
                if (c.type == category)
                {
                    c.times_completed++;
                    // Reward grows by times_completed percent of itself. From 100 it becomes 101
                    // on the first completion, then 101 + 2.02 = 103.02 on the second.
                    c.reward += (c.reward * c.times_completed) * 1f / 100f;

                    // The next target scales the last one by how much faster than ideal_time it
                    // was finished. Target 10, ideal 300 s, done in 150 s gives 20 before the
                    // random raise.
                    c.target = m.target * c.ideal_time / m.curent_time;
                    // Random.Range(0f, 30f) is a percentage, so the target grows by up to 30%.
                    // The cast truncates the added part only.
                    c.target += (int)(Random.Range(0f, 30f) / 100f * c.target);

                    return;
                }
            // Reached only when no category has the given type, and nothing is changed then.
            Debug.Log("not found");
        }
    };

    /// <summary>
    /// Shared per-name kill tally, filled by Add_Kill and read by Kill_Enemies.Can_Complete.
    /// </summary>
    public static List<Drone> drones = new List<Drone>();
    public class Drone
    {
        public string name;
        public int killed;

        public Drone(string name_)
        {
            name = name_;
            killed = 0;
        }
    };

    public class Deal_Damage : Static.Mission_Template
    {
        public Deal_Damage(List<Static.Mission_Category> categories_)
            : base(categories_) { }

        /// <summary>
        /// Offered only for a cube that is bought. The first cube whose name equals the category
        /// type decides, and a type matching no cube logs and returns false.
        /// </summary>
        public override bool Can_Complete(int index)
        {
            if (Static.Exist_Mission(typeof(Deal_Damage)) != null)
                return false;
            foreach (Static.Cube c in Static.cubes.cubes)
                if (c.name == categories[index].type)
                {
                    if (c.bought)
                        return true;
                    return false;
                }
            Debug.Log("wrong cube name");
            return false;
        }

        public override string Get_Name(int index)
        {
            return "Deal " + categories[index].target.ToString() + " damage with " + categories[index].type;
        }

        public override void Update_Category(string category, Static.Mission m)
        {
            foreach (Static.Mission_Category c in categories)
                if (c.type == category)
                {
                    c.times_completed++;
                    // Same growth as Kill_Enemies: reward up by times_completed percent, and
                    // target rescaled by ideal_time over the time taken, plus up to 30%.
                    c.reward += (c.reward * c.times_completed) * 1f / 100f;

                    c.target = m.target * c.ideal_time / m.curent_time;
                    c.target += (int)(Random.Range(0f, 30f) / 100f * c.target);

                    return;
                }
            Debug.Log("not found");
        }
    };

    public class Survive : Static.Mission_Template
    {
        public Survive(List<Static.Mission_Category> categories_)
            : base(categories_) { }

        /// <summary>
        /// Apart from the one-per-type limit, a Survive mission can always be offered.
        /// </summary>
        public override bool Can_Complete(int index)
        {
            if (Static.Exist_Mission(typeof(Survive)) != null)
                return false;

            return true;
        }

        /// <summary>
        /// target is in seconds and is split into whole minutes and leftover seconds. 300 gives
        /// "Survive 5 minutes", and 90 gives "Survive 1 minutes and 30 seconds".
        /// </summary>
        public override string Get_Name(int index)
        {
            string name;

            name = "Survive " ;
            if ((int)categories[index].target / 60 != 0)
            {
                name += ((int)categories[index].target / 60).ToString();
                name += " minutes";
            }

            if ((int)categories[index].target % 60 != 0)
            {
                name += " and ";
                name += ((int)categories[index].target % 60).ToString();
                name += " seconds";
            }
            
            return name;
        }

        public override void Update_Category(string category, Static.Mission m)
        {
            foreach (Static.Mission_Category c in categories)
                if (c.type == category)
                {
                    c.times_completed++;
                    // Only the reward changes, by ten times times_completed percent, so 100
                    // becomes 110 after the first completion. The target stays the same.
                    c.reward += (c.reward * c.times_completed) * 10f / 100f;

                    return;
                }
            Debug.Log("not found");
        }
    };

    public class Upgrade_Cubes : Static.Mission_Template
    {
        public Upgrade_Cubes(List<Static.Mission_Category> categories_)
            : base(categories_) { }

        public override bool Can_Complete(int index)
        {
            if (Static.Exist_Mission(typeof(Upgrade_Cubes)) != null)
                return false;

            // Counts Value entries whose bought flag is false, across every upgrade of every cube.
            // The category is offered once that count reaches the target.
            int upgrades = 0;
            foreach(Static.Cube c in Static.cubes.cubes)
                foreach(Static.Upgrade u in c.upgrades_list)
                    foreach(Static.Value v in u.values)
                    {
                        if (v.bought == false)
                            upgrades++;
                    }

            if (upgrades >= categories[index].target)
                return true;
            return false;
        }

        public override string Get_Name(int index)
        {
            return "Upgrade cubes " + categories[index].target.ToString() + " times";
        }

        public override void Update_Category(string category, Static.Mission m)
        {
            foreach (Static.Mission_Category c in categories)
                if (c.type == category)
                {
                    c.times_completed++;
                    // Reward rises by 25 percent times times_completed, so 100 becomes 125 after
                    // the first completion.
                    c.reward += (c.reward * c.times_completed) * 25f / 100f;
                    // The target rises by a quarter but by at least 1: 10 becomes 12.5, and 2
                    // becomes 3.
                    c.target += Mathf.Max(1f, c.target * 25f / 100f);

                    return;
                }
            Debug.Log("not found");
        }
    };

    public class Block : Static.Mission_Template
    {
        public Block(List<Static.Mission_Category> categories_)
            : base(categories_) { }

        public override bool Can_Complete(int index)
        {
            if (Static.Exist_Mission(typeof(Block)) != null)
                return false;

            // Available only when the Invincibility research yields exactly 1 through
            // Static.Find_Tech_Value. That call returns 0 while the research is locked or
            // unselected.
            if (Static.Find_Tech_Value("Invincibility") == 1)
                return true;
            return false;
        }

        public override string Get_Name(int index)
        {
            return "Block " + categories[index].target.ToString() + " projectiles";
        }

        public override void Update_Category(string category, Static.Mission m)
        {
            foreach (Static.Mission_Category c in categories)
                if (c.type == category)
                {
                    c.times_completed++;
                    c.reward += (c.reward * c.times_completed) * 1f / 100f;

                    // Rescaled like the kill and damage targets: the last target times ideal_time
                    // divided by the time taken, plus up to 30%.
                    c.target = m.target * c.ideal_time / m.curent_time;
                    c.target += (int)(Random.Range(0f, 30f) / 100f * c.target);

                    return;
                }
            Debug.Log("not found");
        }
    };

    /// <summary>
    /// Counts kills per enemy name, capped at 100. The first kill of an unknown name registers it
    /// with killed = 1.
    /// </summary>
    public static void Add_Kill(string name)
    {
        // The search stops at the first Drone with this name, and a new entry is added only when
        // none matched, so Add_Kill keeps one entry per name.
        bool found = false;
        foreach (Drone d in drones)
            if (d.name == name)
            {
                if(d.killed < 100)
                    d.killed++;
                found = true;
                break;
            }
        if(!found)
            drones.Add(new Drone(name) { killed = 1 });
    }

    public static void Initialize()
    {
        // Replaces any earlier mission list. Static.Start calls this only while all_missions is
        // null.
        Static.all_missions = new List<Static.Mission_Template>();
        // One scratch list is reused for every kind. Each Mission_Template constructor copies it
        // into its own list, so clearing it afterwards leaves the registered categories intact.
        List<Static.Mission_Category> categories = new List<Static.Mission_Category>();

        // kill enemies
        categories.Add(new Static.Mission_Category(10f, 100, 300f, "Drone"));
        // Arguments are target, reward, ideal time in seconds and type. Each kill category starts
        // at 10 kills, with a reward of 100 that Static.Add_Mission multiplies by the target.
        categories.Add(new Static.Mission_Category(10f, 100, 300f, "Attack Drone1"));
        categories.Add(new Static.Mission_Category(10f, 100, 300f, "Attack Drone2"));
        categories.Add(new Static.Mission_Category(10f, 100, 300f, "Attack Drone3"));
        categories.Add(new Static.Mission_Category(10f, 100, 300f, "Attack Drone4"));
        categories.Add(new Static.Mission_Category(10f, 100, 300f, "Attack Drone5"));
        categories.Add(new Static.Mission_Category(10f, 100, 300f, "Attack Drone6"));
        categories.Add(new Static.Mission_Category(10f, 100, 300f, "Attack Drone7"));
        categories.Add(new Static.Mission_Category(10f, 100, 300f, "Attack Drone8"));

        Static.all_missions.Add(new Kill_Enemies(categories));
        categories.Clear();

        // deal damage
        categories.Add(new Static.Mission_Category(10f, 100, 300f, "player 1"));
        // These types must equal cube names in Static.cubes for Deal_Damage.Can_Complete to offer
        // them.
        categories.Add(new Static.Mission_Category(10f, 100, 300f, "player 2"));
        categories.Add(new Static.Mission_Category(10f, 100, 300f, "player 3"));
        categories.Add(new Static.Mission_Category(10f, 100, 300f, "player 4"));

        Static.all_missions.Add(new Deal_Damage(categories));
        categories.Clear();

        // survive
        categories.Add(new Static.Mission_Category(300f, 100, 300f));

        // The single Survive category is given no type, so it takes the default empty string, and
        // its target is 300 seconds.
        Static.all_missions.Add(new Survive(categories));
        categories.Clear();

        // upgrade cubes
        categories.Add(new Static.Mission_Category(10f, 100, 300f));

        Static.all_missions.Add(new Upgrade_Cubes(categories));
        categories.Clear();

        // block
        categories.Add(new Static.Mission_Category(10f, 100, 300f));

        Static.all_missions.Add(new Block(categories));
        categories.Clear();
    }
}
