using System.IO;
using UnityEngine;
using UnityEngine.UI;

// Starts the host's scenes afresh for a test: a new save folder, the game's statics reset.
public static class World
{
    static World()
    {
        Scenes.Register();
        Engine.Scene("Empty", () => { });
        // log.cs writes to the desktop: a temporary home keeps it out of the real one.
        string home = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(Path.Combine(home, "Desktop"));
        System.Environment.SetEnvironmentVariable("HOME", home);
    }

    public static string Menu(string saves = null)
    {
        // The last test's scene goes first: a player's removal saves into the folder of its own run.
        Engine.Start("Empty");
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

    // The Menu, then the play button: the Game scene, after its first frames.
    public static GameObject Game(System.Action before = null)
    {
        Menu();
        before?.Invoke();
        UnityEngine.Random.InitState(11);
        Scenes.Click(Button(Find("Play")));
        Scenes.Frames(2);
        return GameObject.FindGameObjectWithTag("Player");
    }

    public static void Press(KeyCode key, int frames = 1)
    {
        Input.Press(key);
        Scenes.Frames(frames);
        Input.Release(key);
    }

    public static world_generator Generator => GameObject.Find("World").GetComponent<world_generator>();

    // A copy of one of the world's prefabs, placed as world_generator places them.
    public static GameObject Spawn(GameObject prefab, Vector3 position) => Object.Instantiate(prefab, position, Quaternion.identity);

    public static void AimAt(Vector3 position) => Input.mousePosition = Camera.main.WorldToScreenPoint(position);

    // The generated drones and platforms leave the scene quietly: no messages, no rewards.
    public static void Quiet()
    {
        foreach (Rewards drone in Object.FindObjectsOfType<Rewards>())
            drone.gameObject.SetActive(false);
        foreach (Values platform in Object.FindObjectsOfType<Values>())
            platform.gameObject.SetActive(false);
    }

    public static float Life(GameObject drone) => drone.GetComponent<Health>().GetHealth() + drone.GetComponent<Health>().GetShield();

    // The one active mission, of the given type.
    public static void OnlyMission(System.Type type, float target)
    {
        Static.active_missions.Clear();
        Static.active_missions.Add(new Static.Mission { mission_type = type, target = target });
    }

    public static void Research(int index, bool select = false)
    {
        Static.research[index].level = 1;
        Static.research[index].selected = select;
    }

    public static object Call(object target, string method, params object[] args) =>
        target.GetType().GetMethod(method, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(target, args);

    public static T Field<T>(object target, string field) =>
        (T)target.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(target);

    public static Transform Find(string name) => GameObject.Find(name).transform;
    public static Button Button(Transform t) => t.GetComponent<Button>();
    public static string Text(Transform t) => t.GetComponent<TMPro.TextMeshProUGUI>().text;
}
