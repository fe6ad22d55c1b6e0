/*
 * Holding Left Shift raises a shield from shieldTemplate as a child of the player. The shield
 * drains Player_Movement thrust each second and destroys enemy missiles that touch it, crediting a
 * Block mission if one exists. Duration, cooldown and drain come from tech values at Start.
 */
using UnityEngine;

public class Invincibility : MonoBehaviour
{
    public float maxDuration;
    public float maxCooldown;
    public float energyConsumption;
    public GameObject shieldTemplate;

    private GameObject activeShield;
    private float duration;
    private float cooldown;

    private Player_Movement pm;


    // Start is called before the first frame update
    void Start()
    {
        pm = GetComponent<Player_Movement>();
        maxDuration = Static.Find_Tech_Value("Invincibility Duration", "");
        maxCooldown = Static.Find_Tech_Value("Invincibility Cooldown", "");
        energyConsumption = Static.Find_Tech_Value("Invincibility Consumption", "");
        duration = maxDuration;
        cooldown = maxCooldown;
    }

    // Update is called once per frame
    void Update()
    {
        // The cooldown runs only while no shield is up, so the wait starts once the shield drops.
        if (!activeShield)
            cooldown -= Time.deltaTime;

        // Releasing the key or running out of duration drops the shield.
        if (duration<=0 || !Input.GetKey(KeyCode.LeftShift))
            if (activeShield)
                Destroy(activeShield);

        if (Input.GetKey(KeyCode.LeftShift)) {
            
            // Raising a shield resets both timers. If the key is held through the cooldown, a new
            // shield rises as soon as the cooldown ends.
            if (!activeShield && cooldown<=0)
            {
                cooldown = maxCooldown;
                duration = maxDuration;
                activeShield = Instantiate(shieldTemplate, gameObject.transform);
            }

            if (activeShield)
            {
                pm.thrust -= energyConsumption * Time.deltaTime;
                duration -= Time.deltaTime;

                // When thrust runs out, thrust is held at 0 and duration is zeroed, so the shield
                // drops on the next frame.
                if (pm.thrust <= 0)
                {
                    pm.thrust = 0;
                    duration = 0;
                }
            }

        }
    }
    /// <summary>
    /// The trigger may come from a child collider, so the walk climbs to the root before checking
    /// the tag.
    /// </summary>
    private void OnTriggerEnter(Collider collision)
    {
        Transform parent = collision.transform;
        while (parent.parent != null)
            parent = parent.parent;

        if (parent.tag == "EnemyMissile")
        {
            Static.Mission block = Static.Exist_Mission(typeof(Missions.Block));
            if (block != null)
                block.Add_Target(1);
            parent.GetComponent<homing_enemy_missiles>().DestroyMissile(0);
        }
    }

}
