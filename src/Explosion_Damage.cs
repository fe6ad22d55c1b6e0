using UnityEngine;

public class Explosion_Damage : MonoBehaviour
{
    public float explosion_damage;
    public float range;
    /// <summary>
    /// Runs on any destruction, including scene unload, and damages every Player collider within
    /// range.
    /// </summary>
    private void OnDestroy()
    {
        //get player if within range of death then apply damage
        Collider[] players = Physics.OverlapSphere(transform.position,range);
        foreach (Collider player in players)
        {
            if (player.tag == "Player")
            {
                player.GetComponent<Health>().TakeDamage(explosion_damage);
            }
        }
    }
}
