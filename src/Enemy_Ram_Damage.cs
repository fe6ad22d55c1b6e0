/*
 * When this object collides with a Player-tagged object, it deals that object's Health ramdamage
 * times this Rigidbody's current speed; for example, 2 times a speed of 5 gives 10.
 */
using UnityEngine;

public class Enemy_Ram_Damage : MonoBehaviour
{
    public float ramdamage;
    private void OnCollisionEnter(Collision collision)
    {
        Transform other_object = collision.transform;
        if (collision.gameObject.tag == "Player")
        {
            other_object.GetComponent<Health>().TakeDamage(ramdamage*GetComponent<Rigidbody>().velocity.magnitude);
        }
    }
}
