/*
 * Player root component. In Awake it adds health, shooting and movement components, plus optional
 * ones chosen by tech values. LockOn is added only with the LockOn tech, and Laser only when
 * LockOn was added too. Start fills ramming damage and health values from upgrades. Colliding with
 * an enemy damages the root of that enemy's hierarchy in proportion to the player's speed, and
 * destroying the player saves and loads the Menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using static Static;

public class Player : MonoBehaviour
{
    public GameObject missile;
    public GameObject invincibility_shield;
    public GameObject explosion;
    public GameObject laser;
    public float ramdamage;

    void Awake()
    {
        gameObject.AddComponent<Health>().explosion = explosion;

        gameObject.AddComponent<Shooting_Missiles>();

        gameObject.AddComponent<Player_Movement>();

        if(Find_Tech_Value("LockOn", "") == 1){
            gameObject.AddComponent<LockOn>();

            if(Find_Tech_Value("Laser", "") == 1)
                gameObject.AddComponent<Laser>().laser_template = laser;
        }

        if(Find_Tech_Value("Aoe", "") == 1)
            gameObject.AddComponent<AoE_Damage>();

        if(Find_Tech_Value("Invincibility", "") == 1)
            gameObject.AddComponent<Invincibility>().shieldTemplate = invincibility_shield;
    }

    // Start is called before the first frame update
    void Start()
    {

        // A sleep threshold of zero stops the Rigidbody from being put to sleep when it is nearly
        // still.
        GetComponent<Rigidbody>().sleepThreshold = 0f;

        ramdamage = Find_Upgrade("Ram Damage");

        Health health = gameObject.GetComponent<Health>();

        health.max_health = Find_Upgrade("Hit Points");

        if(Find_Tech_Value("Shield", "") == 1){
            // Shield amount and regeneration are fractions of max health, so Shield Points 0.5
            // with 200 hit points gives a 100-point shield.
            health.max_shield = Find_Tech_Value("Shield Points", "") * health.max_health;
            health.shield_regen = Find_Tech_Value("Shield Regeneration", "") * health.max_health;
        }

        health.explosion = explosion;
        gameObject.GetComponent<Shooting_Missiles>().missile = missile;
    }

    void OnCollisionEnter(Collision collision){

        Transform target = collision.transform;

        if(collision.gameObject.tag == "Enemy")
        {
            // The damage goes to the topmost parent, because that is where the Health component is
            // looked up.
            while(target.parent != null)
                target = target.parent;

            // Ram damage scales with the player's speed, so ramdamage 2 at speed 10 deals 20.
            target.GetComponent<Health>().TakeDamage(ramdamage * GetComponent<Rigidbody>().velocity.magnitude);
        }

        if(collision.gameObject.tag == "EnemyVulnerable")
        {
            while(target.parent != null)
                target = target.parent;

            target.GetComponent<Health>().TakeDamage(ramdamage * GetComponent<Rigidbody>().velocity.magnitude);
        }
    }

    /// <summary>
    /// Saves progress and returns to the menu when the player object is destroyed. The try block
    /// covers there being no main camera or no cameracontrol on it.
    /// </summary>
    void OnDestroy(){
        Save();

        try{
            Camera.main.GetComponent<cameracontrol>().enabled = false;
        }
        catch{};

        SceneManager.LoadScene("Menu");
    }
}
