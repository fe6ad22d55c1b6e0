/*
 * Circles the camera around target at distance, with the yaw growing by sensitivity degrees per
 * second, and keeps the camera aimed at target.
 */
using UnityEngine;

public class CameraOrbit : MonoBehaviour
{
    public Transform target;

    public float distance = 5f;
    public float sensitivity = 10f;

    public float xRot;
    public float yRot;
    void Update()
    {
        yRot += sensitivity * Time.deltaTime;

        // -Vector3.back is forward, so the camera sits distance units along the rotated forward
        // axis from target.
        transform.position = target.position + Quaternion.Euler(xRot, yRot, 0) * (distance * -Vector3.back);
        transform.LookAt(target.position, Vector3.up);
    }
}
