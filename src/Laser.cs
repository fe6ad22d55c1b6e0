/*
 * Each frame, replaces the previous beams with new ones from the craft to each locked target
 * within distance and drains those targets' shields. It then chains: for ricochet hops, each
 * target hit in the last hop beams to its nearest enemy not yet hit. Damage, hops and range come
 * from tech values at Start, and the LockOn on the same object supplies the targets.
 */
using System.Collections.Generic;
using UnityEngine;

public class Laser : MonoBehaviour
{
    private List<GameObject> lasers = new List<GameObject>();
    public GameObject laser_template;
    public float damage;
    public float ricochet;
    public float distance;
    private LockOn lockon;

    void Start()
    {
        lockon = gameObject.GetComponent<LockOn>();
        damage = Static.Find_Tech_Value("Laser Damage", "") * Static.Find_Upgrade("Projectile Damage");
        ricochet = Static.Find_Tech_Value("Laser Ricochet", "");
        distance = Static.Find_Tech_Value("Laser Distance", "");
    }

    void Update()
    {
        // Beams last one frame: the previous frame's beams are destroyed so only this frame's hits
        // are drawn.
        foreach (var l in lasers)
        {
            Destroy(l);
        }
        lasers.Clear();

        // targets holds the hits of the latest hop, old holds those of the hop before, and done
        // holds every enemy hit this frame, so no enemy is hit twice.
        List<GameObject> old = new List<GameObject>();
        List<GameObject> targets = new List<GameObject>();
        List<GameObject> done = new List<GameObject>();

        foreach (LockOn.Target t in lockon.targets)
        {
            // Only locked targets within distance of the craft are hit, skipping one destroyed before
            // LockOn drops it. Each one takes shield-only damage per second.
            if (t.t && Vector3.Distance(t.t.position, transform.position) <= distance)
            {
                // Each direct beam starts at the craft, with point 1 set as the offset to the
                // target.
                LineRenderer line = Instantiate(laser_template).GetComponent<LineRenderer>();
                lasers.Add(line.gameObject);
                line.transform.position = transform.position;
                line.SetPosition(1, t.t.position - transform.position);

                t.t.GetComponent<Health>().LaserDamage(damage * Time.deltaTime);
                targets.Add(t.t.gameObject);
                done.Add(t.t.gameObject);
            }
        }

        // ricochet is a float compared against an int counter, so 2 gives two hops and 2.5 gives
        // three.
        for (int i = 0; i < ricochet; i++)
        {
            // Each hop starts from the targets hit in the hop before.
            old = new List<GameObject>(targets);
            targets.Clear();

            foreach (GameObject g in old)
            {
                GameObject nextTarget = null;
                float min_distance = float.PositiveInfinity;
                // Candidates are searched within distance of the craft, not of the hit target, and
                // the one closest to the hit target wins. Child colliders resolve to their root.
                foreach (Collider collider in Physics.OverlapSphere(transform.position, distance))
                {
                    Transform parent = collider.transform;
                    while (parent.parent != null)
                        parent = parent.parent;

                    if (parent.tag == "Enemy" && Vector3.Distance(parent.position, g.transform.position) < min_distance && !done.Contains(parent.gameObject))
                    {
                        nextTarget = parent.gameObject;
                        min_distance = Vector3.Distance(parent.position, g.transform.position);
                    }
                }
                // A target with no unhit enemy in reach ends its chain.
                if (nextTarget) {
                    LineRenderer line = Instantiate(laser_template).GetComponent<LineRenderer>();
                    lasers.Add(line.gameObject);
                    line.transform.position = g.transform.position;
                    line.SetPosition(1, nextTarget.transform.position - line.transform.position);

                    // Chained hits deal the same per-second shield damage as direct ones.
                    nextTarget.GetComponent<Health>().LaserDamage(damage * Time.deltaTime);
                    targets.Add(nextTarget);
                    done.Add(nextTarget);
                }
            }
        }    
    }
}
