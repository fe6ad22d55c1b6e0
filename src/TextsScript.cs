/*
 * Shows Static.Money and the selected cube's level in two text fields each frame.
 */
using UnityEngine;

using TMPro;

public class TextsScript : MonoBehaviour
{
    public TextMeshProUGUI money;
    public TextMeshProUGUI level;

    void Update()
    {
        money.text = "Money: " + Static.Money.ToString();
        level.text = "Level: " + Static.cubes.cubes[Static.cubes.selected].level.ToString();
    }
}
