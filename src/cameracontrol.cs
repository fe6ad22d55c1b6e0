/*
 * Orbits the camera around the Player-tagged object. Holding Fire2 turns the yaw and pitch with
 * the mouse, and the scroll wheel changes distance one unit per frame within minscroll and
 * maxscroll. Update gathers input, and LateUpdate places the camera after the player has moved,
 * which avoids jitter.
 */
using UnityEngine;

public class cameracontrol : MonoBehaviour
{
    /// <summary>
    /// Pitch stops just short of 90 degrees so the view direction never lines up with LookAt's
    /// world up.
    /// </summary>
    const float Y_ANGLE_MIN = -89.99f;
    const float Y_ANGLE_MAX = 89.99f;

    private Transform lookat;
    private float currentX;
    private float currentY; //holds the current angle

    /// <summary>
    /// The distance starts at 10 and is clamped only once the wheel is used.
    /// </summary>
    private float distance = 10;
    public float sensitivityX = 4f;
    public float sensitivityY = 4f;

    public float maxscroll = 15f;
    public float minscroll = 8f;
    void Start()
    {
        lookat = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void Update()
    {
        if (Input.GetButton("Fire2"))
        {
            //Control Camera Orbit
            currentX += Input.GetAxis("Mouse X") * sensitivityX;
            currentY -= Input.GetAxis("Mouse Y") * sensitivityY;
        }

        //ScrollWheel Call
        if (Input.GetAxis("Mouse ScrollWheel") < 0)
        {
            // Each frame with wheel input moves the camera one unit, whatever the scroll amount.
            distance++; //Zoom out
            if (distance > maxscroll)
            {
                distance = maxscroll;
            }
        }
        else if (Input.GetAxis("Mouse ScrollWheel") > 0)
        {
            distance--; //Zoom in
            if (distance < minscroll)
            {
                distance = minscroll;
            }
        }

        currentY = Mathf.Clamp(currentY, Y_ANGLE_MIN, Y_ANGLE_MAX);
    }
    private void LateUpdate()
    {
        //define new direction
        Vector3 Direction = new Vector3(0, 0, -distance);
        Quaternion Rotation = Quaternion.Euler(currentY, currentX, 0);

        //rotate camera via calculation
        transform.position = lookat.position + Rotation * Direction;

        //always look at player
        transform.LookAt(lookat.position);
    }
}
