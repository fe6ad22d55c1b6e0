// Stands in for Unity's UI, TextMeshPro, events, event system, rendering enums, editor and the
// asset types the game's scripts name. Nothing is drawn: the components hold what a screen would show.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class Texture2D : Object { }
    public class Gradient { }

    namespace Events
    {
        public delegate void UnityAction();
        public delegate void UnityAction<T0>(T0 arg0);

        public class UnityEvent
        {
            readonly List<UnityAction> listeners = new List<UnityAction>();
            public void AddListener(UnityAction call) => listeners.Add(call);
            public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
        }

        public class UnityEvent<T0>
        {
            readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
            public void AddListener(UnityAction<T0> call) => listeners.Add(call);
            public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0); }
        }
    }

    namespace UI
    {
        public class Image : MonoBehaviour
        {
            public Color color = Color.white;
            public Sprite sprite;
        }

        public class Button : MonoBehaviour
        {
            public class ButtonClickedEvent : UnityEvent { }
            public bool interactable = true;
            public ButtonClickedEvent onClick = new ButtonClickedEvent();
        }

        public class Toggle : MonoBehaviour
        {
            public class ToggleEvent : UnityEvent<bool> { }
            bool on;
            public bool interactable = true;
            public ToggleEvent onValueChanged = new ToggleEvent();

            // A change raises onValueChanged, as in Unity.
            public bool isOn
            {
                get => on;
                set
                {
                    if (on == value)
                        return;
                    on = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        public class HorizontalOrVerticalLayoutGroup : MonoBehaviour
        {
            public float spacing;
        }

        public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
        public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    }

    namespace EventSystems
    {
        public class EventSystem : MonoBehaviour
        {
            public static EventSystem current { get; private set; }

            void OnEnable() => current = this;

            // The active UI objects whose rect, around their position, holds the pointer.
            public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
            {
                foreach (GameObject go in Engine.objects)
                    if (!go.destroyed && go.activeInHierarchy && go.transform is RectTransform r)
                    {
                        Vector3 p = r.position;
                        Vector2 half = new Vector2(r.sizeDelta.x / 2, r.sizeDelta.y / 2);
                        if (Math.Abs(eventData.position.x - p.x) <= half.x && Math.Abs(eventData.position.y - p.y) <= half.y)
                            raycastResults.Add(new RaycastResult { gameObject = go });
                    }
            }
        }

        public class PointerEventData
        {
            public PointerEventData(EventSystem eventSystem) { }
            public Vector2 position { get; set; }
        }

        public struct RaycastResult
        {
            public GameObject gameObject { get; set; }
        }
    }

    namespace Rendering
    {
        public enum BlendMode { Zero, One, SrcAlpha, OneMinusSrcAlpha }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text = "";
        public UnityEngine.Color color = UnityEngine.Color.white;
    }
}

namespace UnityEditor
{
    // The editor does not run here; the namespace is declared for the scripts' using directives.
    public static class EditorApplication { }
}
