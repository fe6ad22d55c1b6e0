/*
 * Explode spawns the effect at the mine's scale and damages the first player collider within 15
 * units once. The mine object is destroyed only when a player is found.
 */
using UnityEngine;

public class Space_Mine : MonoBehaviour
{
    public float damage;
    public GameObject explosion_effect;

    public void Explode()
    {
        Collider[] colliders = Physics.OverlapSphere(transform.position, 15f);

        GameObject expl = Instantiate(explosion_effect, transform.position, transform.rotation);
        expl.transform.localScale = transform.localScale;

        foreach (Collider collider in colliders)
        {
            if (collider.tag == "Player")
            {
                collider.GetComponent<Health>().TakeDamage(damage);
                Destroy(gameObject);
                break;
            }
        }
    }


}
