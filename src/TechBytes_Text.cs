/*
 * Writes the current Static.TechBytes count into a text field every frame.
 */
using UnityEngine;

using TMPro;

public class TechBytes_Text : MonoBehaviour
{
    public TextMeshProUGUI TechBytes;

    void Update()
    {
        TechBytes.text = "TechBytes: " + Static.TechBytes.ToString();
    }
}
