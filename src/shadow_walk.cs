/*
 * While left Control is held, physics collisions between layers 10 and 13 are turned off.
 */
using UnityEngine;

public class shadow_walk : MonoBehaviour
{
    void Update()
    {
        if(Input.GetKey(KeyCode.LeftControl))
             Physics.IgnoreLayerCollision(10, 13, true);
        else
            Physics.IgnoreLayerCollision(10, 13, false);

    }
}
