// The host's player: registers the scenes, starts "Menu" and plays a short scripted session,
// printing what the scripts show. saves.dat goes in the folder given as the first argument, or save/.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Scenes;

public static class Program
{
    static void Say(string line) => Console.WriteLine(line);

    public static void Main(string[] args)
    {
        Application.persistentDataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "save");
        Directory.CreateDirectory(Application.persistentDataPath);
        Say("saves.dat: " + Path.Combine(Application.persistentDataPath, "saves.dat"));
        Register();
        Engine.Start("Menu");
        Frames(2);
        MenuPart();
        GamePart();
    }

    static GameObject Player => GameObject.FindGameObjectWithTag("Player");
    static string Hud() => Show(GameObject.Find("HUD").transform) + " | thrust bar " + GameObject.Find("Thrust Bar").transform.localScale.x.ToString("F2");
    static string Where() => $"player at {Player.transform.position}, velocity {Player.GetComponent<Rigidbody>().velocity}";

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
        Say("Thrust with Space until the energy runs out (the shadow platform above stops the climb):");
        Hold(KeyCode.Space, 160, i => i % 20 == 0);
        Say("Energy recharges:");
        Frames(100);
        Say("  " + Hud());

        Transform camera = GameObject.Find("Main Camera").transform;
        Say($"Camera at {camera.position}; turn it with the right mouse button:");
        Input.PressMouse(1);
        for (int i = 0; i < 10; i++)
        {
            Input.SetAxis("Mouse X", 4);
            Engine.Step();
        }
        Input.ReleaseMouse(1);
        Say($"  camera at {camera.position}, {Vector3.Distance(camera.position, Player.transform.position):F1} from the player");
        for (int i = 0; i < 3; i++)
        {
            Input.SetAxis("Mouse ScrollWheel", -0.1f);
            Engine.Step();
        }
        Say($"Scroll down three times: camera {Vector3.Distance(camera.position, Player.transform.position):F1} from the player, {Label(GameObject.Find("Time Scale").transform)}, fixed step {Time.fixedDeltaTime:F3}");
        for (int i = 0; i < 3; i++)
        {
            Input.SetAxis("Mouse ScrollWheel", 0.1f);
            Engine.Step();
        }
        Say($"Scroll up three times: camera {Vector3.Distance(camera.position, Player.transform.position):F1} from the player, {Label(GameObject.Find("Time Scale").transform)}");

        Say("Hold Left Ctrl and thrust through the shadow platform (layer 13):");
        Input.Press(KeyCode.LeftControl);
        Hold(KeyCode.Space, 100, i => i % 25 == 0);
        Input.Release(KeyCode.LeftControl);
        Frames(100);
        Say("  released, after landing: " + Where());

        Say("Escape pauses:");
        Input.Press(KeyCode.Escape);
        Engine.Step();
        Input.Release(KeyCode.Escape);
        Frames(2);
        Say($"  time scale {Time.timeScale}; missions: " + Show(GameObject.Find("Pause Panel").transform.Find("Missions")));
        Input.Press(KeyCode.Escape);
        Engine.Step();
        Input.Release(KeyCode.Escape);
        Say($"Escape again resumes: time scale {Time.timeScale}, pause menu shown {GameObject.Find("Pause").transform.GetChild(0).gameObject.activeSelf}");

        Say("Pause and quit to the menu:");
        Input.Press(KeyCode.Escape);
        Engine.Step();
        Input.Release(KeyCode.Escape);
        Click(GameObject.Find("Pause Panel").transform.Find("Quit").GetComponent<Button>());
        Frames(2);
        Say($"  back in the menu: {GameObject.Find("EventSystem") != null}, time scale {Time.timeScale}");
        Texts();
    }

    // How many of each prefab the scene holds, by kind and level.
    static string Count<T>() where T : Component => string.Join(", ", UnityEngine.Object.FindObjectsOfType<T>()
        .GroupBy(c => c.name.Replace("(Clone)", "")).OrderBy(g => g.Key).Select(g => g.Count() + " " + g.Key));

    static void Texts() => Say(Show(GameObject.Find("Texts").transform) + " | " + Show(GameObject.Find("TechBytes").transform));

    static void Shop()
    {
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
        Click(cubes.GetChild(3).Find("Buy").GetComponent<Button>());
        Say("Buy player 4 (too dear): " + (Static.cubes.cubes[3].bought ? "bought" : "refused"));
        Texts();
        Say("Buy player 2:");
        Click(cubes.GetChild(1).Find("Buy").GetComponent<Button>());
        Texts();
        Shop();
        Transform firstRow = GameObject.Find("Content").transform.GetChild(0);
        Say("Upgrade level 1 of " + Label(firstRow) + " at cube level 0: " + (Click(firstRow.GetChild(2).GetComponent<Button>()) ? "clicked" : "locked"));

        Transform tree = GameObject.Find("Research Tree").transform;
        Click(tree.Find("LockOn").GetComponent<Button>());
        Say("Research panel: " + Show(GameObject.Find("Research Panel").transform));
        Click(GameObject.Find("Research Button").GetComponent<Button>());
        Say("Research with no TechBytes: " + Label(GameObject.Find("Research Panel").transform.Find("Level")));

        Say("Missions:");
        foreach (Transform m in GameObject.Find("Missions").transform)
            Say("  " + Show(m) + (m.Find("collect").GetComponent<Button>().interactable ? " (collect)" : ""));

        LeftClick(640, 100);
        Say("Click off the menu button: side menu shown = " + GameObject.Find("Canvas").transform.Find("Side Menu").gameObject.activeSelf);
        LeftClick(60, 690);
        Say("Click on the menu button: side menu shown = " + GameObject.Find("Canvas").transform.Find("Side Menu").gameObject.activeSelf);

        Frames(50);
        Say($"After a second: camera at {GameObject.Find("Main Camera").transform.position}, ball turned {GameObject.Find("Ball").transform.rotation}");
    }
}
