/*
 * Holds the game's shared state in static fields, along with the serializable types behind it:
 * cubes with upgrades and experience, researches with effects and prerequisites, money, TechBytes
 * and missions. The inspector lists cubess and researchh supply the defaults that Load falls back
 * to when no save can be read. Save and Load move cubes, research and money to and from a JSON
 * file. Lookup helpers read upgrade and research values for the rest of the game. Start runs the
 * setup order: load, build the mission kinds once, top up active missions, then save.
 */
using System.Collections.Generic;
using UnityEngine;

using System.IO;

public class Static : MonoBehaviour
{
    [System.Serializable]
    public class Value
    {
        public int price;
        public float value;
        public bool bought;
    }

    [System.Serializable]
    public class Upgrade
    {
        public string name;
        public List<Value> values;
        public int selected;
    }

    [System.Serializable]
    public class Cube
    {
        public string name;
        public string description;

        public int price;
        public bool bought;

        public List<Upgrade> upgrades_list;

        /// <summary>
        /// Current level, which is also the index into xp_req for the experience needed to reach
        /// the next one.
        /// </summary>
        public int level;
        public int xp;
        public List<int> xp_req;
    }

    [System.Serializable]
    public class Cubes
    {
        public List<Cube> cubes;
        public int selected;
    }
    /// <summary>
    /// Inspector default that Load assigns to the static cubes when no save is used.
    /// </summary>
    [SerializeField]
    public Cubes cubess;
    public static Cubes cubes;

    [System.Serializable]
    public class Previous
    {
        public int index;
        public int level;
    }

    [System.Serializable]
    public class Effect
    {
        public string name;
        public List<string> values_text;
        public List<float> values;
    }

    [System.Serializable]
    public class Cube_Req
    {
        public int cube_index;
        public int cube_level;
        public int research_level;
    }

    [System.Serializable]
    public class Research
    {
        public string name;
        public string description;

        public int level;
        public bool selectable;
        public bool selected;
        public Previous previous;
        public List<int> prices;
        public List<Effect> effects;
        public List<Cube_Req> cube_req;

        public bool Is_Unlocked()
        {
            // previous.index −1 means no prerequisite. Otherwise the research at that index must
            // have reached previous.level.
            return previous.index == -1 || research[previous.index].level >= previous.level;
        }
    }

    [SerializeField]
    public List<Research> researchh;
    public static List<Research> research;

    public static int Money = 7;
    public static int TechBytes = 0;

    public class Mission_Category
    {
        public string type;
        public float target;
        public float reward;
        public float ideal_time;

        public int times_completed;
        /// <summary>
        /// reward is taken as an int and stored as a float, which the Update_Category methods later
        /// raise by fractions.
        /// </summary>
        public Mission_Category(float target_, int reward_, float ideal_time_, string type_ = "")
        {
            type = type_;
            target = target_;
            reward = reward_;
            ideal_time = ideal_time_;
        }
    };

    public abstract class Mission_Template
    {
        public string mission_type;

        public List<Mission_Category> categories;

        public Mission_Template(List<Mission_Category> categories_)
        {
            // Copies the incoming list, so the caller may clear or reuse its own list afterwards.
            categories = new List<Mission_Category>(categories_);
        }

        public abstract bool Can_Complete(int index);

        public abstract string Get_Name(int index);

        public abstract void Update_Category(string category, Static.Mission m);
    };

    public static List<Mission_Template> all_missions;

    public class Mission
    {
        public System.Type mission_type;
        public string category;
        public string name;
        public float target;
        public float actual;
        public float curent_time;
        public float reward;

        public void Add_Time(float time)
        {
            // Time counts only until actual reaches target, where Add_Target clamps it.
            if (actual < target)
                curent_time += time;
        }

        /// <summary>
        /// Progress never exceeds target: with target 10 and actual 8, adding 5 leaves actual at
        /// 10.
        /// </summary>
        public void Add_Target(float points)
        {
            actual += points;
            if (actual > target)
                actual = target;
        }
    };
    public static List<Mission> active_missions;

    public static int Xp = 0;
    public static int Level = 0;

    [System.Serializable]
    private class Save_Data
    {
        public Cubes cubes;
        public List<Research> research;
        public int money;
    }

    /// <summary>
    /// Picks uniformly among every kind-and-category pair whose Can_Complete is true. The first
    /// pass counts the pairs, a random rank in [0, nr) is drawn, and the second pass walks the same
    /// pairs up to that rank. When no pair qualifies, the second pass finds none and nothing is
    /// added.
    /// </summary>
    public static void Add_Mission()
    {
        int nr = 0;
        foreach(Mission_Template m in all_missions)
        {
            for (int i = 0; i < m.categories.Count; i++)
                if (m.Can_Complete(i))
                    nr++;
        }

        int index = Random.Range(0, nr);

        nr = 0;
        foreach (Mission_Template m in all_missions)
        {
            for (int i = 0; i < m.categories.Count; i++)
                if (m.Can_Complete(i))
                {
                    if (nr >= index)
                    {
                        Mission mm = new Mission();
                        mm.mission_type = m.GetType();
                        mm.category = m.categories[i].type;
                        mm.name = m.Get_Name(i);
                        mm.target = m.categories[i].target;
                        mm.actual = 0;
                        mm.curent_time = 0;
                        // The offered reward is the category reward times the whole-number target,
                        // for example 100 × 10 = 1000.
                        mm.reward = m.categories[i].reward * (int)mm.target;

                        active_missions.Add(mm);
                        return;
                    }
                    nr++;
                }
        }
    }

