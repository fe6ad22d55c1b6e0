/*
 * Builds a level once, in Awake: it spawns the selected player craft, then climbs through height
 * bands placing platforms and then drones. Each band runs from one list entry's height to the next
 * entry's. Within a band, the spawn chance, type split and level weights slide linearly from the
 * first entry's values to the next entry's. Pair_Level_Chance builds the starting level weights
 * and Pair_Level_Change builds per-step deltas in the same order, so Add_Pairs can add them index
 * by index. Unlocked techs shift platform types and lower drone levels, and each frame Update
 * feeds elapsed time to the missions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class world_generator : MonoBehaviour
{
    public List<GameObject> players;
    public List<GameObject> fighters;
    public List<GameObject> supports;
    public List<GameObject> rambo;
    public List<GameObject> bad;
    public List<GameObject> neutral;
    public List<GameObject> good;
    /// <summary>
    /// platforms_zone and drones_zone are side lengths of square areas centered on the origin, and
    /// dead_zone is the side of the central square kept free of drones.
    /// </summary>
    public float platforms_zone;
    public float dead_zone;
    public float drones_zone;
    /// <summary>
    /// One level with its weight in percent. Levels count from 1 and index the prefab lists as lvl
    /// - 1.
    /// </summary>
    [System.Serializable]
    public class Pair
    {
        public int lvl;
        public float chance;
    }
    /// <summary>
    /// A drone band's lower bound. In fighter_support_rambo_chance, x and y are the fighter and
    /// support shares in percent, and rambo takes the rest, so z is not read by the spawn roll.
    /// </summary>
    [System.Serializable]
    public class Drones_Height
    {
        public float height;
        public float height_unit;
        public float spawn_chance;
        public Vector3 fighter_support_rambo_chance;
        public List<Pair> levels_chance;
    }
    /// <summary>
    /// A platform band's lower bound. min_distance is the number of height units between candidate
    /// rows, and max_distance is the number of rows that may pass without a spawn before one is
    /// forced. The shares work as for drones, in the order bad, neutral, good.
    /// </summary>
    [System.Serializable]
    public class Platforms_Height
    {
        public float height;
        public float height_unit;
        public float spawn_chance;
        public int min_distance;
        public int max_distance;
        public Vector3 bad_neutral_good_chance;
        public List<Pair> levels_chance;
    }

    [SerializeField]
    public List<Drones_Height> drones_height;
    [SerializeField]
    public List<Platforms_Height> platforms_height;

    private void Awake()
    {
        // Passing false makes these two layers collide with each other again.
        Physics.IgnoreLayerCollision(10, 13, false);

        // Static.cubes.selected picks the player prefab, and every object spawned below is turned
        // to face this spawn point.
        GameObject player = Instantiate(players[Static.cubes.selected]);
        player.transform.position = new Vector3(0f, 1.1f, 0f);

        // Bands are consecutive entries, so the list must rise in height; the last entry only
        // closes the band below it.
        foreach (Platforms_Height platform in platforms_height)
        {
            if (platforms_height.IndexOf(platform) >= (platforms_height.Count - 1))
                break;

            Platforms_Height platform_next = platforms_height[platforms_height.IndexOf(platform) + 1];

            float current_height = platform.height;
            // The band's height in whole units sets the divisor for every per-unit step: heights 0
            // and 100 with a unit of 5 give 20.
            int number_of_platforms = (int)((platform_next.height - current_height) / platform.height_unit);

            // ignore_spawn counts rows since the last spawn, and next_spawn forces a spawn on the
            // next row. With min_distance 1, the band's first row always spawns.
            int ignore_spawn = 0;
            bool next_spawn = platform.min_distance == 1;
            float spawn_chance = platform.spawn_chance;
            // Per-unit increase that carries the spawn chance from this band's value to the next
            // band's: 20 to 40 over 20 units adds 1 each unit.
            float spawn_unit = (platform_next.spawn_chance - platform.spawn_chance) / number_of_platforms;

            Vector3 bad_neutral_good_chance = platform.bad_neutral_good_chance;
            // Better_Platforms is linear in its input, so applying it to both the start and the
            // step matches applying it to each interpolated value.
            bad_neutral_good_chance = Better_Platforms(bad_neutral_good_chance);
            Vector3 bad_neutral_good_chance_unit = (platform_next.bad_neutral_good_chance - platform.bad_neutral_good_chance) / number_of_platforms;
            bad_neutral_good_chance_unit = Better_Platforms(bad_neutral_good_chance_unit);

            // Both helpers empty their inputs with RemoveAt, hence the ToList copies. The floor
            // list gets fresh Pair objects, so Add_Pairs changing it leaves the serialized band
            // data untouched.
            List<Pair> levels_chance_floor = Pair_Level_Chance(platform.levels_chance.ToList(), platform_next.levels_chance.ToList());
            List<Pair> levels_chance_unit = Pair_Level_Change(platform.levels_chance.ToList(), platform_next.levels_chance.ToList(), number_of_platforms);

            // Each pass is one row at current_height, and the inner loop below lifts it by
            // min_distance units.
            for (; current_height < platform_next.height; )
            {
                float random = Random.Range(0f, 100f);

                ignore_spawn++;

                // A row spawns on a successful roll, once max_distance rows pass without a spawn,
                // or when a roll in a skipped unit has set next_spawn.
                if ((random <= spawn_chance || ignore_spawn >= platform.max_distance) || next_spawn)     //spawn
                {
                    ignore_spawn = 0;
                    next_spawn = false;

                    random = Random.Range(0f, 100f);
                    // Cumulative walk over the level weights: with weights 50, 30, 20 and a roll
                    // of 65, the sum first reaches 65 at the second entry, so i ends at 1. The
                    // weights must add up to the roll, so to 100, or the walk runs past the list.
                    float lvl_target = levels_chance_floor[0].chance;
                    int i = 1;
                    for (; random > lvl_target; i++)
                        lvl_target += levels_chance_floor[i].chance;
                    i--;
                    int lvl = levels_chance_floor[i].lvl -1 ;

                    Vector3 destination = Random_Position(current_height, true);
                    random = Random.Range(0f, 100f);

                    // The roll splits 100 into bad below x, neutral below x + y, and good above
                    // that: shares 20, 50, 30 and a roll of 60 give neutral.
                    if (random < bad_neutral_good_chance.x)     //bad
                        GameObject.Instantiate(bad[lvl], destination, Quaternion.LookRotation(player.transform.position - destination));
                    else if (random < bad_neutral_good_chance.x + bad_neutral_good_chance.y)      //neutral
                        GameObject.Instantiate(neutral[lvl], destination, Quaternion.LookRotation(player.transform.position - destination));
                    else GameObject.Instantiate(good[lvl], destination, Quaternion.LookRotation(player.transform.position - destination));       //good
                }
                // Every skipped unit still advances all chances, and its own roll can set
                // next_spawn so that the next row spawns.
                for (int i = 0; i < platform.min_distance; i++)     // updating to the next spawn
                {
                    current_height += platform.height_unit;
                    spawn_chance += spawn_unit;
                    bad_neutral_good_chance += bad_neutral_good_chance_unit;
                    random = Random.Range(0f, 100f);
                    if (random <= spawn_chance)
                        next_spawn = true;
                    // Add_Pairs changes levels_chance_floor in place, adding one step of each
                    // level's delta.
                    levels_chance_floor = Add_Pairs(levels_chance_floor, levels_chance_unit);
                }
            }
        }

        foreach (Drones_Height drone in drones_height)
        {
            // The drone list is handled last, so returning at its final entry ends Awake.
            if (drones_height.IndexOf(drone) >= (drones_height.Count - 1))
                return;

            Drones_Height drone_next = drones_height[drones_height.IndexOf(drone) + 1];

            float current_height = drone.height;
            int number_of_drones = (int)((drone_next.height - current_height) / drone.height_unit);

            float spawn_chance = drone.spawn_chance;
            float spawn_unit = (drone_next.spawn_chance - drone.spawn_chance) / number_of_drones;

            Vector3 fighter_support_rambo_chance = drone.fighter_support_rambo_chance;
            Vector3 fighter_support_rambo_chance_unit = (drone_next.fighter_support_rambo_chance - drone.fighter_support_rambo_chance) / number_of_drones;

            List<Pair> levels_chance_floor = Pair_Level_Chance(drone.levels_chance.ToList(), drone_next.levels_chance.ToList());
            // Reduce_Drones_Levels orders its output only by the levels it reads, and it is linear
            // in the weights. Applying it to both floor and step therefore keeps their entries
            // aligned for Add_Pairs and keeps the interpolation exact.
            levels_chance_floor = Reduce_Drones_Levels(levels_chance_floor);
            List<Pair> levels_chance_unit = Pair_Level_Change(drone.levels_chance.ToList(), drone_next.levels_chance.ToList(), number_of_drones);
            levels_chance_unit = Reduce_Drones_Levels(levels_chance_unit);

            // Drones have no row spacing and no forced spawns: every height unit gets one
            // independent roll.
            for (; current_height < drone_next.height; )
            {
                float random = Random.Range(0f, 100f);

                if (random <= spawn_chance)     //spawn
                {
                    random = Random.Range(0f, 100f);
                    float lvl_target = levels_chance_floor[0].chance;
                    int i = 1;
                    for (; random > lvl_target; i++)
                        lvl_target += levels_chance_floor[i].chance;
                    i--;
                    int lvl = levels_chance_floor[i].lvl - 1;

                    // Passing false selects the drone area, which leaves out the central square.
                    Vector3 destination = Random_Position(current_height, false);
                    random = Random.Range(0f, 100f);

                    if (random < fighter_support_rambo_chance.x)     //fighter
                        GameObject.Instantiate(fighters[lvl], destination, Quaternion.LookRotation(player.transform.position - destination));
                    else if (random < fighter_support_rambo_chance.x + fighter_support_rambo_chance.y)      //support
                        GameObject.Instantiate(supports[lvl], destination, Quaternion.LookRotation(player.transform.position - destination));
                    else GameObject.Instantiate(rambo[lvl], destination, Quaternion.LookRotation(player.transform.position - destination));       //rambo
                }
                current_height += drone.height_unit;
                spawn_chance += spawn_unit;
                fighter_support_rambo_chance += fighter_support_rambo_chance_unit;
                levels_chance_floor = Add_Pairs(levels_chance_floor, levels_chance_unit);
            }
        }
    }
    /// <summary>
    /// When Drone Sabotage is unlocked, splits each level's weight into shares kept at that level,
    /// moved one level down and moved two levels down, using the tech's percent values. Shares that
    /// land on the same level are merged, and levels are clamped at 1. Level 3 at 60 with shares
    /// 50, 30 and 20 gives level 3 30, level 2 18 and level 1 12. The input is read from its end,
    /// so the output lists levels in the order they are first met from the top.
    /// </summary>
    private List<Pair> Reduce_Drones_Levels(List<Pair> initial_levels)
    {
        if (!Static.Find_Tech("Drone Sabotage").Is_Unlocked())
            return initial_levels;

        List<Pair> levels = new List<Pair>();
        float same = Static.Find_Tech_Value("Drone Sabotage", "Same level") / 100f;
        float minus1 = Static.Find_Tech_Value("Drone Sabotage", "-1 level") / 100f;
        float minus2 = Static.Find_Tech_Value("Drone Sabotage", "-2 levels") / 100f;

        for (int i = initial_levels.Count - 1; i >= 0; i--)
        {
            Pair pair = new Pair();
            pair.lvl = Mathf.Max(initial_levels[i].lvl, 1);
            pair.chance = initial_levels[i].chance * same;
            bool found = false;
            foreach (Pair pair2 in levels)
            {
                if (pair.lvl == pair2.lvl)
                {
                    pair2.chance += pair.chance;
                    found = true;
                    break;
                }
            }
            if (!found)
                levels.Add(pair);

            pair = new Pair();
            pair.lvl = Mathf.Max(initial_levels[i].lvl - 1, 1);
            pair.chance = initial_levels[i].chance * minus1;
            found = false;
            foreach (Pair pair2 in levels)
            {
                if (pair.lvl == pair2.lvl)
                {
                    pair2.chance += pair.chance;
                    found = true;
                    break;
                }
            }
            if (!found)
                levels.Add(pair);

            pair = new Pair();
            pair.lvl = Mathf.Max(initial_levels[i].lvl - 2, 1);
            pair.chance = initial_levels[i].chance * minus2;
            found = false;
            foreach (Pair pair2 in levels)
            {
                if (pair.lvl == pair2.lvl)
                {
                    pair2.chance += pair.chance;
                    found = true;
                    break;
                }
            }
            if (!found)
                levels.Add(pair);
        }

        return levels;
    }

    /// <summary>
    /// When the Platforms tech is unlocked, moves percent fractions of the bad share to neutral and
    /// to good, and of the neutral share to good. Each fraction is taken from the original shares,
    /// so the total stays the same. Shares 40, 40, 20 with 25, 25 and 50 percent become 20, 30, 50.
    /// </summary>
    private Vector3 Better_Platforms(Vector3 initial_chances)
    {
        if (!Static.Find_Tech("Platforms").Is_Unlocked())
            return initial_chances;

        Vector3 return_chances = initial_chances;
        return_chances.x -= initial_chances.x * Static.Find_Tech_Value("Platforms", "bad->neutral") / 100f;
        return_chances.x -= initial_chances.x * Static.Find_Tech_Value("Platforms", "bad->good") / 100f;
        return_chances.y += initial_chances.x * Static.Find_Tech_Value("Platforms", "bad->neutral") / 100f;
        return_chances.z += initial_chances.x * Static.Find_Tech_Value("Platforms", "bad->good") / 100f;
        return_chances.y -= initial_chances.y * Static.Find_Tech_Value("Platforms", "neutral->good") / 100f;
        return_chances.z += initial_chances.y * Static.Find_Tech_Value("Platforms", "neutral->good") / 100f;


        return return_chances;
    }

    /// <summary>
    /// Merges two lists sorted by rising level into one list holding every level from either. Each
    /// level keeps h1's weight, or 0 if only h2 has it, and both inputs are left empty.
    /// </summary>
    private List<Pair> Pair_Level_Chance(List<Pair> h1, List<Pair> h2)
    {
        List<Pair> levels_chance_floor = new List<Pair>();
        while (h1.Count > 0 && h2.Count > 0)
        {
            if (h1[0].lvl > h2[0].lvl)
            {
                Pair level_chance = new Pair();
                level_chance.lvl = h2[0].lvl;
                level_chance.chance = 0;
                levels_chance_floor.Add(level_chance);
                h2.RemoveAt(0);
            }
            else if (h1[0].lvl < h2[0].lvl)
            {
                Pair level_chance = new Pair();
                level_chance.lvl = h1[0].lvl;
                level_chance.chance = h1[0].chance;
                levels_chance_floor.Add(level_chance);
                h1.RemoveAt(0);
            }
            else
            {
                Pair level_chance = new Pair();
                level_chance.lvl = h1[0].lvl;
                level_chance.chance = h1[0].chance;
                levels_chance_floor.Add(level_chance);
                h1.RemoveAt(0);
                h2.RemoveAt(0);
            }
        }
        while (h1.Count > 0)
        {
            Pair level_chance = new Pair();
            level_chance.lvl = h1[0].lvl;
            level_chance.chance = h1[0].chance;
            levels_chance_floor.Add(level_chance);
            h1.RemoveAt(0);
        }

        while (h2.Count > 0)
        {
            Pair level_chance = new Pair();
            level_chance.lvl = h2[0].lvl;
            level_chance.chance = 0;
            levels_chance_floor.Add(level_chance);
            h2.RemoveAt(0);
        }
        return levels_chance_floor;
    }

    /// <summary>
    /// Uses the same merge as Pair_Level_Chance so that entries line up, but each weight is the
    /// per-step change from h1 to h2, with a missing level counting as 0. For h1 (1,60),(2,40), h2
    /// (2,50),(3,50) and 10 steps, the deltas are -6, 1 and 5, so after 10 steps the weights are 0,
    /// 50 and 50.
    /// </summary>
    private List<Pair> Pair_Level_Change(List<Pair> h1, List<Pair> h2, int steps)
    {
        List<Pair> levels_chance_floor = new List<Pair>();

        while (h1.Count > 0 && h2.Count > 0)
        {
            if (h1[0].lvl > h2[0].lvl)
            {
                Pair level_chance = new Pair();
                level_chance.lvl = h2[0].lvl;
                level_chance.chance = h2[0].chance / steps;
                levels_chance_floor.Add(level_chance);
                h2.RemoveAt(0);
            }
            else if (h1[0].lvl < h2[0].lvl)
            {
                Pair level_chance = new Pair();
                level_chance.lvl = h1[0].lvl;
                level_chance.chance = -h1[0].chance / steps;
                levels_chance_floor.Add(level_chance);
                h1.RemoveAt(0);
            }
            else
            {
                Pair level_chance = new Pair();
                level_chance.lvl = h1[0].lvl;
                level_chance.chance = (h2[0].chance - h1[0].chance) / steps;
                levels_chance_floor.Add(level_chance);
                h1.RemoveAt(0);
                h2.RemoveAt(0);
            }
        }
        while (h1.Count > 0)
        {
            Pair level_chance = new Pair();
            level_chance.lvl = h1[0].lvl;
            level_chance.chance = -h1[0].chance / steps;
            levels_chance_floor.Add(level_chance);
            h1.RemoveAt(0);
        }

        while (h2.Count > 0)
        {
            Pair level_chance = new Pair();
            level_chance.lvl = h2[0].lvl;
            level_chance.chance = h2[0].chance / steps;
            levels_chance_floor.Add(level_chance);
            h2.RemoveAt(0);
        }
        return levels_chance_floor;
    }

    /// <summary>
    /// Adds h2's weights to h1 index by index, changing h1 in place and returning it; h2 must be at
    /// least as long as h1.
    /// </summary>
    private List<Pair> Add_Pairs(List<Pair> h1, List<Pair> h2)
    {
        int i = 0;
        foreach (var p in h1)
        {
            p.chance += h2[i].chance;
            i++;
        }
        return h1;
    }

    /// <summary>
    /// A platform may take any point of a platforms_zone square centered on the origin. A drone
    /// point is drawn again until it falls outside the central dead_zone square of the drones_zone
    /// square.
    /// </summary>
    private Vector3 Random_Position(float y, bool platform)
    {
        Vector3 destination;
        float x, z;
        if (platform)
        {
            x = Random.Range(0f, platforms_zone);
            z = Random.Range(0f, platforms_zone);

            destination.x = x - platforms_zone / 2f;
            destination.y = y;
            destination.z = z - platforms_zone / 2f;
        }
        else
        {
            x = Random.Range(0f, drones_zone);
            z = Random.Range(0f, drones_zone);

            while (!Is_Inside_Drone_Zone(x, z)) {
                x = Random.Range(0f, drones_zone);
                z = Random.Range(0f, drones_zone);
            }
            destination.x = x - drones_zone / 2f;
            destination.y = y;
            destination.z = z - drones_zone / 2f;
        }
        return destination;
    }

    /// <summary>
    /// Returns false only strictly inside the central square: with drones_zone 100 and dead_zone
    /// 20, it rejects points where x and z both lie between 40 and 60, which is -10 to 10 after
    /// centering.
    /// </summary>
    private bool Is_Inside_Drone_Zone(float x, float z)
    {
        if (x > (drones_zone - dead_zone) / 2f && x < (drones_zone + dead_zone) / 2f && z > (drones_zone - dead_zone) / 2f && z < (drones_zone + dead_zone) / 2f)
            return false;
        return true;
    }

    /// <summary>
    /// Every active mission gets this frame's time, and a Survive mission, if one exists, also
    /// counts that time toward its target.
    /// </summary>
    private void Update() {
        foreach (Static.Mission mission in Static.active_missions)
            mission.Add_Time(Time.deltaTime);

        var survive = Static.Exist_Mission(typeof(Missions.Survive));

        if (survive != null)
            survive.Add_Target(Time.deltaTime);
    }
}
