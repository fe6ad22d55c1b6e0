// Stands in for Unity: objects, game objects, components, behaviours and transforms, with the
// lifetime rules that the game's scripts lean on (deferred Destroy, destroyed objects equal null).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;
        internal int id = ++lastId;
        internal static int lastId;

        public virtual string name { get => objectName; set => objectName = value; }

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) =>
            Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => id;

        public static GameObject Instantiate(GameObject original) => Engine.Clone(original, null, null);
        public static GameObject Instantiate(GameObject original, Transform parent) => Engine.Clone(original, parent, null);
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) =>
            Engine.Clone(original, null, (position, rotation));

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        // Takes effect at the end of the frame, or t seconds of scaled time later.
        public static void Destroy(Object obj, float t = 0f)
        {
            // Only a live GameObject is queued, so destroying a component or any other object does
            // nothing in this stub, unlike Unity, which removes the component.
            if (obj is GameObject go && Alive(go))
                Engine.destroys.Add((go, Time.time + t));
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute { }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;
        bool active = true;

        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform { get; }

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = Array.IndexOf(types, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            inScene = true;
            Engine.objects.Add(this);
            foreach (Type t in types)
                if (t != typeof(RectTransform))
                    AddComponent(t);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            if (value && activeInHierarchy && inScene && !Engine.loading)
                Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                Engine.starting.Add(mb);
                if (inScene && activeInHierarchy && !Engine.loading)
                    Engine.Awaken(mb);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t)
                    return t;
            return default;
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(found);
            return found.ToArray();
        }

        void Collect<T>(List<T> found)
        {
            if (!activeInHierarchy)
                return;
            foreach (Component c in components)
                if (c is T t)
                    found.Add(t);
            foreach (Transform child in transform.children)
                child.gameObject.Collect(found);
        }

        public static GameObject Find(string name) =>
            Engine.objects.Find(g => g.name == name && !g.destroyed && g.activeInHierarchy);

        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.objects.Find(g => g.tag == tag && !g.destroyed && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        // A copy for a clone of the object; what the stand-in owns and may change is copied too.
        internal virtual Component CloneFor(GameObject owner)
        {
            Component c = (Component)MemberwiseClone();
            c.gameObject = owner;
            c.id = ++lastId;
            return c;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal override Component CloneFor(GameObject owner)
        {
            MonoBehaviour mb = (MonoBehaviour)base.CloneFor(owner);
            mb.awoken = mb.started = false;
            return mb;
        }

        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Call(this, methodName, Time.time + time, 0));
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Call(this, methodName, Time.time + time, repeatRate));
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(c => c.target == this && c.method == methodName);
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        Quaternion rotationLocal = Quaternion.identity;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get => rotationLocal; set => rotationLocal = value.normalized; }

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// This stub matches the whole string against the names of direct children only, while
        /// Unity's Transform.Find reads a name with slashes as a path down the hierarchy.
        /// </summary>
        public Transform Find(string n) => children.Find(c => c.name == n);
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t != null; t = t.parentTransform)
                if (ReferenceEquals(t, p))
                    return true;
            return false;
        }

        internal Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition
                : parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, localPosition);
            set
            {
                if (parentTransform == null) { localPosition = value; return; }
                Vector3 s = parentTransform.lossyScale, v = parentTransform.rotation.inverse * (value - parentTransform.position);
                localPosition = new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
            }
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : parentTransform.rotation.inverse * value.normalized;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                position = pos;
                rotation = rot;
                localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
            if (p != null && !p.gameObject.inScene && gameObject.inScene)
                Engine.Unlist(gameObject);
        }

        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp) =>
            rotation = Quaternion.LookRotation(worldPosition - position, worldUp);

        public void Rotate(Vector3 eulers, Space relativeTo) => localRotation = localRotation * Quaternion.Euler(eulers);
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        public Vector2 anchoredPosition { get; set; }
        /// <summary>
        /// This stub always centres the rect on the transform's own point, while Unity places it by
        /// the pivot, which only starts at the centre.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }
}
