// The stand-in engine's frame loop, driven by the host in example/ (Unity has no such class): scene
// loads, messages found by name, Start and Update, coroutines, Invoke, 2D motion and triggers,
// camera visibility and Destroy at the end of the frame. SceneManager stands in for Unity's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(Collider2D, Collider2D)> overlaps = new HashSet<(Collider2D, Collider2D)>();
        static List<Touch> nextTouches = new List<Touch>();
        static bool loading;
        static int frame;
        internal static string sceneToLoad;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public int frame;
            public bool done;
        }

        // The live objects of the scene that are active.
        public static IEnumerable<GameObject> Objects => scene.Where(g => !g.destroyed && g.activeInHierarchy).ToList();

        public static void RegisterScene(string name, Action build)
        {
            builders[name] = build;
        }

        // Takes the scene objects out of play: prefabs get no messages and are not found.
        public static void Prefab(GameObject root)
        {
            scene.Remove(root);
            foreach (Transform child in root.transform.children)
            {
                Prefab(child.gameObject);
            }
        }

        public static void Tap()
        {
            nextTouches.Add(new Touch { phase = TouchPhase.Began });
        }

        // A new start on a new device: no scene, nothing saved, time at zero.
        public static void Reset()
        {
            PlayerPrefs.DeleteAll();
            scene.ForEach(g => g.destroyed = true);
            scene.Clear();
            invokes.Clear();
            routines.Clear();
            overlaps.Clear();
            nextTouches.Clear();
            sceneToLoad = null;
            Time.time = 0;
            Time.timeScale = 1;
        }

        public static void Frame()
        {
            frame++;
            if (sceneToLoad != null)
            {
                Load();
            }
            Input.touches = nextTouches;
            nextTouches = new List<Touch>();
            Time.deltaTime = Time.timeScale / 60f;
            Time.time += Time.deltaTime;

            Physics();
            foreach (MonoBehaviour mb in Behaviours().Where(b => !b.started))
            {
                mb.started = true;
                Call(mb, "Start");
            }
            foreach (MonoBehaviour mb in Behaviours().Where(b => b.started))
            {
                Call(mb, "Update");
            }
            foreach (var invoke in invokes.Where(i => i.due <= Time.time).ToList())
            {
                invokes.Remove(invoke);
                if (!invoke.owner.Dead)
                {
                    Call(invoke.owner, invoke.method);
                }
            }
            foreach (Routine r in routines.ToList())
            {
                if (!r.done && r.frame < frame && !r.owner.Dead && r.owner.gameObject.activeInHierarchy)
                {
                    // A coroutine resumes once every frame, whatever it yields. Unity would hold
                    // it for a WaitForSeconds or until a yielded coroutine ends.
                    r.done = !r.steps.MoveNext();
                }
            }
            routines.RemoveAll(r => r.done || r.owner.Dead);
            Visibility();
            foreach (GameObject g in scene.Where(g => g.dying).ToList())
            {
                Remove(g);
            }
        }

        static void Load()
        {
            foreach (GameObject g in scene.ToList())
            {
                Remove(g);
            }
            invokes.Clear();
            routines.Clear();
            overlaps.Clear();
            loading = true;
            builders[sceneToLoad]();
            sceneToLoad = null;
            loading = false;
            // The wiring is in place before the first Awake, as in a loaded scene.
            foreach (GameObject g in scene.Where(g => g.activeInHierarchy).ToList())
            {
                Wake(g, false);
            }
        }

        static List<MonoBehaviour> Behaviours()
        {
            return Live<MonoBehaviour>().Where(b => b.awoken).ToList();
        }

        static IEnumerable<T> Live<T>()
        {
            return Objects.Where(g => !g.dying).SelectMany(g => g.components.OfType<T>()).ToList();
        }

        static void Wake(GameObject g, bool children)
        {
            foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
            {
                bool first = !mb.awoken;
                if (first)
                {
                    mb.awoken = true;
                    Call(mb, "Awake");
                }
                // At a load, a script that an earlier Awake already woke is not enabled twice.
                if (first || children)
                {
                    Call(mb, "OnEnable");
                }
            }
            foreach (Transform child in children ? g.transform.children.ToList() : new List<Transform>())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    Wake(child.gameObject, true);
                }
            }
        }

        internal static void ActiveChanged(GameObject g)
        {
            if (loading || !scene.Contains(g))
            {
                return;
            }
            if (g.activeInHierarchy)
            {
                Wake(g, true);
            }
            else
            {
                routines.ForEach(r => r.done |= !r.owner.gameObject.activeInHierarchy);
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
        {
            Routine r = new Routine { owner = owner, steps = steps, frame = frame };
            routines.Add(r);
            r.done |= !steps.MoveNext();
        }

        internal static void Call(MonoBehaviour mb, string name, object argument = null)
        {
            if (!methods.TryGetValue((mb.GetType(), name), out MethodInfo m))
            {
                m = mb.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[(mb.GetType(), name)] = m;
            }
            m?.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { argument }, null);
        }

        static void Send(GameObject g, string name, object argument = null)
        {
            foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
            {
                Call(mb, name, argument);
            }
        }

        // Copies the tree with its components; references inside the tree point to the copies.
        internal static GameObject Instantiate(GameObject original, Vector3 position)
        {
            var copies = new Dictionary<Object, Object>();
            GameObject root = Copy(original, copies);
            foreach (var pair in copies.Where(p => p.Key is Component))
            {
                for (Type t = pair.Key.GetType(); t != typeof(Object); t = t.BaseType)
                {
                    // Every field without NonSerialized is copied, private ones included. Unity
                    // copies only public or SerializeField fields, so private state would reset
                    // there.
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => !f.IsDefined(typeof(NonSerializedAttribute), false)))
                    {
                        object value = f.GetValue(pair.Key);
                        f.SetValue(pair.Value, value is Object o && copies.TryGetValue(o, out Object copy) ? copy : value);
                    }
                }
            }
            root.transform.position = position;
            if (!loading && root.activeInHierarchy)
            {
                Wake(root, true);
            }
            return root;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> copies)
        {
            GameObject g = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            copies[original] = g;
            foreach (Component c in original.components)
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType());
                g.Attach(copy);
                copies[c] = copy;
            }
            foreach (Transform child in original.transform.children)
            {
                Copy(child.gameObject, copies).transform.Link(g.transform);
            }
            return g;
        }

        static void Remove(GameObject g)
        {
            foreach (Transform child in g.transform.children.ToList())
            {
                Remove(child.gameObject);
            }
            Renderer r = g.GetComponent<Renderer>();
            if (!g.destroyed && r != null && r.isVisible)
            {
                r.isVisible = false;
                Send(g, "OnBecameInvisible");
            }
            g.destroyed = true;
            g.transform.parent?.children.Remove(g.transform);
            scene.Remove(g);
        }

        static void Physics()
        {
            foreach (Rigidbody2D rb in Live<Rigidbody2D>())
            {
                rb.transform.position += (Vector3)rb.velocity * Time.deltaTime;
            }
            // Only circle colliders are tested, their radius is not scaled by the transform, and
            // every overlap counts as a trigger even with no isTrigger and no Rigidbody2D. No
            // OnTriggerStay2D or OnTriggerExit2D is ever sent, unlike Unity.
            List<CircleCollider2D> colliders = Live<CircleCollider2D>().ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    CircleCollider2D a = colliders[i], b = colliders[j];
                    if ((a.transform.position - b.transform.position).magnitude < a.radius + b.radius)
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach (var (a, b) in now.Where(p => !overlaps.Contains(p)))
            {
                if (!a.gameObject.dying && !b.gameObject.dying)
                {
                    Send(a.gameObject, "OnTriggerEnter2D", b);
                    Send(b.gameObject, "OnTriggerEnter2D", a);
                }
            }
            overlaps = now;
        }

        static void Visibility()
        {
            Camera cam = Camera.main;
            foreach (Renderer r in Live<Renderer>())
            {
                // Only the renderer's position is tested against the view rectangle. Unity uses
                // the renderer's bounds and counts any camera, the Scene view included.
                bool seen = cam != null && cam.Sees(r.transform.position);
                if (seen != r.isVisible)
                {
                    r.isVisible = seen;
                    Send(r.gameObject, seen ? "OnBecameVisible" : "OnBecameInvisible");
                }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Takes effect at the start of the next frame.
        public static void LoadScene(string sceneName)
        {
            Engine.sceneToLoad = sceneName;
        }
    }
}
