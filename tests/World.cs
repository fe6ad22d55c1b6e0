using System.IO;
using UnityEngine;
using UnityEngine.UI;

// Starts the host's scenes afresh for a test: a new save folder, the game's statics reset.
public static class World
{
    static World() => Scenes.Register();

    public static string Menu(string saves = null)
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        Application.persistentDataPath = dir;
        if (saves != null)
            File.WriteAllText(Path.Combine(dir, "saves.dat"), saves);
        Static.all_missions = null;
        Static.active_missions = null;
        Static.TechBytes = 0;
        Missions.drones.Clear();
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f;
        UnityEngine.Random.InitState(7);
        Engine.Start("Menu");
        Scenes.Frames(2);
        return dir;
    }

    public static Transform Find(string name) => GameObject.Find(name).transform;
    public static Button Button(Transform t) => t.GetComponent<Button>();
    public static string Text(Transform t) => t.GetComponent<TMPro.TextMeshProUGUI>().text;
}
