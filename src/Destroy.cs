/*
 * Removes its own GameObject ten seconds after the component starts.
 */
using UnityEngine;

public class Destroy : MonoBehaviour
{
    private void Start()
    {
        Destroy(gameObject, 10f);
    }
}
