/*
 * Updates the HUD each LateUpdate from the player's Health, LockOn and Player_Movement components
 * and from the cube selected when the HUD starts. It writes text and scales bars along x as
 * fractions. The whole update sits in a try with an empty catch, so any error, such as a destroyed
 * player, skips the rest of that frame without a message.
 */
using UnityEngine;
using TMPro;
public class bars_script : MonoBehaviour
{
    public RectTransform healthbar;
    public RectTransform shieldbar;
    public RectTransform thrustbar;
    public RectTransform xpbar;
    public TextMeshProUGUI healthtext;
    public TextMeshProUGUI shieldtext;
    public TextMeshProUGUI xptext;
    public TextMeshProUGUI moneytext;
    public GameObject LockOn;
    public TextMeshProUGUI LockOnDistanceText;
    public TextMeshProUGUI LockOnDurationText;
    public TextMeshProUGUI LockOnHPText;

    private Health player;
    private LockOn lock_on;
    private Player_Movement thrust;
    private Static.Cube cube;

    void Start()
    {
        // The cube is read once, so a different selection later is not shown.
        cube = Static.cubes.cubes[Static.cubes.selected];
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<Health>();
        lock_on = GameObject.FindGameObjectWithTag("Player").GetComponent<LockOn>();
        thrust = GameObject.FindGameObjectWithTag("Player").GetComponent<Player_Movement>();
    }

    void LateUpdate()
    {
        try
        {
            healthtext.text = "HP: " + ((int)player.GetHealth()).ToString() + "/" + ((int)player.max_health).ToString();
            shieldtext.text = "Sh: " + ((int)player.GetShield()).ToString() + "/" + ((int)player.max_shield).ToString();
            // Health and shield share one bar as parts of their sum. For example, health 60 and
            // shield 40 give 0.6 and -0.4, and the negative x mirrors the shield bar.
            float hp = player.GetHealth() + player.GetShield();
            healthbar.localScale = new Vector3(player.GetHealth() / hp, 1, 1);
            if (player.max_shield != 0)
            {
                shieldbar.localScale = new Vector3(-player.GetShield() / hp, 1, 1);
            }
            else
            {
                shieldbar.localScale = new Vector3(0, 1, 1);
            }
            moneytext.text = "Money: " + Static.Money.ToString();

            // Below level 9, the bar shows progress toward xp_req at the current level; for
            // example, 50 of 200 gives 0.25. From level 9 up, the bar stays full.
            if (cube.level < 9)
            {
                xptext.text = "Lvl: " + cube.level.ToString() + "  XP: " + cube.xp.ToString() + "/" + cube.xp_req[cube.level].ToString();
                // The float cast keeps the fraction from being cut to 0 by integer division.
                xpbar.localScale = new Vector3((float)cube.xp / cube.xp_req[cube.level], 1, 1);
            }
            else
            {
                xptext.text = "Max lvl reached";
                xpbar.localScale = new Vector3(1, 1, 1);
            }
            thrustbar.localScale = new Vector3(thrust.thrust / thrust.maxthrust, 1, 1);
            // The lock-on panel shows only while there are targets, and it is left as it is when
            // the player has no LockOn.
            if (lock_on != null)
            {
                if (lock_on.targets.Count == 0)
                {
                    LockOn.SetActive(false);
                }
                else
                {
                    LockOn.SetActive(true);
                }
            }
        }
        catch {}
    }
}
