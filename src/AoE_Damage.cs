/*
 * Every frame, slows and damages each enemy with a collider inside a sphere around this object,
 * and slows enemy missiles there; the strength values come at Start from tech values and the
 * projectile damage upgrade.
 */
using UnityEngine;

public class AoE_Damage : MonoBehaviour
{
    public float slow_percent;
    public float range;
    public float damage;

    void Start()
    {
        slow_percent = Static.Find_Tech_Value("Aoe Slow", "");
        range = Static.Find_Tech_Value("Aoe Range", "");
        damage = Static.Find_Tech_Value("Aoe Damage", "")
            * Static.Find_Upgrade("Projectile Damage");
    }

    void Update()
    {
        Collider[] colliders = Physics.OverlapSphere(transform.position, range);
        foreach (Collider collider in colliders)
        {
            // Colliders can sit on child objects, so the walk climbs to the root object, and its
            // tag picks the case. An enemy with several colliders in range is handled once for
            // each of them.
            Transform parent = collider.transform;
            while (parent.parent != null)
                parent = parent.parent;

            if (parent.tag == "Enemy")
            {
                parent.GetComponent<Enemy_Movement>().Slow(slow_percent);
                foreach (Shooting_missiles_enemy childs in parent.GetComponentsInChildren<Shooting_missiles_enemy>())
                    childs.Slow(slow_percent);
                // damage is a rate per second: 10 at 0.02 s a frame costs 0.2 per frame.
                parent.GetComponent<Health>().TakeDamage(damage * Time.deltaTime);
            }
            else if (parent.tag == "EnemyMissile")
                parent.GetComponent<homing_enemy_missiles>().Slow(slow_percent);
        }
    }
}
