/*
 * Player contact triggers Explode on the Space_Mine two levels up the hierarchy.
 */
using UnityEngine;

public class Mine_Detonator : MonoBehaviour
{
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.tag == "Player")
        {
            gameObject.transform.parent.parent.GetComponent<Space_Mine>().Explode();
        }
    }
}
