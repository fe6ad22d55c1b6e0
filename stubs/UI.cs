// Stands in for Unity's UI, TextMeshPro, events, event system, rendering enums, editor and the
// asset types the game's scripts name. Nothing is drawn: the components hold what a screen would show.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class Texture2D : Object { }
    public class Gradient { }

    namespace Events
    {
        public delegate void UnityAction();

        /// <summary>Listeners added in code, and persistent ones (a target, a method name and its
        /// arguments) as a scene or prefab stores them; a copy of a prefab calls its own copies.</summary>
        public abstract class UnityEventBase
        {
            internal List<(Object target, string method, object[] args)> persistent = new List<(Object, string, object[])>();

            public void AddPersistentListener(Object target, string methodName, params object[] args) =>
                persistent.Add((target, methodName, args));

            internal UnityEventBase CopyFor(Dictionary<Object, Object> map)
            {
                UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType());
                foreach (var p in persistent)
                    copy.persistent.Add((map.TryGetValue(p.target, out Object t) ? t : p.target, p.method, p.args));
                return copy;
            }

            protected void CallPersistent()
            {
                foreach (var p in persistent.ToArray())
                    p.target.GetType().GetMethod(p.method, p.args.Select(a => a.GetType()).ToArray()).Invoke(p.target, p.args);
            }
        }

        public class UnityEvent : UnityEventBase
        {
            readonly List<UnityAction> listeners = new List<UnityAction>();
            public void AddListener(UnityAction call) => listeners.Add(call);
            public void Invoke() { CallPersistent(); foreach (UnityAction a in listeners.ToArray()) a(); }
        }

        public class UnityEvent<T0> : UnityEventBase
        {
            public void Invoke(T0 arg0) => CallPersistent();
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
