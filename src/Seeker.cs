using UnityEngine;

public class Seeker : MonoBehaviour
{
    public float rotationspeed;
    public float distance;
    public float speed;

    /// <summary>
    /// The player's position is captured once, in Awake, so the seeker heads for where the player was.
    /// </summary>
    private Vector3 target;
    private void Awake()
    {
        target = GameObject.FindGameObjectWithTag("Player").transform.position;
    }
    private void FixedUpdate()
    {
        // Moves only while within distance of that captured point.
        if (Vector3.Distance(transform.position,target)<=distance)
        {
            Quaternion look = Quaternion.LookRotation(target - transform.position);
            transform.rotation = Quaternion.Lerp(transform.rotation, look, Time.deltaTime * rotationspeed);
            transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.fixedDeltaTime);
        }
    }
}
