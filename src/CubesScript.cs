/*
 * Builds the cube shop row at startup. It creates one button from CubesTemplate per cube and wires
 * each with its index, name, sprite and first label. It then sizes and shifts the row to fit the
 * buttons.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class CubesScript : MonoBehaviour
{
    public GameObject CubesTemplate;

    public List<Sprite> Images;

    void Start()
    {
        float width = 0;

        int index = 0;
        foreach (Static.Cube c in Static.cubes.cubes)
        {
            GameObject nou = Instantiate(CubesTemplate);

            nou.GetComponent<CubesButton>().index = index;

            nou.transform.Find("Name").GetComponent<TextMeshProUGUI>().text = c.name;

            // Images is indexed in step with the cube list, so it needs at least one sprite per
            // cube.
            nou.transform.Find("Image").GetComponent<Image>().sprite = Images[index];

            if (Static.cubes.selected == index)
                nou.transform.Find("Buy").Find("Text").GetComponent<TextMeshProUGUI>().text = "Selected";
            else if (c.bought)
                nou.transform.Find("Buy").Find("Text").GetComponent<TextMeshProUGUI>().text = "Bought";
            else
                nou.transform.Find("Buy").Find("Text").GetComponent<TextMeshProUGUI>().text = c.price.ToString();

            nou.transform.SetParent(transform);
            nou.transform.localScale = Vector3.one;
            width += nou.GetComponent<RectTransform>().sizeDelta.x;
            width += GetComponent<HorizontalLayoutGroup>().spacing;

            index++;
        }

        // Each button added its width plus one spacing, so the trailing spacing is removed. For
        // three 200-wide buttons with spacing 10 this gives 3 × 210 − 10 = 620.
        width -= GetComponent<HorizontalLayoutGroup>().spacing;
        GetComponent<RectTransform>().sizeDelta = new Vector2(width, 0);
        // The row is then moved right by half its width, 310 in that example.
        GetComponent<RectTransform>().anchoredPosition = new Vector3(width / 2, 0, 0);
    }
}
