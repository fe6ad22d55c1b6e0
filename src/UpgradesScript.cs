/*
 * Rebuilds the list for the selected cube, with one row from UpgradesTemplate per upgrade, each
 * given its Upgrade and the cube level. Each level child is painted as selected, bought, buyable
 * at its price, held back by cube level, or locked behind an unbought earlier level. The container
 * height is then set to fit the rows.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using static Static;

public class UpgradesScript : MonoBehaviour
{
    /// <summary>
    /// Prefab for one row, with a Name child, an UpgradeButton, and level children from index 1,
    /// each with a Text child, an Image and a Button.
    /// </summary>
    public GameObject UpgradesTemplate;

    public void Refresh()
    {
        //clear
        for (int i = 0; i < transform.childCount; i++)
        {
            // Destroy takes effect at the end of the frame, so childCount stays the same while
            // this loop runs.
            Destroy(transform.GetChild(i).gameObject);
        }

        float height = 0;

        Static.Cube cube = cubes.cubes[cubes.selected];
        foreach (Upgrade up in cube.upgrades_list)
        {
            GameObject button = Instantiate(UpgradesTemplate);
            // SetParent keeps world scale by default, so local scale is reset to one.
            button.transform.SetParent(transform);
            button.transform.localScale = Vector3.one;

            button.transform.Find("Name").GetComponent<TextMeshProUGUI>().text = up.name;

            // UpgradeButton reads these later in Click and Update.
            button.GetComponent<UpgradeButton>().upgrade = up;
            button.GetComponent<UpgradeButton>().level =cube.level;

            // Each row adds its height plus one spacing; the extra spacing is removed after the
            // loop.
            height += button.GetComponent<RectTransform>().sizeDelta.y;
            height += GetComponent<VerticalLayoutGroup>().spacing;

            // Child i shows up.values[i-1]. A level can be bought once the level before it, if
            // any, is bought and cube.level >= i-1.
            for(int i =1;i<button.transform.childCount;i++)
            {
                // The selected check comes first, so a selected level shows Selected even though
                // it is also bought.
                if (i-1==up.selected)
                {
                    //selected
                    button.transform.GetChild(i).Find("Text").GetComponent<TextMeshProUGUI>().text = "Selected";
                    button.transform.GetChild(i).Find("Text").GetComponent<TextMeshProUGUI>().color = UpgradeButton.selectedtext;
                    button.transform.GetChild(i).GetComponent<Image>().color = UpgradeButton.selectedback;
                }
                else if (up.values[i - 1].bought)
                {
                    //bought
                    button.transform.GetChild(i).Find("Text").GetComponent<TextMeshProUGUI>().text = "Bought";
                    button.transform.GetChild(i).Find("Text").GetComponent<TextMeshProUGUI>().color = UpgradeButton.boughttext;
                    button.transform.GetChild(i).GetComponent<Image>().color = UpgradeButton.boughtback;
                }
                else if (i == 1 || up.values[i - 2].bought)
                {
                    //current not bought previous bought, or the first level
                    if (cube.level >= i-1)
                    {
                        //unlocked
                        button.transform.GetChild(i).Find("Text").GetComponent<TextMeshProUGUI>().text = up.values[i-1].price.ToString();
                        // For levels after the first, UpgradeButton.Update keeps this colour in
                        // step with Money.
                        if (up.values[i - 1].price <= Money)
                        {
                            button.transform.GetChild(i).Find("Text").GetComponent<TextMeshProUGUI>().color = UpgradeButton.tobuygreen;
                            button.transform.GetChild(i).GetComponent<Image>().color = UpgradeButton.tobuyback;
                        }
                        else
                        {
                            button.transform.GetChild(i).Find("Text").GetComponent<TextMeshProUGUI>().color = UpgradeButton.tobuyred;
                            button.transform.GetChild(i).GetComponent<Image>().color = UpgradeButton.tobuyback;
                        }
                    }
                    else
                    {
                        //locked
                        button.transform.GetChild(i).GetComponent<Button>().interactable = false;
                        button.transform.GetChild(i).Find("Text").GetComponent<TextMeshProUGUI>().text = "LVL" + i.ToString();
                        button.transform.GetChild(i).Find("Text").GetComponent<TextMeshProUGUI>().color = UpgradeButton.lockedtext;
                        button.transform.GetChild(i).GetComponent<Image>().color = UpgradeButton.lockedback;
                    }
                }
                else
                {
                    //wrong prev
                    button.transform.GetChild(i).GetComponent<Button>().interactable = false;
                    // The previous level is unbought, so this one cannot be bought out of order.
                    button.transform.GetChild(i).Find("Text").GetComponent<TextMeshProUGUI>().text = "Locked";
                    button.transform.GetChild(i).Find("Text").GetComponent<TextMeshProUGUI>().color =UpgradeButton.lockedtext;
                    button.transform.GetChild(i).GetComponent<Image>().color = UpgradeButton.lockedback;
                }
            }
        }

        // n rows have n-1 gaps, so three rows of 100 with spacing 10 give 330 - 10 = 320.
        height -= GetComponent<VerticalLayoutGroup>().spacing;
        transform.GetComponent<RectTransform>().sizeDelta = new Vector2(0, height);
    }

    void Start()
    {
        Refresh();
    }
}
