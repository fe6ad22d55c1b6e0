/*
 * Pays the player this enemy's xp and money when it is destroyed, records a kill under its name,
 * and advances any active kill mission by one. Payment happens only while a Player-tagged object
 * exists.
 */
using UnityEngine;

public class Rewards : MonoBehaviour
{
    public int xp;
    public int money;

    private void OnDestroy()
    {
        if (GameObject.FindGameObjectWithTag("Player"))
        {
            Static.Add_xp(xp);
            Static.Money += money;
            Missions.Add_Kill(name);
            //complete kill based missions
            Static.Mission mission = Static.Exist_Mission(typeof(Missions.Kill_Enemies));
            if (mission != null)
            {
                mission.Add_Target(1);
            }
        }
    }
}
