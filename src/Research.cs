/*
 * Fills the research detail panel for one Static.research entry and handles its buy button and
 * select toggle. Change rebuilds the effects, next-level and requirements lists from
 * panel_template, then resizes them and their parents to fit. It also updates the texts, the
 * toggle and the buy colour. Buy and Select change the research and then call Change again. CanBuy
 * and the requirement list use the same lookup of the cube requirement for the current level.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class Research : MonoBehaviour
{
    public TextMeshProUGUI tech_name;
    public TextMeshProUGUI description;
    public TextMeshProUGUI curent_level;
    public TextMeshProUGUI max_level;
    public TextMeshProUGUI buy;
    public GameObject select_box;
    public GameObject effects;
    public GameObject next_level;
    public GameObject requirements;
    public GameObject panel_template;
    public GameObject empty;

    /// <summary>
    /// The research on display. Change sets it when given an index and reuses it for the index-free
    /// calls from Buy and Select.
    /// </summary>
    private Static.Research research;

    /// <summary>
    /// True only while Change assigns the toggle's isOn, so Select ignores any call made during
    /// that assignment.
    /// </summary>
    private bool first_frame;

    public void Change(int index = -1)
    {
        if (index != -1)
            research = Static.research[index];

        // Picks the last cube_req whose research_level is at most the current level. With
        // research_levels 0, 2, 4 and level 3, the loop stops at i = 2, giving entry 1.
        int cube_index = 0;
        if(research.cube_req.Count != 0)
        {
            int i = 0;
            while (i < research.cube_req.Count && research.cube_req[i].research_level <= research.level)
                i++;
            cube_index = i - 1;
        }

        select_box.SetActive(false);

        foreach (Transform child in effects.transform)
        {
            // Destroy takes effect only at the end of the frame, so old children are renamed and
            // SetSize skips them by that name.
            child.name = "deleted";
            GameObject.Destroy(child.gameObject);
        }
        foreach (Transform child in next_level.transform)
        {
            child.name = "deleted";
            GameObject.Destroy(child.gameObject);
        }
        foreach (Transform child in requirements.transform)
        {
            child.name = "deleted";
            GameObject.Destroy(child.gameObject);
        }

        foreach (Static.Effect e in research.effects)
        {
            GameObject panel = Instantiate(panel_template, effects.transform);

            panel.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = e.name;
            // values_text is indexed by level, and the next-level list reads level + 1, so each
            // effect needs prices.Count + 1 texts.
            panel.transform.Find("Bonus").GetComponent<TextMeshProUGUI>().text = e.values_text[research.level];
        }
        SetSize(effects);
        SetSize(effects.transform.parent.gameObject);

        next_level.transform.parent.gameObject.SetActive(false);
        // A next level exists while level is below prices.Count, the number of purchasable levels.
        if (research.level < research.prices.Count)
        {
            next_level.transform.parent.gameObject.SetActive(true);
            foreach (Static.Effect e in research.effects)
            {
                GameObject panel = Instantiate(panel_template, next_level.transform);

                panel.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = e.name;
                panel.transform.Find("Bonus").GetComponent<TextMeshProUGUI>().text = e.values_text[research.level + 1];
            }
        }
        SetSize(next_level);
        SetSize(next_level.transform.parent.gameObject);

        requirements.transform.parent.gameObject.SetActive(false);
        if(research.level < research.prices.Count)
        {
            requirements.transform.parent.gameObject.SetActive(true);
            GameObject panel = Instantiate(panel_template, requirements.transform);

            panel.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = "TechBytes";
            panel.transform.Find("Bonus").GetComponent<TextMeshProUGUI>().text = research.prices[research.level].ToString();

            // Cube and previous-research requirements are listed only for the first level. This
            // matches CanBuy, which ignores them once level is above 0.
            if(research.level == 0)
            {
                if(research.cube_req.Count != 0)
                {
                    GameObject requirement_panel = Instantiate(panel_template, requirements.transform);

                    requirement_panel.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = Static.cubes.cubes[research.cube_req[cube_index].cube_index].name + " level";
                    requirement_panel.transform.Find("Bonus").GetComponent<TextMeshProUGUI>().text = research.cube_req[cube_index].cube_level.ToString();
                }

                if(research.previous.index != -1)
                {
                    GameObject requirement_panel = Instantiate(panel_template, requirements.transform);

                    requirement_panel.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = "Previous research level";
                    requirement_panel.transform.Find("Bonus").GetComponent<TextMeshProUGUI>().text = research.previous.level.ToString();
                }
            }
        }
        SetSize(requirements);
        SetSize(requirements.transform.parent.gameObject);

        tech_name.text = research.name;
        description.text = research.description;

        curent_level.text = "L" + research.level.ToString();
        // prices.Count is shown as the maximum level because each price buys one level.
        max_level.text = "Max L" + research.prices.Count.ToString();

        if (research.selectable)
        {
            select_box.SetActive(true);
            select_box.GetComponent<Toggle>().interactable = true;

            if (research.selected == false)
            {
                // An unselected research can be switched on only if the free ability points cover
                // its cost, and never at level 0. The cost is effects[1] at the current level.
                if (Static.Available_Ability_Points() < (int)research.effects[1].values[research.level] || research.level == 0)
                    select_box.GetComponent<Toggle>().interactable = false;
            }

            first_frame = true;

            select_box.GetComponent<Toggle>().isOn = research.selected;

            first_frame = false;
        }

        if (research.prices.Count > research.level)
        {
            buy.text = "Research";

            if (CanBuy())
                buy.color = Color.green;
            else
                buy.color = Color.red;
        }
        else
        {
            buy.text = "Max";

            buy.color = Color.black;
        }
    }

    /// <summary>
    /// Sets obj's height to the summed heights of its children not named "deleted", keeping its
    /// width.
    /// </summary>
    private void SetSize(GameObject obj)
    {
        float height = 0;

        foreach (Transform child in obj.transform)
        {
            if (child.name != "deleted")
                height += child.GetComponent<RectTransform>().rect.height;
        }

        RectTransform rect = obj.GetComponent<RectTransform>();

        rect.sizeDelta = new Vector2(rect.sizeDelta.x, height);
    }

    public void Buy()
    {
        if (CanBuy())
        {
            // Spends the price of the next level before raising the level, then Change redraws the
            // panel.
            Static.TechBytes -= research.prices[research.level];
            research.level++;
        }
        Change();
    }

    public void Select()
    {
        if (first_frame)
            return;
        // Flipping selected changes what Static.Find_Tech_Value and
        // Static.Available_Ability_Points report for this research.
        research.selected = !research.selected;
        Change();
    }

    /// <summary>
    /// Checks in order: a next level exists, and TechBytes cover its price. At level 0 only, it
    /// also checks that the previous research and the chosen cube have each reached their required
    /// level.
    /// </summary>
    private bool CanBuy()
    {
        int cube_index = 0;
        if (research.cube_req.Count != 0)
        {
            int i = 0;
            while (research.cube_req.Count > i && research.cube_req[i].research_level <= research.level)
                i++;
            cube_index = i - 1;
        }

        if (research.prices.Count <= research.level)
            return false;
        if (research.prices[research.level] > Static.TechBytes)
            return false;
        if (research.level > 0)
            return true;
        if (research.previous.index != -1 && research.previous.level > Static.research[research.previous.index].level)
            return false;
        if (research.cube_req.Count != 0)
            if (research.cube_req[cube_index].cube_level > Static.cubes.cubes[research.cube_req[cube_index].cube_index].level)
                return false;
        return true;
    }
}
