/*
 * At Start, gives the object a random rotation, with each Euler angle drawn between 0 and its
 * field's value. A field of 0 leaves that axis unrotated.
 */
using UnityEngine;

public class Values : MonoBehaviour
{
    public int number_of_platforms;
    public int vertical_distance_between_platforms;
    public float x_rotation;
    public float y_rotation;
    public float z_rotation;
    // Start is called before the first frame update
    void Start()
    {
        float x = Random.Range(0f, x_rotation);
        float y = Random.Range(0f, y_rotation);
        float z = Random.Range(0f, z_rotation);

        transform.rotation = Quaternion.Euler(x, y, z);
    }
}
