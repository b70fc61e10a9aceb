// Stand-in for the game engine's core: scene objects, components, the frame loop, coroutines and
// trigger messages. Not the engine: only what the game's scripts call and a host needs to play.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute
    {
    }

    public static class Engine
    {
        public const float Step = 0.02f;
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static readonly List<Action> scenes = new List<Action>();
        public static double time;
        internal static float delta;
        internal static int pendingScene = -1;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double at;
        }

        static readonly List<Routine> routines = new List<Routine>();
        static HashSet<(Collider, Collider)> pairs = new HashSet<(Collider, Collider)>();

        // Clears the scene and builds scene index from the builders the host registered.
        public static void Load(int index)
        {
            objects.Clear();
            routines.Clear();
            pairs.Clear();
            pendingScene = -1;
            scenes[index]();
        }

        // One frame of Step seconds of game time, scaled by Time.timeScale.
        public static void Frame()
        {
            delta = Step * Time.timeScale;
            time += delta;
            var scripts = All<MonoBehaviour>();
            foreach (var s in scripts)
            {
                // Start is the only message sent when a script first runs. Unlike Unity, this stub
                // never sends Awake or OnEnable, and SetActive sends no OnEnable or OnDisable.
                if (!s.started && s.enabled && s.gameObject.activeInHierarchy)
                {
                    s.started = true;
                    Send(s, "Start");
                }
            }
            // FixedUpdate runs exactly once per frame while time moves, where Unity may run it
            // zero or several times per frame.
            if (delta > 0)
            {
                Each(scripts, "FixedUpdate");
            }
            Each(scripts, "Update");
            foreach (var r in routines.ToArray())
            {
                if (!r.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(r);
                }
                else if (r.at <= time + 1e-6)
                {
                    Resume(r);
                }
            }
            Simulate();
            Input.down.Clear();
            if (pendingScene >= 0)
            {
                Load(pendingScene);
            }
        }

        // Calls a script's message by name, private ones included; an exception is printed and play goes on.
        public static void Send(MonoBehaviour script, string message, params object[] args)
        {
            try
            {
                script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, args);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        internal static List<T> All<T>()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<T>()).ToList();
        }

        static void Each(List<MonoBehaviour> scripts, string message)
        {
            foreach (var s in scripts)
            {
                if (s.started && s.enabled && s.gameObject.activeInHierarchy)
                {
                    Send(s, message);
                }
            }
        }

        internal static void Start(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Resume(r);
        }

        static void Resume(Routine r)
        {
            try
            {
                if (r.body.MoveNext())
                {
                    // Any yield other than WaitForSeconds sets at to the current time. A routine
                    // started in Start or Update therefore resumes again later in the same frame,
                    // unlike Unity, where yield return null waits for the next frame.
                    r.at = time + ((r.body.Current as WaitForSeconds)?.seconds ?? 0);
                    return;
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
            routines.Remove(r);
        }

        static bool Live(Collider c)
        {
            return c.enabled && c.gameObject.activeInHierarchy;
        }

        static float Radius(Collider c)
        {
            return c.transform.localScale.x / 2;
        }

        static void Tell(Collider self, Collider other, string message)
        {
            foreach (var s in self.gameObject.GetComponents<MonoBehaviour>())
            {
                Send(s, message, other);
            }
        }

        // Moves free rigidbodies, then sends trigger messages where sphere colliders begin or end to overlap.
        static void Simulate()
        {
            foreach (var b in All<Rigidbody>().Where(b => !b.isKinematic))
            {
                if (b.useGravity)
                {
                    b.velocity += new Vector3(0, -9.81f * delta, 0);
                }
                b.transform.position += b.velocity * delta;
            }
            var cs = All<Collider>().Where(Live).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cs.Count; i++)
            {
                for (int j = i + 1; j < cs.Count; j++)
                {
                    Collider a = cs[i], b = cs[j];
                    // Any pair in which one collider is a trigger meets by sphere distance, with
                    // no Rigidbody needed. Unity sends trigger messages only when one of the two
                    // has a Rigidbody.
                    if ((a.isTrigger || b.isTrigger) && Live(a) && Live(b)
                        && Vector3.Distance(a.transform.position, b.transform.position) < Radius(a) + Radius(b))
                    {
                        now.Add((a, b));
                        if (!pairs.Contains((a, b)))
                        {
                            Tell(a, b, "OnTriggerEnter");
                            Tell(b, a, "OnTriggerEnter");
                        }
                    }
                }
            }
            foreach (var (a, b) in pairs.Where(p => !now.Contains(p) && Live(p.Item1) && Live(p.Item2)))
            {
                Tell(a, b, "OnTriggerExit");
                Tell(b, a, "OnTriggerExit");
            }
            pairs = now;
        }

        // A plain sphere cast: the nearest enabled collider the ray meets, skipping one it starts inside.
        internal static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = default;
            foreach (var c in All<Collider>().Where(Live))
            {
                Vector3 o = c.transform.position - ray.origin;
                float r = Radius(c), t = Vector3.Dot(o, ray.direction), d2 = Vector3.Dot(o, o) - t * t;
                if (Vector3.Dot(o, o) < r * r || t < 0 || d2 > r * r)
                {
                    continue;
                }
                float distance = t - MathF.Sqrt(r * r - d2);
                if (hit.transform == null || distance < hit.distance)
                {
                    hit = new RaycastHit { transform = c.transform, distance = distance };
                }
            }
            return hit.transform != null;
        }
    }

    public class Object
    {
        public string name;

        // Copies the object with its components and children; the copies start afresh.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = Copy(original, null);
            copy.name += "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            copy.transform.SetParent(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.localEulerAngles = original.transform.localEulerAngles;
            copy.transform.rotation = original.transform.rotation;
            foreach (var c in original.components.Where(c => !(c is Transform)))
            {
                copy.components.Add(c.CopyTo(copy));
            }
            foreach (var child in original.transform.children.ToArray())
            {
                Copy(child.gameObject, copy.transform);
            }
            return copy;
        }

        // Removes the object with its children from the scene at once.
        public static void Destroy(GameObject obj)
        {
            // Removal is immediate, unlike Unity, which destroys objects at the end of the frame.
            obj.transform.parent?.children.Remove(obj.transform);
            Remove(obj);
        }

        static void Remove(GameObject obj)
        {
            obj.destroyed = true;
            Engine.objects.Remove(obj);
            foreach (var child in obj.transform.children)
            {
                Remove(child.gameObject);
            }
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component CopyTo(GameObject owner)
        {
            // The copy is shallow: fields pointing at objects inside the original, such as a
            // prefab's own child, still point there. Unity remaps such references to the copy's
            // parts.
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            if (copy is MonoBehaviour script)
            {
                script.started = false;
            }
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        // Runs the body at once up to its first yield; it ends with its object's destruction or deactivation.
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Start(this, routine);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // Only positions follow the parent, by their offset; rotation and scale stay the object's own.
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 forward => new Vector3(2 * (rotation.x * rotation.z + rotation.w * rotation.y),
            2 * (rotation.y * rotation.z - rotation.w * rotation.x), 1 - 2 * (rotation.x * rotation.x + rotation.y * rotation.y));

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform p)
        {
            var world = position;
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            position = world;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            var e = localEulerAngles + new Vector3(xAngle, yAngle, zAngle);
            localEulerAngles = new Vector3((e.x % 360 + 360) % 360, (e.y % 360 + 360) % 360, (e.z % 360 + 360) % 360);
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
    }

    public enum KeyCode
    {
        E,
        Escape,
        Mouse1
    }

    // Keys the host presses count for the next frame; the cursor stays locked to the screen's centre.
    public static class Input
    {
        public static Vector3 mousePosition;
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static void Press(KeyCode key)
        {
            down.Add(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }
    }
}
