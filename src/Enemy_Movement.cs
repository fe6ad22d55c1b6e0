/*
 * Drives a drone that turns toward the Player-tagged object each physics step and wanders between
 * random points. A repeating timer rolls a chance to start a move, Movement picks a destination
 * inside the spawn-relative box, and FixedUpdate glides there, then clears ismoving so the next
 * roll can pick again. Slow scales the motion values down for two seconds, and Un_Slow scales them
 * back up.
 */
using UnityEngine;

public class Enemy_Movement : MonoBehaviour
{
    public float moveinterval;
    /// <summary>
    /// Random.Range with int bounds excludes the upper one, so a move starts on one tick in
    /// randomrange; for example, 4 gives 25 percent. A value of 0 or 1 makes every tick qualify.
    /// </summary>
    public int randomrange;
    public float minmovedistance;
    public float maxmovedistance;
    public float speed;
    public float rotationspeed;
    public float maxx, minx, maxy, miny, maxz, minz;

    public bool ismoving;

    private Vector3 moveto;

    private void Start()
    {
        InvokeRepeating("Call_Movement", 0, moveinterval);

        // Max bounds become absolute. Min x, y and z are stored offset and negated back in
        // Movement, e.g. spawn x 10 with minx 3 stores -7 and tests against 7.
        maxx += transform.position.x;
        minx -= transform.position.x;
        maxy += transform.position.y;
        miny -= transform.position.y;
        maxz += transform.position.z;
        minz -= transform.position.z;
    }

    private void FixedUpdate()
    {
        // Once the player is gone the drone keeps its facing and goes on moving.
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        Vector3 target = player ? player.transform.position : transform.position + transform.forward;

        //look at player
        Quaternion look_rotation = Quaternion.LookRotation(target - transform.position);
        // The Lerp factor is a per-step fraction, so turning eases out; once deltaTime times
        // rotationspeed reaches 1, the facing snaps to the player.
        transform.rotation = Quaternion.Lerp(transform.rotation, look_rotation, Time.deltaTime * rotationspeed);

        //move torwards nav point
        if (ismoving)
        {
            // MoveTowards never overshoots, so the exact equality below is reached on arrival.
            transform.position = Vector3.MoveTowards(transform.position, moveto, speed * Time.fixedDeltaTime);
            if (transform.position == moveto)
            {
                ismoving = false;
            }
        }
    }
    void Call_Movement()
    {
        if (Random.Range(0, randomrange) == 0)
        {
            // Rolls made while the drone is travelling are dropped, so a new point is chosen only
            // after the drone arrives.
            if (!ismoving)
            {
                Movement();
            }
        }
    }
    bool Blocked()
    {
        // Only the destination is tested, with a radius of the x scale, and the path there is not.
        Collider[] Platforms = Physics.OverlapSphere(moveto, transform.localScale.x);
        foreach (Collider platform in Platforms)
        {
            if (platform.tag == "Platform")
            {
                return true;
            }
        }
        return false;
    }
    void Movement()
    {
        // The loop rejects samples until one falls inside the bounds, stays at y of -1 or above,
        // and clears every Platform collider. The bounds and distances must therefore admit such a
        // point, since the loop only ends on one.
        do
        {
            float rangex = Random.Range(-1f, 1f);
            float rangey = Random.Range(-1f, 1f);
            float rangez = Random.Range(-1f, 1f);
            moveto = new Vector3(rangex,rangey,rangez).normalized;
            // The normalized direction scaled by a distance between min and max sets how far the
            // point lies from the current position.
            moveto *= Random.Range(minmovedistance, maxmovedistance);
            moveto = moveto + transform.position;
        } while (moveto.y > maxy || moveto.y < (miny*-1) || moveto.y < -1 || Blocked() || moveto.x > maxx || moveto.x < (minx*-1) || moveto.z > maxz || moveto.z < (minz * -1));
        ismoving = true;
    }
    float p;
    bool slowed;
    /// <summary>
    /// percent is the share of normal motion kept; for example, 50 halves speed and rotationspeed.
    /// Calls made while slowed are ignored, and percent must be nonzero because Un_Slow divides by
    /// it.
    /// </summary>
    public void Slow(float percent)
    {
        if (slowed) {return;}
        slowed = true;
        p = percent;
        moveinterval = moveinterval * percent / 100;
        speed = speed * percent / 100;
        rotationspeed = rotationspeed * percent / 100;
        CancelInvoke("Un_Slow");
        Invoke("Un_Slow", 2f);
    }
    void Un_Slow()
    {
        slowed = false;
        // Dividing by the same p undoes the multiply in Slow.
        moveinterval = moveinterval * 100 / p;
        speed = speed * 100 / p;
        rotationspeed = rotationspeed * 100 / p;
    }
}
