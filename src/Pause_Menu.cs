/*
 * Escape toggles a pause menu. Pause turns off camera control, the player's shooting and any AoE
 * component, shows the menu, refreshes the missions and sets timeScale to 0. UnPause reverses each
 * of these steps. Quit destroys the player, saves, loads the Menu scene and unpauses, so time runs
 * again afterwards.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Pause_Menu : MonoBehaviour
{
    public GameObject pause_menu;
    public Missions_Display missions;

    private Shooting_Missiles shooting;
    private AoE_Damage aoe;

    private void Start()
    {
        // Start requires a Player-tagged object with Shooting_Missiles. AoE_Damage is optional,
        // which is why Pause and UnPause test it.
        shooting = GameObject.FindGameObjectWithTag("Player").GetComponent<Shooting_Missiles>();
        aoe = GameObject.FindGameObjectWithTag("Player").GetComponent<AoE_Damage>();
        pause_menu.SetActive(false);
    }

    private void LateUpdate()
    {
        // Key presses are still read while timeScale is 0, so Escape can unpause.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!pause_menu.activeSelf)
            {
                Pause();
            }
            else
            {
                UnPause();
            }
        }
    }

    public void Pause()
    {
        Camera.main.GetComponent<cameracontrol>().enabled = false;
        shooting.enabled = false;
        if (aoe)
        {
            aoe.enabled = false;
        }
        pause_menu.SetActive(true);
        missions.Update_Missions();
        Time.timeScale = 0;
    }

    public void UnPause()
    {
        Camera.main.GetComponent<cameracontrol>().enabled = true;
        shooting.enabled = true;
        if (aoe)
        {
            aoe.enabled = true;
        }
        pause_menu.SetActive(false);
        Time.timeScale = 1f;
    }

    public void Quit()
    {
        //destroys player & saves game
        Destroy(GameObject.FindGameObjectWithTag("Player"));
        Static.Save();
        SceneManager.LoadScene("Menu");
        // LoadScene takes effect after this frame, so UnPause still finds this scene's objects,
        // and it restores timeScale, which carries over into the next scene.
        UnPause();
    }
}
