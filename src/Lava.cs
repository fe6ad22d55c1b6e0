/*
 * While the player stays in contact, deals damage per second through its Health.
 */
using UnityEngine;

public class Lava : MonoBehaviour
{
    public float damage;

    private void OnCollisionStay(Collision collision)
    {
        if (collision.collider.tag == "Player")
        {
            collision.gameObject.GetComponent<Health>().TakeDamage(damage * Time.deltaTime);
        }
    }
}
