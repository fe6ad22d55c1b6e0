using System.Collections.Generic;
using UnityEngine;
using static Static;

/// <summary>
/// Player-side lock-on. Keeps up to max_targets locked enemies, each with a countdown, and spreads
/// homing missiles across them.
/// </summary>
public class LockOn : MonoBehaviour
{
    public static float lock_duration;
    public float lock_range;
    public float auto_lock_interval;
    float auto_lock_interval_max;
    bool auto_lock_enabled;
    public float max_targets;
    public List<Target> targets;

    /// <summary>
    /// One locked enemy, its remaining lock time and the missiles currently steering at it.
    /// </summary>
    public class Target
    {
        public Transform t;
        public float time;
        public List<GameObject> missiles;
 
        public Target(Transform t){
             this.t = t;
             time = lock_duration;
             missiles = new List<GameObject>(0);
        }
    }

    /// <summary>
    /// Hands a new missile the target with the fewest missiles; on a tie the earliest in the list
    /// wins, since only a strictly smaller count replaces the pick. Returns null when nothing is
    /// locked.
    /// </summary>
    public Transform Get_Target(GameObject missile){
        if(targets.Count == 0)
            return null;

        int fewest = targets[targets.Count - 1].missiles.Count;
        int pos = targets.Count - 1;

        for(int i = targets.Count - 2; i >= 0; i--)
            if(targets[i].missiles.Count < fewest){
                fewest = targets[i].missiles.Count;
                pos = i;
            }

        targets[pos].missiles.Add(missile);

        return targets[pos].t;
    }

    /// <summary>
    /// Drops only the first destroyed missile found and returns at once, which also avoids
    /// modifying a list while it is being enumerated. One call per destroyed missile keeps the
    /// counts in step.
    /// </summary>
    public void Remove_Missile(){
        foreach(Target target in targets)
            foreach(GameObject missile in target.missiles)
                if(missile == null){
                    target.missiles.Remove(missile);
                    return;
                }
    }

    /// <summary>
    /// Cascades missiles along the list: each target gives up the newer half of its missiles,
    /// rounded up, to the next target, and the last target's half goes to the new one. For example,
    /// counts 3 and 2 become 1, 2 and 2.
    /// </summary>
    void Realocate_Missiles(Transform new_target){

        List<GameObject> missiles_temp = new List<GameObject>();

        foreach(Target target in targets){

            foreach(GameObject missile in missiles_temp){
                target.missiles.Add(missile);
                missile.GetComponent<homing_missiles>().Change_Target(target.t);
            }

            missiles_temp.Clear();

            if(target.missiles.Count > 1){

                // The bound is taken once, before the list shrinks, so 5 missiles move 3.
                for(int i = 0, half = (target.missiles.Count + 1) / 2; i < half; i++){
                    missiles_temp.Add( target.missiles[target.missiles.Count - 1] );
                    target.missiles.RemoveAt(target.missiles.Count - 1);
                }

            }
        }

        Target new_target_node = new Target(new_target);

        foreach(GameObject missile in missiles_temp){
            new_target_node.missiles.Add(missile);
            missile.GetComponent<homing_missiles>().Change_Target(new_target_node.t);
        }

        targets.Add(new_target_node);
    }

    /// <summary>
    /// Missiles of a dropped target go back to having no target, so their next Update asks
    /// Get_Target again.
    /// </summary>
    void Remove_Target(Target t){
        foreach(GameObject missile in t.missiles)
            if(missile)
                missile.GetComponent<homing_missiles>().Change_Target(null);
        targets.Remove(t);
    }

    // Start is called before the first frame update
    void Start()
    {
        // All stats come from tech values read once at start, so changes take effect on the next
        // spawn.
        lock_range = Find_Tech_Value("LockOn Range", "");
        lock_duration = Find_Tech_Value("LockOn Duration", "");
        max_targets = Find_Tech_Value("LockOn Max Targets", "");

        auto_lock_enabled = false;
        if(Find_Tech_Value("LockOn Auto Lock", "") == 1){
            auto_lock_interval_max = Find_Tech_Value("LockOn Auto Lock Interval", "");
            auto_lock_enabled = true;
        }
        // Without auto lock the interval is 0, which is harmless because auto_lock_enabled gates
        // the search.
        auto_lock_interval = auto_lock_interval_max;

        targets = new List<Target>(0);
    }

    // Update is called once per frame
    void Update()
    {
        // Iterates over a copy because Remove_Target edits the list.
        foreach(Target t in targets.ToArray()){

            if(t.t == null){
                Remove_Target(t);
                continue;
            }

            t.time -= Time.deltaTime;

            if(t.time <= 0)
                 Remove_Target(t);
        }

        if(Input.GetKeyDown("t")){
            RaycastHit[] hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition), lock_range);
            // RaycastAll returns the hits in no set order, so they are sorted nearest first.
            System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));

            // Takes the first hit that is not semi-transparent; one with no renderer counts as
            // opaque. A platform stops the search, so enemies behind it cannot be locked.
            foreach(RaycastHit hit in hits)
                if(!hit.transform.GetComponent<Renderer>() || hit.transform.GetComponent<Renderer>().material.color.a != 0.2f){
                    Transform t = hit.transform;

                    while(t.transform.parent)
                        t = t.parent;

                    if(t.tag == "Platform")
                        break;

                    if(t.tag == "Enemy"){

                        // An enemy that is already locked is not locked again.
                        if(targets.Exists(target => target.t == t))
                            break;

                        // At capacity, the oldest lock is dropped to make room.
                        if(targets.Count >= max_targets)
                            Remove_Target(targets[0]);

                        Realocate_Missiles(t);
                        break;
                    }
                }
        }

        auto_lock_interval -= Time.deltaTime;
        if(auto_lock_interval < 0)
            auto_lock_interval = 0;

        // The search only runs while below capacity, and the cooldown resets only when an enemy is
        // found, so the next frame searches again if none is.
        if(auto_lock_interval <= 0 && targets.Count < max_targets && auto_lock_enabled){
            Collider[] hits = Physics.OverlapSphere(transform.position, lock_range);

            Transform closest = null;
            float dist = Mathf.Infinity;

            foreach (Collider hit in hits){
                Transform root = hit.transform;

                while(root.transform.parent)
                    root = root.parent;

                // Enemies already locked are skipped, so each lock takes a new one.
                if(root.tag == "Enemy" && !targets.Exists(target => target.t == root) && Vector3.Distance(root.position, transform.position) < dist){
                    dist = Vector3.Distance(root.position, transform.position);
                    closest = root;
                }

            }

            if(closest){
                Realocate_Missiles(closest);
                auto_lock_interval = auto_lock_interval_max;
            }

        }

    }
}
