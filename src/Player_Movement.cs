/*
 * Reads input in Update and applies it as forces in FixedUpdate. The forces are camera-relative
 * horizontal movement, a Shift brake that grows while it is held, and a Space thrust that drains
 * an energy pool that refills when Space is released. Every value comes from upgrades in Start.
 * When there is no thrust, the body is pushed down on each physics step as extra gravity.
 */
using UnityEngine;
using static Static;

public class Player_Movement : MonoBehaviour
{

    Rigidbody rb;

    public float speed;
    public float thrustspeed;
    public float maxthrust;
    public float thrustrechargespeed;
    public float horizontal_brakes;

    public float thrust;

    float horizontal, vertical;
    float brakes;
    bool jump, thrust0, shift;



    // Start is called before the first frame update
    void Start()
    {
        rb = gameObject.GetComponent<Rigidbody>();

        rb.mass = Find_Upgrade("Weight");
        speed = Find_Upgrade("Movement Speed");
        thrustspeed = Find_Upgrade("Thrust");
        maxthrust = Find_Upgrade("Max Energy");
        thrustrechargespeed = Find_Upgrade("Energy Regeneration");
        horizontal_brakes = Find_Upgrade("Horizontal Brake");

        thrust = maxthrust;
        brakes = horizontal_brakes;
    }

    // Update is called once per frame
    void Update()
    {

        horizontal = Input.GetAxis("Horizontal") ;
        vertical = Input.GetAxis("Vertical");

        jump = false;
        if(Input.GetKey("space"))
            jump = true;
        else
            thrust0 = false;

        shift = false;
        if(Input.GetKey(KeyCode.LeftShift))
            shift = true;

        Debug.Log(rb.velocity.y.ToString() +
                  "        " + transform.position.y.ToString());

    }

    void FixedUpdate(){

        Vector3 dir = Camera.main.transform.TransformDirection(new Vector3(horizontal, 0, vertical)).normalized;
        // The vertical part is dropped after the first normalize, so the force is normalized again
        // when applied; with no input the direction is zero and adds no force.
        dir.y = 0;

        rb.AddForce(dir.normalized * speed, ForceMode.VelocityChange);

        if(shift){
            Vector3 dir_brake = -rb.velocity;
            dir_brake.y = 0;

            rb.AddForce( dir_brake * brakes, ForceMode.VelocityChange);

            // While Shift is held, the brake factor grows by horizontal_brakes per second up to
            // double its base, for example from 1 to 2 in one second; releasing Shift resets it.
            brakes += horizontal_brakes * Time.fixedDeltaTime;
            if(brakes > horizontal_brakes * 2)
                brakes = horizontal_brakes * 2;
        }
        else
            brakes = horizontal_brakes;

        if(jump && thrust != 0 && thrust0 == false){

            // Above an upward speed of min(3×, ×+2) thrustspeed, the push changes from an instant
            // velocity change to a gentler force; with thrustspeed 4 that threshold is 6.
            if(rb.velocity.y >= Mathf.Min(thrustspeed * 3, thrustspeed + 2))
                rb.AddForce(new Vector3(0, thrustspeed, 0), ForceMode.Force);
            else
                rb.AddForce(new Vector3(0, thrustspeed, 0), ForceMode.VelocityChange);

            // Energy drains at thrustspeed per second while thrusting and recharges at
            // thrustrechargespeed per second otherwise, capped at maxthrust.
            thrust -= Time.fixedDeltaTime * thrustspeed;

            if(thrust <= 0)
                thrust0 = true;

        }
        else{

            // While falling slower than thrustspeed/3, the downward push is at least
            // thrustspeed/3; once falling faster, it is the mass value.
            if(rb.velocity.y >= -thrustspeed / 3)
                rb.AddForce(new Vector3(0, -Mathf.Max(rb.mass, thrustspeed / 3), 0), ForceMode.VelocityChange);
            else    
                rb.AddForce(new Vector3(0, -rb.mass, 0), ForceMode.VelocityChange);

            thrust += thrustrechargespeed * Time.fixedDeltaTime;

            if(thrust > maxthrust)
                thrust = maxthrust;
        }
            
    }
       
}
