/*
 * Player missile that flies forward at constant speed. When the player has LockOn, it asks for a
 * target whenever it has none and steers toward it. Hitting an Enemy or EnemyVulnerable collider
 * damages each Health up the parent chain once and then destroys the missile. Untagged colliders
 * destroy it, and any other tag counts as a platform that it may pierce. On destruction it deals
 * area damage with falloff, skipping objects already hit, and any damage dealt is reported to an
 * active Deal_Damage mission.
 */
using System.Collections.Generic;
using UnityEngine;
using static Static;

public class homing_missiles : MonoBehaviour
{
    public GameObject missile;

    Rigidbody rb;
    public float damage, vulnerabledmg;
    public float rotationspeed;
    public float projectilespeed;
    public float blast_radius;
    public float multiply;

    /// <summary>
    /// Holds how many more platforms the missile may pass and which platform roots have already
    /// been counted, so a platform with several colliders costs one pass.
    /// </summary>
    public class Penetration{
        public float remaining;
        public List<GameObject> platforms;

        public Penetration(){
            remaining = 0;
            platforms = new List<GameObject>();
        }
    }

    public Penetration penetration;
   
    Transform target;
    LockOn lockon;
    /// <summary>
    /// Objects already damaged by this missile; the trigger handlers and Blast share this list so
    /// that no object takes damage from the same missile twice.
    /// </summary>
    List<GameObject> hits;

    /// <summary>
    /// The topmost ancestor of the enemy collider that was hit, set by the parent walk on impact;
    /// it stays null until an enemy is hit.
    /// </summary>
    Transform enemy_hit;

    public void Change_Target(Transform target){
        this.target = target;
    }

    void Start(){

        hits = new List<GameObject>();
        enemy_hit = null;

        rb = GetComponent<Rigidbody>();   
        lockon = GameObject.FindGameObjectWithTag("Player").GetComponent<LockOn>();

        damage = Find_Upgrade("Projectile Damage");
        projectilespeed = Find_Upgrade("Projectile Speed");

        // Turn rate scales with speed, so maneuverability 50 at speed 40 allows 20 degrees per
        // frame.
        rotationspeed = Find_Tech_Value("LockOn Projectile Maneuverability", "") * projectilespeed / 100;
        blast_radius = Find_Upgrade("Blast Radius");

        multiply = 0;
        if(Find_Tech_Value("Multishoot Multiply", "") == 1)
            multiply = Find_Tech_Value("Multishoot Multiply Amount", "");

        // Hits on EnemyVulnerable colliders deal double damage.
        vulnerabledmg = 2;

        penetration = new Penetration();
        if(Find_Tech_Value("Piercing", "") == 1)
            penetration.remaining = (int) Find_Tech_Value("Piercing Amount", "");
    }

    void Update(){
        
        rb.velocity = transform.forward * projectilespeed;

        // Get_Target picks the locked target with the fewest missiles, registers this missile on
        // it, and returns null when nothing is locked, so the missile asks again on each frame it
        // has no target.
        if(lockon && !target)
            Change_Target(lockon.Get_Target(gameObject));

        if(target != null){
            try{
                Quaternion goalRotation = Quaternion.LookRotation(target.position - transform.position);

                rb.MoveRotation(Quaternion.RotateTowards(transform.rotation, goalRotation, rotationspeed));
            }
            catch{}
        }
        else
            rb.MoveRotation(Quaternion.RotateTowards(transform.rotation, transform.rotation, 100));
    }

