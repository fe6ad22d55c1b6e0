/*
 * Damages the player on impact in proportion to collision speed, then waits max_delay seconds
 * before it can hit again.
 */
using UnityEngine;

public class Spike : MonoBehaviour
{
    public float damage;
    private float max_delay = 1f;
    private float delay;

    private void Update() {
        delay -= Time.deltaTime;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (delay <= 0 && collision.collider.tag == "Player")
        {
            // Damage 2 at a relative speed of 5 deals 10.
            collision.gameObject.GetComponent<Health>().TakeDamage(damage * collision.relativeVelocity.magnitude);
            delay = max_delay;
        }
    }
}
