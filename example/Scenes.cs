// The host: what Unity's scene files and prefabs give the game's scripts, built in code on the
// stand-in. Art is a blank placeholder (an empty Sprite, a plain material).
using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Both JSON files, world_generator.json and Static.json, are read from a "data" folder beside
    /// the program's base directory.
    /// </summary>
    public static string Data => Path.Combine(AppContext.BaseDirectory, "data");

    /// <summary>
    /// Binds scene names to their builders. Engine.Start("Menu") and the Play and Menu buttons
    /// refer to these names.
    /// </summary>
    public static void Register()
    {
        Engine.Scene("Menu", Menu);
        Engine.Scene("Game", Game);
    }

    // A UI object at (x, y) on the screen, or relative to its parent.
    static GameObject Ui(string name, Transform parent, float x = 0, float y = 0, float w = 160, float h = 30)
    {
        // Passing false to SetParent keeps the local position and size set next relative to the
        // parent. A null parent makes a root object, as for each canvas.
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
        return go;
    }

    static TextMeshProUGUI Text(string name, Transform parent) => Ui(name, parent).AddComponent<TextMeshProUGUI>();

    /// <summary>
    /// The button's label is its first child, named "Text". Research.buy and Program's Shop reach
    /// it with GetChild(0).
    /// </summary>
    static Button MakeButton(string name, Transform parent, string label, float x = 0, float y = 0)
    {
        GameObject go = Ui(name, parent, x, y);
        go.AddComponent<Image>();
        Text("Text", go.transform).text = label;
        return go.AddComponent<Button>();
    }

    /// <summary>
    /// A UI prefab gets a RectTransform, so the callers can set its sizeDelta.
    /// </summary>
    static GameObject Prefab(string name, bool ui) => Engine.Asset(ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name));

    /// <summary>
    /// The EventSystem object also carries Static, loaded from Static.json. Program uses that
    /// object's presence to tell that Menu is loaded.
    /// </summary>
    static void Menu()
    {
        GameObject events = new GameObject("EventSystem");
        events.AddComponent<EventSystem>();
        Static data = events.AddComponent<Static>();
        JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(Data, "Static.json")), data);
        Transform canvas = Ui("Canvas", null, 0, 0, 0, 0).transform;

        // The cube shop: an entry per cube (Name, Image, Buy/Text).
        GameObject cube = Prefab("Cube", true);
        ((RectTransform)cube.transform).sizeDelta = new Vector2(200, 250);
        CubesButton entry = cube.AddComponent<CubesButton>();
        Text("Name", cube.transform);
        Ui("Image", cube.transform).AddComponent<Image>();
        // Each Buy button calls Click on the CubesButton of the same template.
        MakeButton("Buy", cube.transform, "").onClick.AddPersistentListener(entry, "Click");
        GameObject shop = Ui("Cubes", canvas, 640, 500);
        shop.AddComponent<HorizontalLayoutGroup>().spacing = 10;
        CubesScript cubes = shop.AddComponent<CubesScript>();
        cubes.CubesTemplate = cube;
        // One blank Sprite is added per cube in the data, so Images has as many entries as cubes.
        cubes.Images = new System.Collections.Generic.List<Sprite>();
        foreach (Static.Cube c in data.cubess.cubes)
            cubes.Images.Add(new Sprite());

        // The upgrades of the selected cube: a row per upgrade, Name then a button per level.
        GameObject row = Prefab("Upgrade", true);
        ((RectTransform)row.transform).sizeDelta = new Vector2(600, 40);
        UpgradeButton upgrade = row.AddComponent<UpgradeButton>();
        Text("Name", row.transform);
        // The button count comes from the first cube's first upgrade and is used for every row.
        // Each button passes its own level index to UpgradeButton.Click.
        for (int level = 0; level < data.cubess.cubes[0].upgrades_list[0].values.Count; level++)
            MakeButton("Level " + level, row.transform, "").onClick.AddPersistentListener(upgrade, "Click", level);
        // Content is nested as Upgrades Panel, then Viewport, then Content, and Program finds the
        // upgrade rows under "Content".
        GameObject content = Ui("Content", Ui("Viewport", Ui("Upgrades Panel", canvas, 640, 250).transform).transform);
        content.AddComponent<VerticalLayoutGroup>().spacing = 5;
        content.AddComponent<UpgradesScript>().UpgradesTemplate = row;

        // The research panel, and a node per research.
        GameObject line = Prefab("Line", true);
        ((RectTransform)line.transform).sizeDelta = new Vector2(300, 30);
        Text("Text", line.transform);
        Text("Bonus", line.transform);
        Transform panel = Ui("Research Panel", canvas, 1100, 400).transform;
        Research research = panel.gameObject.AddComponent<Research>();
        research.tech_name = Text("Name", panel);
        research.description = Text("Description", panel);
        research.curent_level = Text("Level", panel);
        research.max_level = Text("Max Level", panel);
        Button buy = MakeButton("Research Button", panel, "Research");
        buy.onClick.AddPersistentListener(research, "Buy");
        // Holds the Research button's label text, the button's first child.
        research.buy = buy.transform.GetChild(0).GetComponent<TextMeshProUGUI>();
        research.select_box = Ui("Select", panel);
        // Each change of the toggle's value calls Research.Select.
        research.select_box.AddComponent<Toggle>().onValueChanged.AddPersistentListener(research, "Select");
        research.effects = Ui("List", Ui("Effects", panel).transform);
        research.next_level = Ui("List", Ui("Next Level", panel).transform);
        research.requirements = Ui("List", Ui("Requirements", panel).transform);
        research.panel_template = line;
        research.empty = Ui("Empty", panel);
        Transform tree = Ui("Research Tree", canvas, 1100, 100).transform;
        // One button per research entry, named and labelled after it, passing its index i to
        // Change. Program finds the "LockOn" button by that name.
        for (int i = 0; i < data.researchh.Count; i++)
            MakeButton(data.researchh[i].name, tree, data.researchh[i].name).onClick.AddPersistentListener(research, "Change", i);

        // Missions: an entry per mission (name, target, reward, collect).
        Ui("Missions", canvas, 200, 300).AddComponent<Missions_Display>().mission_template = MissionTemplate();

        TextsScript texts = Ui("Texts", canvas).AddComponent<TextsScript>();
        texts.money = Text("Money", texts.transform);
        texts.level = Text("Level", texts.transform);
        TechBytes_Text techBytes = Ui("TechBytes", canvas).AddComponent<TechBytes_Text>();
        techBytes.TechBytes = Text("Text", techBytes.transform);

        // The side menu with the scene buttons; a click off the menu button hides it.
        GameObject side = Ui("Side Menu", canvas, 100, 600, 200, 100);
        Change_Scene_Button scene = side.AddComponent<Change_Scene_Button>();
        MakeButton("Play", side.transform, "Play").onClick.AddPersistentListener(scene, "Change_Scene_Save", "Game");
        MakeButton("Quit", side.transform, "Quit").onClick.AddPersistentListener(scene, "Quit");
        // The Menu Button gets the "Activate" tag and has no click listener. It sits at (60, 690),
        // where Program's second left click lands.
        MakeButton("Menu Button", canvas, "Menu", 60, 690).gameObject.tag = "Activate";
        // HideMenu is placed on the canvas and is given the side menu that it shows or hides.
        canvas.gameObject.AddComponent<HideMenu>().menu = side;

        // The view: the camera circles the spinning ball.
        GameObject ball = new GameObject("Ball");
        ball.AddComponent<Ball_Spin>().rotation = new Vector3(0, 90, 0);
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        CameraOrbit orbit = camera.AddComponent<CameraOrbit>();
        orbit.target = ball.transform;
        // The camera orbits the ball with an xRot of -20.
        orbit.xRot = -20;
    }
}