    void Blast(){

        Collider[] hits = Physics.OverlapSphere(transform.position, blast_radius);

        foreach(Collider h in hits){
            // Daca Enemy e deja pe hit nu-i mai dai damage
            if(!enemy_hit || (enemy_hit && !h.transform.IsChildOf(enemy_hit)))
            if(h.tag == "Enemy" || h.tag == "EnemyVulnerable")
                if(h.GetComponent<Health>() && !this.hits.Contains(h.gameObject)){
                    // Damage falls off linearly with distance and is clamped at zero, so damage
                    // 10, radius 5 and distance 2 give 6.
                    h.GetComponent<Health>().TakeDamage(Mathf.Max(0, damage - damage * Vector3.Distance(h.transform.position, transform.position) / blast_radius));

                    Static.Mission m = Static.Exist_Mission(typeof(Missions.Deal_Damage));
                    if(m != null)
                        m.Add_Target(Mathf.Max(0, damage - damage * Vector3.Distance(h.transform.position, transform.position) / blast_radius));

                    this.hits.Add(h.gameObject);
                }
        }

        // enemy_hit is child of enemy and to always hit it we increase log10 the blast_radius
        if(!enemy_hit)
            return;

        // The small second search covers only colliders inside the enemy that was hit, for example
        // a 2-unit search for a blast radius of 100; falloff is still measured against the full
        // blast radius.
        hits = Physics.OverlapSphere(transform.position, Mathf.Log10(blast_radius));

        foreach(Collider h in hits){

            if(!h.transform.IsChildOf(enemy_hit))
                continue;

            if(h.tag == "Enemy" || h.tag == "EnemyVulnerable")
                if(h.GetComponent<Health>() && !this.hits.Contains(h.gameObject)){
                    h.GetComponent<Health>().TakeDamage(Mathf.Max(0, damage - damage * Vector3.Distance(h.transform.position, transform.position) / blast_radius));

                    Static.Mission m = Static.Exist_Mission(typeof(Missions.Deal_Damage));
                    if(m != null)
                        m.Add_Target(Mathf.Max(0, damage - damage * Vector3.Distance(h.transform.position, transform.position) / blast_radius));

                    this.hits.Add(h.gameObject);
                }   
        }
    }

    void OnTriggerEnter(Collider collision)
    {
        Transform target = collision.transform;

        if(collision.tag == "EnemyVulnerable")
        {
            // Walks from the hit collider up to the root, damaging each ancestor that has Health
            // and has not yet been hit.
            while(target)
            {
                enemy_hit = target;

                if(target.GetComponent<Health>() && !hits.Contains(target.gameObject))
                {
                    target.GetComponent<Health>().TakeDamage(damage * vulnerabledmg);

                    Static.Mission m = Static.Exist_Mission(typeof(Missions.Deal_Damage));
                    if(m != null)
                        m.Add_Target(damage * vulnerabledmg);

                    hits.Add(target.gameObject);

                    // When this hit brings the object to zero health or below, extra missiles
                    // spawn at random rotations; the count rounds up, so a multiply of 2.5 gives
                    // 3.
                    if(target.GetComponent<Health>().GetHealth() <= 0)
                        for(int i = 0; i < multiply; i++){

                                GameObject shot = Instantiate(missile, transform.position, Random.rotation);

                                shot.AddComponent<homing_missiles>().missile = missile;
                                Destroy(shot, Static.Find_Upgrade("Projectile Duration"));
                                
                        }

                }

                target = target.parent;
            }

            // Any enemy hit destroys the missile, so OnDestroy runs and its blast follows.
            Destroy(gameObject);

            return;
        }

        if(collision.tag == "Enemy")
        {
            while(target)
            {
                enemy_hit = target;

                if(target.GetComponent<Health>() && !hits.Contains(target.gameObject))
                {
                    target.GetComponent<Health>().TakeDamage(damage);

                    Static.Mission m = Static.Exist_Mission(typeof(Missions.Deal_Damage));
                    if(m != null)
                        m.Add_Target(damage);

                    hits.Add(target.gameObject);

                    if(target.GetComponent<Health>().GetHealth() <= 0)
                        for(int i = 0; i < multiply; i++){

                                GameObject shot = Instantiate(missile, transform.position, Random.rotation);

                                shot.AddComponent<homing_missiles>().missile = missile;
                                Destroy(shot, Static.Find_Upgrade("Projectile Duration"));
                                
                        }
                }

                target = target.parent;
            }

            Destroy(gameObject);

            return;
        }

        if(collision.tag == "Untagged"){

            Debug.Log("nu are tag: " + collision.gameObject.name);

            Destroy(gameObject);

            return;
        }

        // Platforms are counted by their root object.
        while(target.parent)
            target = target.parent;

        if(!penetration.platforms.Contains(target.gameObject)){
            penetration.remaining --;
            penetration.platforms.Add(target.gameObject);
        }

        // With no piercing, remaining starts at 0 and becomes -1 on the first platform, so the
        // missile is destroyed; with n it passes n platforms.
        if(penetration.remaining < 0)
            Destroy(gameObject);
    }

    void OnDestroy(){

        // Blast runs on every destruction, including the lifetime timer set when the missile is
        // spawned, so timed-out missiles explode too; LockOn then drops the first destroyed
        // missile reference it finds.
        Blast();

        if(lockon)
            lockon.Remove_Missile();
    }

}
