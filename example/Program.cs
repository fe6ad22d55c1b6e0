// The host's player: registers the scenes, starts "Menu" and plays a short scripted session,
// printing what the scripts show. saves.dat goes in the folder given as the first argument, or save/.
using System;
using System.IO;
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
    }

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
