/*
 * Enemy projectile that flies forward at a fixed speed and turns toward the object tagged Player
 * each frame, by at most projectilerotationspeed degrees. Any collision ends it, and it damages
 * the hit object's Health only when the collider is tagged Player. On destruction the smoke effect
 * is detached so its trail can fade. Slow scales speed and turning by a percentage for two
 * seconds.
 */
using UnityEngine;

public class homing_enemy_missiles : MonoBehaviour
{

    public float projectilespeed;
    public float projectilerotationspeed;
    public float damage;
    GameObject particle;

    Transform player;
    Rigidbody rb;


    float p;
    bool slowed;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        rb = gameObject.GetComponent<Rigidbody>();
        particle = transform.Find("SmokeEffect").gameObject;
    }

    // Update is called once per frame
    void Update()
    {

        // Velocity is reset to the facing direction every frame, so rotating the body is what
        // steers the missile.
        rb.velocity = transform.forward * projectilespeed;

        Quaternion goalRotation = Quaternion.LookRotation(player.position - transform.position);

        rb.MoveRotation(Quaternion.RotateTowards(transform.rotation, goalRotation, projectilerotationspeed));

    }

    void OnCollisionEnter(Collision collision){

        if(collision.collider.tag == "Player"){

            collision.gameObject.GetComponent<Health>().TakeDamage(damage);

            DestroyMissile(0);
            return;
        }

        if(collision.collider.tag == "Platform"){
            DestroyMissile(0);
            return;
        }

        Debug.Log("nu are tag" + collision.gameObject.name);
        DestroyMissile(0);
    }

    public void DestroyMissile(float time = 0){
        Invoke("DestrotCoroutine", time);
    }

    void DestrotCoroutine(){
        if (particle){
            // especial pt enemyhit care exploadeaza fix in player
            particle.transform.SetParent(null);
            var em = particle.GetComponent<ParticleSystem>().emission;
            em.enabled = false;

            Destroy(particle,particle.GetComponent<ParticleSystem>().main.duration);
        }

        Destroy(gameObject);
    }

    public void Slow(float percent){

        if(slowed)
            return;

        slowed = true;
        p = percent;

        // The missile keeps percent of its values, so 50 halves speed and turning; Un_Slow divides
        // by the same value two seconds later, and calls made while slowed are ignored.
        projectilespeed = projectilespeed * percent / 100;
        projectilerotationspeed = projectilerotationspeed * percent / 100;

        CancelInvoke("Un_Slow");
        Invoke("Un_Slow", 2);
    }

    void Un_Slow(){

        slowed = false;

        projectilespeed = projectilespeed * 100 / p;
        projectilerotationspeed = projectilerotationspeed * 100 / p;
    }

}
