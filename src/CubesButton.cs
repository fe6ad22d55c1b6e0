/*
 * Drives one cube shop button. Each frame it sets the button's label to Selected, Bought or the
 * price. A price is shown green when Static.Money covers it and red otherwise. On click it buys
 * the cube at index if affordable, then selects it. All its state lives in the shared Static.cubes
 * data.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class CubesButton : MonoBehaviour
{
    /// <summary>
    /// Position of this button's cube in Static.cubes.cubes, set by CubesScript when it creates the
    /// button.
    /// </summary>
    public int index;

    void Update()
    {
        if(Static.cubes.selected == index)
        {
            // The label is found by child position, so the prefab must keep the buy text as the
            // first child of its third child.
            transform.GetChild(2).GetChild(0).GetComponent<TextMeshProUGUI>().text = "Selected";
            transform.GetChild(2).GetChild(0).GetComponent<TextMeshProUGUI>().color = Color.black;
        }
        else if (Static.cubes.cubes[index].bought)
        {
            transform.GetChild(2).GetChild(0).GetComponent<TextMeshProUGUI>().text = "Bought";
            transform.GetChild(2).GetChild(0).GetComponent<TextMeshProUGUI>().color = Color.black;
        }
        else
        {
            transform.GetChild(2).GetChild(0).GetComponent<TextMeshProUGUI>().text = Static.cubes.cubes[index].price.ToString();
            // Equal money counts as affordable, so a price of 7 with 7 money shows green.
            if (Static.cubes.cubes[index].price <= Static.Money)
                transform.GetChild(2).GetChild(0).GetComponent<TextMeshProUGUI>().color = Color.green;
            else
                transform.GetChild(2).GetChild(0).GetComponent<TextMeshProUGUI>().color = Color.red;
        }
    }

    /// <summary>
    /// A cube already bought skips payment and is just selected, while an unaffordable unbought
    /// cube is left unchanged.
    /// </summary>
    public void Click()
    {
        if (!Static.cubes.cubes[index].bought)
            if (Static.cubes.cubes[index].price <= Static.Money)
            {
                Static.Money -= Static.cubes.cubes[index].price;
                Static.cubes.cubes[index].bought = true;
            }

        if (Static.cubes.cubes[index].bought)
        {
            Static.cubes.selected = index;
            GameObject.Find("Upgrades Panel").transform.GetChild(0).GetChild(0).GetComponent<UpgradesScript>().Refresh();
        }

    }
}
