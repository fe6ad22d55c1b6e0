// Stands in for Unity's physics, rendering components and camera: box colliders of their
// object's world scale (rotation ignored), rigidbodies moved in fixed steps, contacts with push-out,
// overlap and ray queries; renderers keep their settings; a camera casts rays through the screen.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unity's ForceMode also has Acceleration and Impulse. Only these two exist here, so code
    /// naming the others does not compile against this stub.
    /// </summary>
    public enum ForceMode { Force, VelocityChange }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() is Rigidbody rb)
                        return rb;
                return null;
            }
        }

        internal Vector3 min => transform.position - Half;
        internal Vector3 max => transform.position + Half;
        /// <summary>
        /// The box is one unit on each side before scaling and is centred on the object. Unity's
        /// BoxCollider also has its own size and center, which this stub lacks.
        /// </summary>
        Vector3 Half
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) / 2;
            }
        }
    }

    public class BoxCollider : Collider { }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool useGravity { get; set; } = true;
        /// <summary>
        /// Stored only: bodies here never sleep, whereas Unity puts a slow rigidbody to sleep below
        /// this energy.
        /// </summary>
        public float sleepThreshold { get; set; } = 0.005f;

        // Force: divided by mass, over one fixed step. VelocityChange: added as it is.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) =>
            velocity += mode == ForceMode.Force ? force / mass * Time.fixedDeltaTime : force;

        public void MoveRotation(Quaternion rot) => transform.rotation = rot;
    }

    public class Collision
    {
        public Collider collider { get; }
        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
        public Vector3 relativeVelocity { get; }

        internal Collision(Collider other, Vector3 relativeVelocity)
        {
            collider = other;
            gameObject = other.attachedRigidbody ? other.attachedRigidbody.gameObject : other.gameObject;
            this.relativeVelocity = relativeVelocity;
        }
    }

    public struct RaycastHit
    {
        public Transform transform { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public struct Ray
    {
        Vector3 dir;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
        public Vector3 origin { get; set; }
        public Vector3 direction { get => dir; set => dir = value.normalized; }
    }

    public static class Physics
    {
        static readonly bool[,] ignored = new bool[32, 32];
        internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) =>
            ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;

        static IEnumerable<Collider> Live() => Engine.objects
            .Where(g => !g.destroyed && g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<Collider>()).ToList();

        public static Collider[] OverlapSphere(Vector3 position, float radius) => Live().Where(c =>
        {
            Vector3 lo = c.min, hi = c.max;
            Vector3 p = new Vector3(Mathf.Clamp(position.x, lo.x, hi.x), Mathf.Clamp(position.y, lo.y, hi.y), Mathf.Clamp(position.z, lo.z, hi.z));
            return (p - position).magnitude <= radius;
        }).ToArray();

        /// <summary>Every collider the ray enters within maxDistance, in no set order (as in Unity);
        /// triggers included.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 o = ray.origin, d = ray.direction;
            foreach (Collider c in Live())
            {
                float near = 0, far = maxDistance;
                Vector3 lo = c.min, hi = c.max;
                bool miss = false;
                for (int a = 0; a < 3 && !miss; a++)
                {
                    float oa = o[a], da = d[a], la = lo[a], ha = hi[a];
                    if (Math.Abs(da) < 1e-8f)
                        miss = oa < la || oa > ha;
                    else
                    {
                        float t1 = (la - oa) / da, t2 = (ha - oa) / da;
                        near = Math.Max(near, Math.Min(t1, t2));
                        far = Math.Min(far, Math.Max(t1, t2));
                        miss = near > far;
                    }
                }
                bool inside = o.x > lo.x && o.x < hi.x && o.y > lo.y && o.y < hi.y && o.z > lo.z && o.z < hi.z;
                if (!miss && !inside)
                    hits.Add(new RaycastHit { transform = c.transform, point = o + d * near, distance = near });
            }
            return hits.ToArray();
        }

        /// <summary>One fixed step: bodies move, then each touching pair with a body on one side is
        /// pushed apart and told (OnTriggerEnter, OnCollisionEnter, OnCollisionStay).</summary>
        internal static void Simulate(float dt)
        {
            List<Collider> all = Live().ToList();
            foreach (Rigidbody rb in all.Select(c => c.attachedRigidbody).Where(rb => rb != null).Distinct())
            {
                if (rb.useGravity)
                    rb.velocity += new Vector3(0, -9.81f, 0) * dt;
                rb.transform.position += rb.velocity * dt;
            }

            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            Rigidbody[] bodies = all.Select(c => c.attachedRigidbody).ToArray();
            Vector3[] mins = all.Select(c => c.min).ToArray(), maxs = all.Select(c => c.max).ToArray();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = bodies[i], rbB = bodies[j];
                    if ((ra == null && rbB == null) || ra == rbB || ignored[a.gameObject.layer, b.gameObject.layer])
                        continue;
                    Vector3 lo = new Vector3(Math.Max(mins[i].x, mins[j].x), Math.Max(mins[i].y, mins[j].y), Math.Max(mins[i].z, mins[j].z));
                    Vector3 hi = new Vector3(Math.Min(maxs[i].x, maxs[j].x), Math.Min(maxs[i].y, maxs[j].y), Math.Min(maxs[i].z, maxs[j].z));
                    if (hi.x <= lo.x || hi.y <= lo.y || hi.z <= lo.z)
                        continue;
                    var key = a.id < b.id ? (a, b) : (b, a);
                    now.Add(key);
                    bool begun = !contacts.Contains(key);
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (begun)
                        {
                            Tell(a, "OnTriggerEnter", b);
                            Tell(b, "OnTriggerEnter", a);
                        }
                        continue;
                    }
                    Vector3 va = ra ? ra.velocity : Vector3.zero, vb = rbB ? rbB.velocity : Vector3.zero;
                    Separate(a, ra, b, rbB, hi - lo);
                    (mins[i], maxs[i], mins[j], maxs[j]) = (a.min, a.max, b.min, b.max);
                    string message = begun ? "OnCollisionEnter" : "OnCollisionStay";
                    Tell(a, message, new Collision(b, va - vb));
                    Tell(b, message, new Collision(a, vb - va));
                }
            // Pairs that stop touching just drop out of the set. No OnTriggerStay, OnTriggerExit
            // or OnCollisionExit is ever sent, unlike Unity, which sends all three.
            contacts.Clear();
            contacts.UnionWith(now);
        }

        // Moves the body (or both, half each) out along the shallowest axis; velocity along that
        // axis becomes the pair's common one, or 0 against a collider without a body.
        static void Separate(Collider a, Rigidbody ra, Collider b, Rigidbody rb, Vector3 depth)
        {
            bool freeA = ra, freeB = rb;
            int axis = depth.x <= depth.y && depth.x <= depth.z ? 0 : depth.y <= depth.z ? 1 : 2;
            Vector3 n = axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward;
            float push = Vector3.Dot(depth, n);
            if (Vector3.Dot(a.transform.position - b.transform.position, n) < 0)
                n = -n;
            float share = freeA && freeB ? 0.5f : 1f;
            float common = freeA && freeB ? (ra.mass * Vector3.Dot(ra.velocity, n) + rb.mass * Vector3.Dot(rb.velocity, n)) / (ra.mass + rb.mass) : 0;
            if (freeA)
            {
                ra.transform.position += n * push * share;
                float v = Vector3.Dot(ra.velocity, n);
                if (v < common || freeB)
                    ra.velocity += n * (common - v);
            }
            if (freeB)
            {
                rb.transform.position -= n * push * share;
                float v = Vector3.Dot(rb.velocity, n);
                if (v > common || freeA)
                    rb.velocity += n * (common - v);
            }
        }

        // Messages go to the collider's object and to its rigidbody's object.
        static void Tell(Collider c, string message, object arg)
        {
            Engine.SendAll(c.gameObject, message, arg);
            Rigidbody rb = c.attachedRigidbody;
            if (rb && rb.gameObject != c.gameObject)
                Engine.SendAll(rb.gameObject, message, arg);
        }
    }

    public class Material
    {
        readonly Dictionary<string, object> settings = new Dictionary<string, object>();
        readonly HashSet<string> keywords = new HashSet<string>();

        public Color color { get => settings.TryGetValue("_Color", out object c) ? (Color)c : Color.white; set => settings["_Color"] = value; }
        public int renderQueue { get; set; } = -1;

        public void SetColor(string name, Color value) => settings[name] = value;
        public void SetOverrideTag(string tag, string value) => settings["tag:" + tag] = value;
        public void SetInt(string name, int value) => settings[name] = value;
        public void SetFloat(string name, float value) => settings[name] = value;
        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);

        internal Material Copy()
        {
            Material m = new Material { renderQueue = renderQueue };
            foreach (var s in settings)
                m.settings[s.Key] = s.Value;
            m.keywords.UnionWith(keywords);
            return m;
        }
    }

    public class Renderer : Component
    {
        Material own;
        /// <summary>
        /// A blank material is made on first use. Unity's material getter instead copies the
        /// renderer's shared material.
        /// </summary>
        public Material material => own ??= new Material();

        internal override Component CloneFor(GameObject owner)
        {
            Renderer r = (Renderer)base.CloneFor(owner);
            r.own = own?.Copy();
            return r;
        }
    }

    public class LineRenderer : Renderer
    {
        /// <summary>
        /// Always two points, with no positionCount, so an index past 1 throws. Unity's
        /// LineRenderer length is set by positionCount.
        /// </summary>
        Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) => positions[index] = position;

        internal override Component CloneFor(GameObject owner)
        {
            LineRenderer l = (LineRenderer)base.CloneFor(owner);
            l.positions = (Vector3[])positions.Clone();
            return l;
        }
    }

    public class ParticleSystem : Component
    {
        bool emitting = true;

        public EmissionModule emission => new EmissionModule(this);
        public MainModule main => new MainModule();

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem s) { system = s; }
            public bool enabled { get => system.emitting; set => system.emitting = value; }
        }

        // Every system here lasts a second.
        public struct MainModule
        {
            public float duration => 1f;
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Fixed and read-only here. Unity's camera field of view also starts at 60 but can be set.
        /// </summary>
        public float fieldOfView => 60f;

        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera") is GameObject g && g.GetComponent<Camera>() is Camera c && c.enabled ? c : null;

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float t = MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            Vector3 local = new Vector3((2 * pos.x / Screen.width - 1) * t * Screen.width / Screen.height, (2 * pos.y / Screen.height - 1) * t, 1);
            return new Ray(transform.position, transform.rotation * local);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float t = MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            Vector3 local = transform.rotation.inverse * (position - transform.position);
            return new Vector3((local.x / local.z / t * Screen.height / Screen.width + 1) * Screen.width / 2,
                (local.y / local.z / t + 1) * Screen.height / 2, local.z);
        }
    }

    public enum KeyCode { Space, Escape, A, D, S, T, W, LeftShift, LeftControl }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
        static readonly bool[] mouseHeld = new bool[3], mousePressed = new bool[3];
        static readonly Dictionary<string, float> mouseAxes = new Dictionary<string, float>
            { ["Mouse X"] = 0, ["Mouse Y"] = 0, ["Mouse ScrollWheel"] = 0 };

        public static Vector3 mousePosition { get; set; }

        // The host's hands: keys, buttons and this frame's mouse movement and scroll.
        public static void Press(KeyCode key) { if (held.Add(key)) pressed.Add(key); }
        public static void Release(KeyCode key) => held.Remove(key);
        public static void PressMouse(int button) { mousePressed[button] = !mouseHeld[button]; mouseHeld[button] = true; }
        public static void ReleaseMouse(int button) => mouseHeld[button] = false;
        public static void SetAxis(string axisName, float value) => mouseAxes[axisName] = value;

        internal static void EndFrame()
        {
            pressed.Clear();
            Array.Clear(mousePressed);
            foreach (string axis in mouseAxes.Keys.ToArray())
                mouseAxes[axis] = 0;
        }

        /// <summary>
        /// Names are parsed as enum names, ignoring case. So "a" and "leftshift" work, but Unity's
        /// own key names such as "left shift" throw here.
        /// </summary>
        static KeyCode Key(string name) => Enum.TryParse(name, true, out KeyCode k) ? k : throw new ArgumentException("Input Key named: " + name + " is unknown");

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKey(string name) => GetKey(Key(name));
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
        public static bool GetKeyDown(string name) => GetKeyDown(Key(name));
        public static bool GetMouseButtonDown(int button) => mousePressed[button];

        public static bool GetButton(string buttonName) =>
            buttonName == "Fire2" ? mouseHeld[1] : throw new ArgumentException("Input Button " + buttonName + " is not setup.");

        // Horizontal and Vertical come from A/D and S/W; the mouse axes from the host.
        public static float GetAxis(string axisName)
        {
            // Gives raw -1, 0 or 1 from the letter keys only. Unity's GetAxis eases toward the
            // value and by default also reads the arrow keys.
            if (axisName == "Horizontal")
                return (GetKey(KeyCode.D) ? 1 : 0) - (GetKey(KeyCode.A) ? 1 : 0);
            if (axisName == "Vertical")
                return (GetKey(KeyCode.W) ? 1 : 0) - (GetKey(KeyCode.S) ? 1 : 0);
            return mouseAxes.TryGetValue(axisName, out float v) ? v : throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }
    }
}
