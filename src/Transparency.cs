using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fades Platform-tagged objects lying between this camera and the player, and restores them once
/// they stop blocking.
/// </summary>
public class Transparency : MonoBehaviour
{
    private Transform cameratransform;
    private Transform playertransform;
    private List<RaycastHit> hitslastframe = new List<RaycastHit>();

    void Start()
    {
        cameratransform = transform;
        playertransform = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void Update()
    {
        Vector3 direction = playertransform.position - cameratransform.position;
        // Only the camera-to-player ray matters; the mouse ray's origin and direction are both
        // overwritten below.
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        ray.origin = cameratransform.position;
        ray.direction = direction;
        // Limiting the length to the camera-to-player distance keeps anything behind the player
        // from fading.
        RaycastHit[] hits = Physics.RaycastAll(ray, direction.magnitude);

        //creat a valid hit list
        List<RaycastHit> validhits = new List<RaycastHit>();

        //refrence through all raycasthits
        foreach (RaycastHit hit in hits)
        {
            //create f.e.feild of current list only adding valid hits
            if (hit.transform.tag == "Platform")
            {
                // Only Platform-tagged hits fade; every other tag on the line is ignored.
                validhits.Add(hit);
            }
        }

        //refrence & update all old hits
        foreach (RaycastHit hit in hitslastframe)
        {
            //if came from hit last frame & didnt hit this frame
            if (!validhits.Contains(hit))
            {
                //rest transparency of objects
                Render_Reset(hit.transform.gameObject.GetComponent<Renderer>().material);
            }
        }

        //refrence & update all new hits
        foreach (RaycastHit hit in validhits)
        {
            //if hit doesnt contain in last frame
            if (!hitslastframe.Contains(hit))
            {
                //render new transparent item
                Render_Transparent(hit.transform.gameObject.GetComponent<Renderer>().material);
            }
        }

        //set last hits to current hits
        hitslastframe = validhits;
    }

    //function to configure transparency of a material
    private void Render_Transparent(Material material)
    {
        //g.v original color
        Color color = material.color;
        // Alpha 0.2 leaves blocking scenery at 20% opacity.
        color.a = 0.2f;
        // Renderer.material is a per-object instance, so only the blocking object fades, not
        // others sharing its material.
        material.SetColor("_Color", color);

        //change the options of transparency
        material.SetOverrideTag("RenderType", "Transparent");
        // Source weighted by alpha over the destination gives standard alpha blending.
        material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
        material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
        // Depth writes are off so surfaces behind the faded object still render.
        material.SetInt("_ZWrite", 0);
        material.DisableKeyword("_ALPHATEST_ON");
        material.EnableKeyword("_ALPHABLEND_ON");
        material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
        material.SetFloat("_Mode", 3);
        // Queue 3000 draws it after opaque geometry.
        material.renderQueue = 3000;
    }

    //function to reset transparency of a material
    private void Render_Reset(Material material)
    {
        // Alpha is forced to 1, so any lower alpha the material started with is not kept.
        Color color = material.color;
        color.a = 1f;
        material.SetColor("_Color", color);

        //reset alpha blending
        material.SetOverrideTag("RenderType", "");
        // Source replaces destination, which is opaque blending.
        material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
        material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
        material.SetInt("_ZWrite", 1);
        material.DisableKeyword("_ALPHATEST_ON");
        material.DisableKeyword("_ALPHABLEND_ON");
        material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
        material.SetFloat("_Mode", 0);
        // -1 returns the material to its shader's own queue.
        material.renderQueue = -1;
    }
}
