/*
 * While the player stays in contact, adds regeneration per second to its Player_Movement thrust.
 */
using UnityEngine;

public class Energy_Regen : MonoBehaviour
{
    public float regeneration;

    private void OnCollisionStay(Collision collision)
    {
        if (collision.collider.tag == "Player")
        {
            collision.gameObject.GetComponent<Player_Movement>().thrust += regeneration * Time.deltaTime;
        }
    }
}
