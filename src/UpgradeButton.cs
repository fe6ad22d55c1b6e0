/*
 * Drives one row of upgrade level buttons, where child k+1 shows upgrade.values[k].
 * UpgradesScript.Refresh builds the row and fills upgrade and level. Click buys or selects a level
 * and prepares the next child. Update recolours the price text as Money changes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using static Static;
using static Missions;

public class UpgradeButton : MonoBehaviour
{
    /// <summary>
    /// Shared state colours, also read by UpgradesScript.Refresh, so both scripts paint a level the
    /// same way.
    /// </summary>
    public static Color selectedtext = new Color(1f, 1f, 1f);//white
    public static Color selectedback = new Color(0f, 0f, 0.8f);//blue
    public static Color lockedtext = new Color(0.2f, 0.2f, 0.2f);//dark gray
    public static Color lockedback = new Color(0f, 0f, 0f);//black
    public static Color boughttext = new Color(0.3f, 0.3f, 0.3f);//gray
    public static Color boughtback = new Color(1f, 1f, 1f);//white
    public static Color tobuygreen = new Color(0f, 1f, 0f);//green
    public static Color tobuyred = new Color(1f, 0f, 0f);//red
    public static Color tobuyback = new Color(1f, 1f, 1f);//white

    public Upgrade upgrade;
    /// <summary>
    /// Cube level copied by Refresh; it decides whether the next level is unlocked after a
    /// purchase.
    /// </summary>
    public int level;

    /// <summary>
    /// Acts only on the first level or one whose previous level is bought. The level is bought if
    /// it is affordable, then selected if it is bought, whether just now or earlier.
    /// </summary>
    public void Click(int nr)//0 = new, >0 = enhancements
    {
        if(nr==0||upgrade.values[nr-1].bought)
        {
            //if not bought and enough in bank => buy automaticaly
            if(!upgrade.values[nr].bought&&upgrade.values[nr].price<=Money)
            {
                // Pays before the UI work, so the price check below sees the balance left after
                // this purchase.
                Money-=upgrade.values[nr].price;
                upgrade.values[nr].bought = true;

                // Each purchase adds one to an active Upgrade_Cubes mission, if one exists.
                Mission mis = Exist_Mission(typeof(Upgrade_Cubes));
                if (mis != null)
                {
                    mis.Add_Target(1);
                }

                // The last level has no next button to prepare.
                if(nr!=upgrade.values.Count-1)
                {
                    // unlock next upgrade
                    if(level>=nr+1)
                    {
                        //unlock interct
                        transform.GetChild(nr + 2).GetComponent<Button>().interactable = true;
                        //set text to prce
                        transform.GetChild(nr + 2).GetChild(0).GetComponent<TextMeshProUGUI>().text
                        = upgrade.values[nr+1].price.ToString();
                        // For example, with 50 left and a next price of 40 the text turns green,
                        // and with a price of 60 it turns red.
                        if (upgrade.values[nr+1].price <= Money)
                        {
                            transform.GetChild(nr + 2).GetChild(0).GetComponent<TextMeshProUGUI>().color
                            = tobuygreen;

                            transform.GetChild(nr + 2).GetComponent<Image>().color
                            = tobuyback;
                        }
                        else
                        {
                            transform.GetChild(nr + 2).GetChild(0).GetComponent<TextMeshProUGUI>().color
                            = tobuyred;

                            transform.GetChild(nr + 2).GetComponent<Image>().color
                            = tobuyback;
                        }
                    }
                    else
                    {
                        //lvl requirement
                        transform.GetChild(nr + 2).GetChild(0).GetComponent<TextMeshProUGUI>().text
                        = "LVL " + (nr + 2).ToString();
                        // The level is too low, so the child gets a level label and a dark
                        // background; for nr = 0 it reads LVL 2.
                        transform.GetChild(nr + 2).GetComponent<Image>().color
                        = lockedback;
                    }
                }
            }
            
            // Also true for a level bought earlier, so clicking an owned level only moves the
            // selection.
            if(upgrade.values[nr].bought)
            {
                //select
                //change seletected to old
                transform.GetChild(upgrade.selected+1).GetChild(0).GetComponent<TextMeshProUGUI>().text = "Bought";
                transform.GetChild(upgrade.selected+1).GetChild(0).GetComponent<TextMeshProUGUI>().color = boughttext;
                transform.GetChild(upgrade.selected + 1).GetComponent<Image>().color = boughtback;
                //change new to selected
                transform.GetChild(nr + 1).GetChild(0).GetComponent<TextMeshProUGUI>().text = "Selected";
                // Painting the new child after the old one matters when nr is already selected:
                // the child ends as Selected, not Bought.
                transform.GetChild(nr + 1).GetChild(0).GetComponent<TextMeshProUGUI>().color = selectedtext;
                transform.GetChild(nr + 1).GetComponent<Image>().color = selectedback;
                //select upgrade
                upgrade.selected = nr;
            }
        }
    }

    /// <summary>
    /// Each frame, the next unbought level after a bought one gets green or red price text by Money
    /// if its button is interactable, or the locked colour otherwise. With three levels, i runs
    /// over 2 and 3, so child 1 is never recoloured here, and only text colour changes.
    /// </summary>
    private void Update()
    {
        for (int i = 2; i <= upgrade.values.Count; i++)
        {
            if(!upgrade.values[i-1].bought&& upgrade.values[i - 2].bought)
            {
                //neuer
                if (transform.GetChild(i).GetComponent<Button>().interactable)
                {
                    //unlocked
                    if (upgrade.values[i - 1].price <= Money)
                    {
                        //enough money
                        transform.GetChild(i).GetChild(0).GetComponent<TextMeshProUGUI>().color
                        = tobuygreen;
                    }
                    else
                    {
                        //not enough money
                        transform.GetChild(i).GetChild(0).GetComponent<TextMeshProUGUI>().color
                        = tobuyred;
                    }
                }
                else
                {
                    //locked
                    transform.GetChild(i).GetChild(0).GetComponent<TextMeshProUGUI>().color
                    = lockedtext;
                }
            }
        }
    }
}