    /// <summary>
    /// Returns the first active mission of the given template type, or null when there is none.
    /// </summary>
    public static Mission Exist_Mission(System.Type type)
    {
        foreach (Mission m in active_missions)
            if (m.mission_type == type)
                return m;
        return null;
    }

    /// <summary>
    /// Only cubes, research and Money are written; TechBytes, Xp, Level and the missions are not
    /// saved.
    /// </summary>
    public static void Save()
    {
        Save_Data data = new Save_Data();
        data.cubes = cubes;
        data.research = research;
        data.money = Money;

        File.WriteAllText(Application.persistentDataPath + "/saves.dat", JsonUtility.ToJson(data));
    }

    public static void Load()
    {
        // Three cases fall through to the defaults below: a missing file, a file JsonUtility
        // rejects with ArgumentException, and one that parses to null.
        if (File.Exists(Application.persistentDataPath + "/saves.dat"))
        {
            try
            {
                Save_Data data = JsonUtility.FromJson<Save_Data>(File.ReadAllText(Application.persistentDataPath + "/saves.dat"));
                if (data != null)
                {
                    cubes = data.cubes;
                    research = data.research;
                    Money = data.money;
                    return;
                }
            }
            catch (System.ArgumentException)
            {
                Debug.Log("invalid save file");
            }
        }

        // Defaults come from the Static component on the object named EventSystem, which must
        // exist in the scene.
        cubes = GameObject.Find("EventSystem").GetComponent<Static>().cubess;
        research = GameObject.Find("EventSystem").GetComponent<Static>().researchh;
        Money = 999999;
    }

    public static void Add_xp(int xp_amount)
    {
        // Experience always goes to the selected cube.
        Static.Cube cube = cubes.cubes[cubes.selected];

        cube.xp += xp_amount;
        // Several levels can be gained at once. With xp_req 100, 200 at level 0, adding 350 gives
        // level 1 with 250, then level 2 with 50. Past the last entry, xp just accumulates.
        while(cube.level < cube.xp_req.Count && cube.xp >= cube.xp_req[cube.level])
        {
            cube.xp -= cube.xp_req[cube.level];
            cube.level++;
        }
    }

    public static float Find_Upgrade(string name)
    {
        // Reads the value at the upgrade's selected index on the selected cube. An unknown name
        // logs and returns −1.
        foreach (Static.Upgrade u in cubes.cubes[cubes.selected].upgrades_list)
        {
            if (u.name == name)
            {
                return u.values[u.selected].value;
            }
        }

        Debug.Log("nume incorect la upgrade " + name);
        return -1;
    }

    public static Static.Research Find_Tech(string name)
    {
        foreach (Research r in research)
            if (r.name == name)
                return r;

        Debug.Log("nume incorect la tech " + name);
        return null;
    }

    /// <summary>
    /// Returns 0 for a locked research, or for a selectable one that is not selected. Otherwise it
    /// returns the named effect's value at the current level, or the first effect's value when
    /// effect_name is empty.
    /// </summary>
    public static float Find_Tech_Value(string name, string effect_name = "")
    {
        foreach (Research r in research)
            if (r.name == name)
            {
                if (r.Is_Unlocked() == false)
                    return 0;
                if (r.selectable == false)
                {
                    if (effect_name == "")
                        return r.effects[0].values[r.level];
                    foreach (Effect e in r.effects)
                        if (e.name == effect_name)
                            return e.values[r.level];
                    // If no effect matches, the search continues with later researches of the same
                    // name, ending in the −1 below if none supplies it.
                    continue;
                }

                if (r.selected)
                {
                    if (effect_name == "")
                        return r.effects[0].values[r.level];
                    foreach (Effect e in r.effects)
                        if (e.name == effect_name)
                            return e.values[r.level];
                    continue;
                }
                return 0;
            }
        Debug.Log("nume incorect la tech " + name + " " + effect_name);
        return -1;
    }

    /// <summary>
    /// Free points are the Ability Points value minus the cost of every selected selectable
    /// research, where the cost is effects[1] at its current level. 5 points with selected costs 2
    /// and 1 leave 2.
    /// </summary>
    public static int Available_Ability_Points()
    {
        int points = (int)Find_Tech_Value("Ability Points");
        foreach (Research r in research)
            if (r.selectable && r.selected)
                points -= (int)r.effects[1].values[r.level];
        return points;
    }

    // Start is called before the first frame update
    public void Start()
    {
        Load();
        // all_missions and active_missions are static, so they are built only when still null and
        // kept on later Start calls.
        if (all_missions == null)
            Missions.Initialize();
        if (active_missions == null)
            active_missions = new List<Mission>();
        // Adds missions until their count matches the Mission Slots value. Each added kind is then
        // excluded by its Can_Complete, so later picks come from other kinds.
        int nr = (int)Find_Tech_Value("Mission Slots") - active_missions.Count;
        for (int i = 0; i < nr; i++)
            Add_Mission();

        // Saving right after loading writes the defaults to disk when no save existed.
        Save();
    }
}
