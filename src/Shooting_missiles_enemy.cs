using UnityEngine;

/// <summary>
/// Fires a homing missile after a fixed cooldown plus a random extra delay, only while the player
/// is in view and range.
/// </summary>
public class Shooting_missiles_enemy : MonoBehaviour
{
    public GameObject missile;
    public float attackspeed;
    public float attackspeed_randomrange;
    public float attackrange;
    public float projectilespeed;
    public float projectilerotationspeed;
    public float damage;
    public float projectiletime;
    public float fov;
    private float cooldown;
    private float random_delay;

    void Start()
    {
        cooldown = attackspeed;
        random_delay = Random.Range(0f, attackspeed_randomrange);
    }

    void Update()
    {
        // Nothing to aim at once the player is gone.
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (!player)
            return;
        Vector3 object_direction = player.transform.position - transform.position;
        Vector3 player_direction = transform.position - player.transform.position;

        // The cooldown counts down every frame, whether or not the player is visible.
        cooldown -= Time.deltaTime;
        // Vector3.Angle ranges 0 to 180, so fov is a half-angle, e.g. 30 gives a 60-degree cone.
        if (cooldown <= 0 && Vector3.Angle(transform.forward, object_direction) <= fov && player_direction.magnitude <= attackrange)
        {
            if (Vector3.Angle(transform.forward, object_direction) <= fov && player_direction.magnitude <= attackrange)
            {
                // The random extra delay only runs down once the cooldown is over and the player
                // is targetable.
                random_delay -= Time.deltaTime;
            }
            else
            {
                random_delay = Random.Range(0f, attackspeed_randomrange);//stops it attacking
            }
            if (random_delay <= 0)
            {
                //reset attackspeeds
                cooldown = attackspeed;
                random_delay = Random.Range(0f, attackspeed_randomrange);

                //get game object
                GameObject proj = Instantiate(missile);
                proj.transform.position = this.transform.position;
                // Aimed at the player's position at firing time; homing steers it after that.
                proj.transform.rotation = Quaternion.LookRotation(object_direction);

                //give it middling values
                homing_enemy_missiles missile_scipt = proj.AddComponent<homing_enemy_missiles>();
                missile_scipt.projectilespeed = projectilespeed;
                missile_scipt.projectilerotationspeed = projectilerotationspeed;
                missile_scipt.damage = damage;
                missile_scipt.DestroyMissile(projectiletime);
            }
        }
    }
    float p;
    bool slowed;
    /// <summary>
    /// percent is the share of normal speed kept, so the timers grow by 100 / percent, e.g. 50
    /// doubles the cooldown and the random delay. Calls made while slowed are ignored.
    /// </summary>
    public void Slow(float percent)
    {
        if (slowed) {return;}
        slowed = true;
        p = percent;
        attackspeed = attackspeed * 100 / percent;
        attackspeed_randomrange = attackspeed_randomrange * 100 / percent;
        cooldown = cooldown * 100 / percent;
        random_delay = random_delay * 100 / percent;
        Invoke("Un_Slow", 2f);
    }
    void Un_Slow()
    {
        slowed = false;
        // Multiplying by the same p restores the values scaled in Slow.
        attackspeed = attackspeed * p / 100;
        attackspeed_randomrange = attackspeed_randomrange * p / 100;
        cooldown = cooldown * p / 100;
        random_delay = random_delay * p / 100;
    }
}
