// The host's player: registers the scenes, starts "Menu" and plays a short scripted session,
// printing what the scripts show. saves.dat goes in the folder given as the first argument, or save/.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Scenes;

/// <summary>
/// Runs one scripted session. Each part finds objects by name in whichever scene is loaded, so the
/// parts depend on their order: MenuPart needs Menu, GamePart loads Game, Weapons and Hazard run in
/// Game, and PauseAndQuit returns to Menu.
/// </summary>
public static class Program
{
    static void Say(string line) => Console.WriteLine(line);

    public static void Main(string[] args)
    {
        // Uses the full path of the first argument, or "save" under the working directory. The
        // folder is created before any scene starts.
        Application.persistentDataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "save");
        Directory.CreateDirectory(Application.persistentDataPath);
        Say("saves.dat: " + Path.Combine(Application.persistentDataPath, "saves.dat"));
        Register();
        // Seeding before Engine.Start makes draws from UnityEngine.Random begin from the same
        // state on every run.
        UnityEngine.Random.InitState(1);
        Engine.Start("Menu");
        // Two frames let the Menu scene's scripts run before any texts are read.
        Frames(2);
        MenuPart();
        GamePart();
        Weapons();
        Hazard();
        PauseAndQuit();
        Texts();
        ResearchLockOn();
        // The second Game session runs only if ResearchLockOn brought LockOn to level 1. It ends
        // with PauseAndQuit, which returns to Menu for the final part.
        if (Static.Find_Tech_Value("LockOn") == 1)
        {
            Say("== Play again, with lock-on");
            Click(GameObject.Find("Play").GetComponent<Button>());
            Frames(2);
            Weapons();
            PauseAndQuit();
        }
        Say("== Play, and leave by the HUD's Menu button (Change_Scene, no save)");
        Click(GameObject.Find("Play").GetComponent<Button>());
        Click(GameObject.Find("Menu").GetComponent<Button>());
        // Only the Menu scene builds an object named EventSystem, so finding it tells which scene
        // is loaded.
        Say($"  loaded {(GameObject.Find("EventSystem") ? "Menu" : "Game")}");
        Click(GameObject.Find("Quit").GetComponent<Button>());
        // Time.time is recorded before three more frames. The program counts as ended only if
        // Engine.quit is set and the time did not advance.
        float time = Time.time;
        Frames(3);
        Say($"Quit: {(Engine.quit && Time.time == time ? "the program has ended" : "still running")}.");
    }

    /// <summary>
    /// Finds the first object tagged Player. It is null once the Menu scene is loaded, which is
    /// what PauseAndQuit and Weapons test.
    /// </summary>
    static GameObject Player => GameObject.FindGameObjectWithTag("Player");
    /// <summary>
    /// Joins all HUD texts, then adds the Thrust Bar's x scale to two decimals.
    /// </summary>
    static string Hud() => Show(GameObject.Find("HUD").transform) + " | thrust bar " + GameObject.Find("Thrust Bar").transform.localScale.x.ToString("F2");
    static string Where() => $"player at {Player.transform.position}, velocity {Player.GetComponent<Rigidbody>().velocity}";

    /// <summary>
    /// The key stays pressed for all of the frames and is released after the loop. report gets the
    /// 0-based frame index; for example, i % 8 == 0 over 25 frames prints at 0, 8, 16 and 24.
    /// </summary>
    static void Hold(KeyCode key, int frames, Func<int, bool> report = null)
    {
        Input.Press(key);
        for (int i = 0; i < frames; i++)
        {
            Engine.Step();
            if (report != null && report(i))
                Say($"  {Hud()} | {Where()}");
        }
        Input.Release(key);
    }

    static void GamePart()
    {
        Say("== Play");
        Click(GameObject.Find("Play").GetComponent<Button>());
        // Frames(2) lets the scene start. The later Frames(20) gives the player time to fall and
        // land before its position is printed.
        Frames(2);
        Say("Scene: " + Player.name + "; platforms: " + Count<Values>() + "; drones: " + Count<Rewards>());
        Say(Hud());
        Frames(20);
        Say("Landed: " + Where());

        Say("Hold W for 0.4 s:");
        Hold(KeyCode.W, 20);
        Say("  " + Where());
        Say("Brake with Left Shift:");
        Hold(KeyCode.LeftShift, 25, i => i % 8 == 0);
        Say("Thrust with Space until the energy runs out:");
        // Reports at frames 0, 20, ..., 140, which is eight lines over 160 frames.
        Hold(KeyCode.Space, 160, i => i % 20 == 0);
        Say("Energy recharges:");
        Frames(100);
        Say("  " + Hud());

        Transform camera = GameObject.Find("Main Camera").transform;
        Say($"Camera at {camera.position}; turn it with the right mouse button:");
        // One frame with the right mouse button held and a Mouse X delta of 40. Turn(-40, 0) then
        // applies the opposite delta.
        Turn(40, 0);
        Say($"  camera at {camera.position}, {Vector3.Distance(camera.position, Player.transform.position):F1} from the player");
        Turn(-40, 0);
        Say($"  and back: camera at {camera.position}");
        // Three frames of scroll -0.1, then three of +0.1. Each time it prints the camera
        // distance, the Time Scale text and, after scrolling down, Time.fixedDeltaTime.
        Scroll(-0.1f, 3);
        Say($"Scroll down three times: camera {Vector3.Distance(camera.position, Player.transform.position):F1} from the player, {Label(GameObject.Find("Time Scale").transform)}, fixed step {Time.fixedDeltaTime:F3}");
        Scroll(0.1f, 3);
        Say($"Scroll up three times: camera {Vector3.Distance(camera.position, Player.transform.position):F1} from the player, {Label(GameObject.Find("Time Scale").transform)}");

        Say("The session puts the player on the shadow platform (layer 13):");
        // Places the player one unit above the shadow platform's centre, at (0, 4, 7).
        Player.transform.position = GameObject.Find("Shadow Platform").transform.position + new Vector3(0, 1, 0);
        Frames(10);
        Say("  " + Where());
        Hold(KeyCode.LeftControl, 40);
        Say("  Left Ctrl held for 0.8 s, it falls through to the start platform: " + Where());
        Hold(KeyCode.S, 70);
        Hold(KeyCode.LeftShift, 60);
        Say("  S walks it back out from under, Left Shift stops it: " + Where());

        Say("Escape pauses:");
        // Holding for one frame gives a single Escape press. The two frames after it pass before
        // the pause panel is read.
        Hold(KeyCode.Escape, 1);
        Frames(2);
        Say($"  time scale {Time.timeScale}; missions: " + Show(GameObject.Find("Pause Panel").transform.Find("Missions")));
        Hold(KeyCode.Escape, 1);
        // Child 0 of "Pause" is the Pause Panel, so activeSelf shows whether it is still open
        // after the second Escape.
        Say($"Escape again resumes: time scale {Time.timeScale}, pause menu shown {GameObject.Find("Pause").transform.GetChild(0).gameObject.activeSelf}");
    }

    static void PauseAndQuit()
    {
        // Nothing to pause once the player is gone, for example when Weapons ended with the game
        // back in the menu.
        if (!Player)
            return;
        Say("Pause and quit to the menu:");
        Hold(KeyCode.Escape, 1);
        // Reaches the Quit button through the Pause Panel, the parent the Game scene gives it.
        Click(GameObject.Find("Pause Panel").transform.Find("Quit").GetComponent<Button>());
        Frames(2);
        Say($"  back in the menu: {GameObject.Find("EventSystem") != null}, time scale {Time.timeScale}");
    }

    // The nearest drone on screen that a ray under the mouse reaches first.
    static GameObject Target() => UnityEngine.Object.FindObjectsOfType<Rewards>()
        .OrderBy(d => Vector3.Distance(d.transform.position, Player.transform.position)).Select(d => d.gameObject)
        .FirstOrDefault(d =>
        {
            // A point with z <= 0 is behind the camera, and any x or y outside the screen is off
            // screen. Both are rejected.
            Vector3 p = Camera.main.WorldToScreenPoint(d.transform.position);
            if (p.z <= 0 || p.x < 0 || p.x > Screen.width || p.y < 0 || p.y > Screen.height)
                return false;
            // RaycastAll casts up to 90 units and its hits are sorted by distance here. The drone
            // counts only if the nearest hit is the drone or one of its children, such as its
            // Core.
            RaycastHit[] hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(p), 90);
            return hits.Length > 0 && hits.OrderBy(h => h.distance).First().transform.IsChildOf(d.transform);
        });

    /// <summary>
    /// Sets the wheel axis before each step, so the amount applies on every one of the frames.
    /// </summary>
    static void Scroll(float amount, int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Input.SetAxis("Mouse ScrollWheel", amount);
            Engine.Step();
        }
    }

    /// <summary>
    /// Holds the right mouse button for one frame with the given deltas, then releases it.
    /// </summary>
    static void Turn(float x, float y)
    {
        Input.PressMouse(1);
        Input.SetAxis("Mouse X", x);
        Input.SetAxis("Mouse Y", y);
        Engine.Step();
        Input.ReleaseMouse(1);
    }

    // The mouse on the target, once it holds still (up to two seconds).
    static void Aim(GameObject target)
    {
        // Waits at most 100 frames while the target exists and is moving, stopping early if it is
        // destroyed. The mouse is placed only on a target that still exists.
        for (int i = 0; i < 100 && target && target.GetComponent<Enemy_Movement>().ismoving; i++)
            Engine.Step();
        if (target)
            Input.mousePosition = Camera.main.WorldToScreenPoint(target.transform.position);
    }

    /// <summary>
    /// Aims, presses T for one frame, then runs one more frame.
    /// </summary>
    static void Lock(GameObject target)
    {
        Aim(target);
        Hold(KeyCode.T, 1);
        Engine.Step();
    }

    /// <summary>
    /// A destroyed Health compares as false, so a killed drone prints as "destroyed".
    /// </summary>
    static string Life(Health h) => h ? $"HP {h.GetHealth():F1}, shield {h.GetShield():F1}" : "destroyed";

    static void Weapons()
    {
        Say("== Weapons");
        // Tilts the view once, then turns up to 24 times by 3.75, at most 90 in total. It stops at
        // the first turn where Target finds a drone.
        Turn(0, 5);
        GameObject drone = null;
        for (int turn = 0; turn < 24 && !(drone = Target()); turn++)
            Turn(3.75f, 0);
        if (!drone)
        {
            Say("No drone in sight.");
            return;
        }
        Health health = drone.GetComponent<Health>();
        // The cube and money are captured before shooting, so the kill line can compare them with
        // the values after.
        Static.Cube cube = Static.cubes.cubes[Static.cubes.selected];
        int money = Static.Money;
        Say($"Target {drone.name} at {drone.transform.position}, {Vector3.Distance(drone.transform.position, Player.transform.position):F0} m away: {Life(health)}");
        // With no LockOn component the variable is null, and the T line prints the no-research
        // message.
        LockOn lockOn = Player.GetComponent<LockOn>();
        Lock(drone);
        Say(lockOn ? $"T over {drone.name}: {lockOn.targets.Count} locked, lock-on panel shown {GameObject.Find("HUD").transform.Find("LockOn").gameObject.activeSelf}"
            : "T: nothing locks without the LockOn research.");
        if (Player.GetComponent<Laser>())
        {
            Frames(25);
            Say($"Laser: {UnityEngine.Object.FindObjectsOfType<LineRenderer>().Length} beam(s); {drone.name} {Life(health)}");
        }
        // Up to eight shots, stopping once the drone is destroyed or the player is gone. Each shot
        // waits 25 frames, locks again, clicks and waits 25 more.
        for (int shot = 1; shot <= 8 && health && Player; shot++)
        {
            Frames(25);
            Lock(drone);
            LeftClick();
            Say($"  left click {shot}: {UnityEngine.Object.FindObjectsOfType<homing_missiles>().Length} missile(s) flying");
            Frames(25);
            Say($"  {drone.name}: {Life(health)}");
        }
        if (!Player)
        {
            Say("The player is gone: the game is back in the menu.");
            return;
        }
        if (!health)
            Say($"Killed: money {money} -> {Static.Money}, cube level {cube.level}, xp {cube.xp}; missions: " +
                string.Join("; ", Static.active_missions.Select(m => $"{m.name} {m.actual:F0}/{m.target}")));

        // After the shooting, the drone nearest the player, which may differ from the one shot at.
        GameObject next = UnityEngine.Object.FindObjectsOfType<Rewards>().Select(d => d.gameObject)
            .OrderBy(d => Vector3.Distance(d.transform.position, Player.transform.position)).FirstOrDefault();
        if (Player.GetComponent<AoE_Damage>() is AoE_Damage aoe && next)
        {
            // Puts the player range-1 along x from that drone for 10 frames, then restores its
            // position and zeroes its velocity.
            Say($"Area damage: the session puts the player {aoe.range - 1:F0} m from {next.name}, for 0.2 s");
            Vector3 back = Player.transform.position;
            Player.transform.position = next.transform.position + new Vector3(aoe.range - 1, 0, 0);
            Frames(10);
            Player.transform.position = back;
            Player.GetComponent<Rigidbody>().velocity = Vector3.zero;
            Say($"  {next.name}: {Life(next.GetComponent<Health>())}, speed {next.GetComponent<Enemy_Movement>().speed}");
        }
        if (Player.GetComponent<Invincibility>() is Invincibility shield)
        {
            Input.Press(KeyCode.LeftShift);
            int frames = 0;
            // Steps with Left Shift held for at most 400 frames, until a child named after the
            // shield template plus "(Clone)" appears. The count is printed at 0.02 s a frame.
            for (; frames < 400 && !Player.transform.Find(shield.shieldTemplate.name + "(Clone)"); frames++)
                Engine.Step();
            Input.Release(KeyCode.LeftShift);
            Say($"Left Shift held: the invincibility shield rose after {frames * 0.02f:F1} s");
        }
        if (Player.GetComponent<Health>().max_shield > 0)
            Say("Shield research: " + Show(GameObject.Find("HUD").transform.Find("Shield")));
    }

    // The session drops the player onto the nearest lava platform.
    static void Hazard()
    {
        // Picks the Lava platform with the lowest y, and skips the part if there is none or no
        // player.
        Lava lava = UnityEngine.Object.FindObjectsOfType<Lava>().OrderBy(l => l.transform.position.y).FirstOrDefault();
        if (!lava || !Player)
            return;
        Say($"== Hazard: the player is dropped onto {lava.name} at {lava.transform.position}");
        Player.transform.position = lava.transform.position + new Vector3(0, 1, 0);
        Player.GetComponent<Rigidbody>().velocity = Vector3.zero;
        Say("  " + Hud());
        Frames(50);
        Say("  after a second: " + Hud());
    }

    /// <summary>
    /// Runs in the Menu scene after PauseAndQuit.
    /// </summary>
    static void ResearchLockOn()
    {
        Say("== Menu again: collect what is done, research lock-on");
        Transform list = GameObject.Find("Missions").transform;
        // After each collect it steps once more and sets i to -1, so the scan restarts from the
        // first mission. It ends after a full pass finds no interactable collect button.
        for (int i = 0; i < list.childCount; i++)
            if (list.GetChild(i).Find("collect").GetComponent<Button>().interactable)
            {
                Say("  collect: " + Show(list.GetChild(i)));
                Click(list.GetChild(i).Find("collect").GetComponent<Button>());
                Engine.Step();
                i = -1;
            }
        Texts();
        Click(GameObject.Find("Research Tree").transform.Find("LockOn").GetComponent<Button>());
        Click(GameObject.Find("Research Button").GetComponent<Button>());
        // The toggle is switched on only if it can be used and is still off.
        Toggle select = GameObject.Find("Select").GetComponent<Toggle>();
        if (select.interactable && !select.isOn)
            select.isOn = true;
        Engine.Step();
        // Splitting on " | Research" keeps only the panel text before the Research button's label.
        Say("  LockOn: " + Show(GameObject.Find("Research Panel").transform).Split(" | Research")[0] + $", selected {select.isOn}");
        Texts();
    }

    // How many of each prefab the scene holds, by kind and level.
    static string Count<T>() where T : Component => string.Join(", ", UnityEngine.Object.FindObjectsOfType<T>()
        .GroupBy(c => c.name.Replace("(Clone)", "")).OrderBy(g => g.Key).Select(g => g.Count() + " " + g.Key));

    /// <summary>
    /// Texts and TechBytes exist only in the Menu scene, so this is called only there.
    /// </summary>
    static void Texts() => Say(Show(GameObject.Find("Texts").transform) + " | " + Show(GameObject.Find("TechBytes").transform));

    static void Shop()
    {
        // For each cube entry, prints its name, the Buy label and that label's colour name as
        // given by Colour.
        foreach (Transform entry in GameObject.Find("Cubes").transform)
            Say($"  {Label(entry)}: {Label(entry.Find("Buy"))} ({Colour(entry.Find("Buy").GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().color)})");
        foreach (Transform row in GameObject.Find("Content").transform)
            Say("  " + Show(row));
    }

    static void MenuPart()
    {
        Say("== Menu");
        Texts();
        Shop();
        Transform cubes = GameObject.Find("Cubes").transform;
        // Clicks the fourth shop entry's Buy button. cubes[3].bought then shows whether the
        // purchase went through.
        Click(cubes.GetChild(3).Find("Buy").GetComponent<Button>());
        Say("Buy player 4 (too dear): " + (Static.cubes.cubes[3].bought ? "bought" : "refused"));
        Texts();
        Say("Buy player 2:");
        Click(cubes.GetChild(1).Find("Buy").GetComponent<Button>());
        Texts();
        Shop();
        Transform firstRow = GameObject.Find("Content").transform.GetChild(0);
        // Children of a row are Name, then one button per level, so child 2 is the level 1 button.
        // Click returns false when the button is not interactable, which prints "locked".
        Say("Upgrade level 1 of " + Label(firstRow) + " at cube level 0: " + (Click(firstRow.GetChild(2).GetComponent<Button>()) ? "clicked" : "locked"));

        Transform tree = GameObject.Find("Research Tree").transform;
        Click(tree.Find("LockOn").GetComponent<Button>());
        Say("Research panel: " + Show(GameObject.Find("Research Panel").transform));
        Click(GameObject.Find("Research Button").GetComponent<Button>());
        Say("Research with no TechBytes: " + Label(GameObject.Find("Research Panel").transform.Find("Level")));

        Say("Missions:");
        foreach (Transform m in GameObject.Find("Missions").transform)
            Say("  " + Show(m) + (m.Find("collect").GetComponent<Button>().interactable ? " (collect)" : ""));

        // (640, 100) is away from the Menu Button at (60, 690). The second click lands on that
        // button.
        LeftClick(640, 100);
        Say("Click off the menu button: side menu shown = " + GameObject.Find("Canvas").transform.Find("Side Menu").gameObject.activeSelf);
        LeftClick(60, 690);
        Say("Click on the menu button: side menu shown = " + GameObject.Find("Canvas").transform.Find("Side Menu").gameObject.activeSelf);

        // Fifty frames let the orbiting camera and the spinning ball move before they are printed.
        Frames(50);
        Say($"After a second: camera at {GameObject.Find("Main Camera").transform.position}, ball turned {GameObject.Find("Ball").transform.rotation}");
    }
}
