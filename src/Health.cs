/*
 * Holds an object's health behind a regenerating shield. Normal damage drains the shield first,
 * and laser damage drains only the shield. Each frame the shield refills toward its cap, and the
 * object is destroyed, with an optional explosion, once health reaches 0 or it falls to y -10.
 */
using UnityEngine;

public class Health : MonoBehaviour
{
    public float max_health;
    public float max_shield;
    public float shield_regen;

    public GameObject explosion;

    private float health;
    private float shield;
    public float GetHealth() { return health; }
    public float GetShield() { return shield; }
    // Start is called before the first frame update
    void Start()
    {
        health = max_health;
        shield = max_shield;
    }

    // Update is called once per frame
    void Update()
    {
        RegenShield();

        if (health <= 0 || transform.position.y <= -10)
        {
            Kill();
        }
    }

    private void Kill() {

        if (explosion) {
            GameObject expl = Instantiate(explosion, transform.position, transform.rotation);
            // The explosion takes this object's scale.
            expl.transform.localScale = transform.localScale;
        } else {
            Debug.Log("No explosion on " + gameObject.name);
        }
        Destroy(gameObject);
    }

    private void RegenShield() {
        // The refill is capped so the shield never passes max_shield.
        if (shield + shield_regen * Time.deltaTime <= max_shield)
        {
            shield += shield_regen * Time.deltaTime;
        } else {
            shield = max_shield;
        }
    }

    public void TakeDamage(float damage) {

        if (shield >= damage)
        {
            shield -= damage;
        } else {
            // Only the part beyond the shield reaches health: shield 5 and damage 8 leave shield 0
            // and cost 3 health.
            damage -= shield;
            shield = 0;
            health -= damage;
        }
    }

    /// <summary>
    /// Damage past the shield is dropped, so health is never touched.
    /// </summary>
    public void LaserDamage(float damage) {
        shield -= damage;
        if (shield < 0)
        {
            shield = 0;
        }
    }
}
