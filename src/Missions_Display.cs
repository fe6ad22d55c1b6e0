/*
 * Shows each active mission as a row built from a template and lets the player collect the rewards
 * of finished missions. Update_Missions rebuilds every row from Static.active_missions and names
 * each row after its list index. Collect reads that index back, pays the reward in TechBytes,
 * updates the category of matching templates, removes the mission, adds a new one and rebuilds the
 * rows.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using static Static;

public class Missions_Display : MonoBehaviour
{

    public GameObject mission_template;

    void Start(){
        Update_Missions();
    }


    public void Collect(int index){
        Static.Mission mission = Static.active_missions[index];

        Static.TechBytes += (int) mission.reward;

        // Only templates whose runtime type equals the mission's mission_type receive the category
        // and the mission.
        foreach(Static.Mission_Template template in Static.all_missions)
            if(template.GetType() == mission.mission_type)
                template.Update_Category(mission.category, mission);

        Static.active_missions.RemoveAt(index);
        Static.Add_Mission();

        Update_Missions();
    }

    public void Update_Missions(){
        foreach(Transform c in transform)
             Destroy(c.gameObject);

        foreach(Static.Mission m in Static.active_missions){

            GameObject mission = Instantiate(mission_template, transform);

            // The row's list index is stored in its name and parsed when the button is clicked, so
            // each listener collects the mission shown in its own row.
            mission.name = Static.active_missions.IndexOf(m).ToString();

            mission.transform.Find("name").GetComponent<TextMeshProUGUI>().text = m.name;
            mission.transform.Find("target").GetComponent<TextMeshProUGUI>().text = ((int)m.actual).ToString() + "/" + m.target.ToString();
            mission.transform.Find("reward").GetComponent<TextMeshProUGUI>().text = m.reward.ToString();

            mission.transform.Find("collect").GetComponent<Button>().interactable = false;

            // Collect stays disabled until actual reaches target, so a mission at 5/5 can be
            // collected and one at 4/5 cannot.
            if(m.actual >= m.target)
                mission.transform.Find("collect").GetComponent<Button>().interactable = true;

            mission.transform.Find("collect").GetComponent<Button>().onClick.AddListener(()=>{Collect(int.Parse(mission.name));});

            
        }

    }
}
