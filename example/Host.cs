// The host's hands and eyes: frames, clicks as the UI would pass them, and what the screen shows.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    public static void Frames(int n, float dt = 0.02f)
    {
        for (int i = 0; i < n; i++)
            Engine.Step(dt);
    }

    // A click reaches a button only when it is shown and interactable; the frame then runs.
    public static bool Click(Button button)
    {
        bool taken = button.interactable && button.gameObject.activeInHierarchy;
        if (taken)
            button.onClick.Invoke();
        Engine.Step();
        return taken;
    }

    public static void LeftClick(float x, float y)
    {
        Input.mousePosition = new Vector3(x, y, 0);
        LeftClick();
    }

    // A left click where the mouse is: pressed for one frame.
    public static void LeftClick()
    {
        Input.PressMouse(0);
        Engine.Step();
        Input.ReleaseMouse(0);
    }

    public static string Label(Transform t) => t.GetComponentsInChildren<TextMeshProUGUI>()[0].text;

    public static string Colour(Color c) =>
        c == Color.green ? "green" : c == Color.red ? "red" : c == Color.black ? "black" : c == Color.white ? "white" : c.ToString();

    public static string Show(Transform t) =>
        string.Join(" | ", t.GetComponentsInChildren<TextMeshProUGUI>().Select(x => x.text));
}
