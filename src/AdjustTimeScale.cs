using System;
using UnityEngine;
using TMPro;

public class AdjustTimeScale : MonoBehaviour
{
    private TextMeshProUGUI textMesh;
    // Start is called before the first frame update
    void Start()
    {
        textMesh = GetComponent<TextMeshProUGUI>();
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetAxis("Mouse ScrollWheel")>0f)
        {
            // Increases stop near 1; the bound sits half a step lower, as float drift leaves 1 just
            // under 1f. Rounding the text to 2 places hides the drift.
            if(Time.timeScale<0.95f)
                Time.timeScale +=0.1f;
            // The physics step scales with the time scale to keep the same steps per real second;
            // 0.5 gives 0.01.
            Time.fixedDeltaTime = 0.02f * Time.timeScale;

            if(textMesh!=null)
                textMesh.text = "Time Scale : "+Math.Round(Time.timeScale,2);
        }
        else if(Input.GetAxis("Mouse ScrollWheel")<0f)
        {
            // The lowest value reached is about 0.1; the bound sits half a step higher for the drift.
            if(Time.timeScale>0.15f)
                Time.timeScale -=0.1f;
            Time.fixedDeltaTime = 0.02f * Time.timeScale;
            
            if(textMesh!=null)
                textMesh.text = "Time Scale : "+Math.Round(Time.timeScale,2);
        }
    }

    void OnApplicationQuit()
    {
        // Restores scale 1 and a 0.02 step.
        Time.timeScale = 1;
        Time.fixedDeltaTime=0.02f;
    }
}
