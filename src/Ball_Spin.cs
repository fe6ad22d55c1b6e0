/*
 * Turns the object about its own local axes at rotation degrees per second.
 */
using UnityEngine;

public class Ball_Spin : MonoBehaviour
{
    public Vector3 rotation;

    void Update()
    {
        transform.Rotate(rotation * Time.deltaTime,Space.Self);
    }
}
