// Stand-in for Unity's Object, GameObject, Component and MonoBehaviour: only the members that src/
// and example/ call, written from those callers. Messages, coroutines and invokes run in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal virtual bool Dead => false;

        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b)
        {
            if ((object)a == null || (object)b == null)
            {
                return ((object)a == null || a.Dead) && ((object)b == null || b.Dead);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// The rotation argument is ignored and a copy keeps its template's angle; Unity's
        /// Instantiate applies the given rotation.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            return Engine.Instantiate(original, position);
        }

        /// <summary>
        /// Only GameObjects can be destroyed here, while Unity's Destroy takes any Object, a single
        /// component included.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            obj.dying = true;
        }
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        public Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        internal bool dying;
        internal bool destroyed;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.scene.Add(this);
        }

        internal override bool Dead => destroyed;

        internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public static GameObject Find(string name)
        {
            return Engine.Objects.FirstOrDefault(g => g.name == name);
        }

        // Adding a RectTransform replaces the Transform, as on a UI object.
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Attach(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            if (c is Transform t)
            {
                components.Remove(transform);
                transform = t;
            }
            components.Add(c);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Deactivating sends no OnDisable here and only stops coroutines. Unity calls OnDisable on
        /// each enabled script.
        /// </summary>
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy)
            {
                Engine.ActiveChanged(this);
            }
        }
    }

    public class Component : Object
    {
        [NonSerialized] public GameObject gameObject;

        public Transform transform => gameObject.transform;

        internal override bool Dead => gameObject.Dead;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add((this, methodName, Time.time + time));
        }
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform parent;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        float localAngle;

        float Angle => localAngle + (parent == null ? 0 : parent.Angle);

        /// <summary>
        /// Positions follow only the parents' angles, and localScale is never applied. Unity scales
        /// a child's offset by its parents' scale.
        /// </summary>
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + Rotate(localPosition, parent.Angle);
            set => localPosition = parent == null ? value : Rotate(value - parent.position, -parent.Angle);
        }

        public Vector3 eulerAngles
        {
            get => new Vector3(0, 0, (Angle % 360 + 360) % 360);
            set => localAngle = value.z - (parent == null ? 0 : parent.Angle);
        }

        // Keeps the world position and angle, as Unity's SetParent does by default.
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            float angle = Angle;
            Link(newParent);
            position = world;
            eulerAngles = new Vector3(0, 0, angle);
        }

        internal void Link(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        static Vector3 Rotate(Vector3 v, float degrees)
        {
            float r = degrees * Mathf.Deg2Rad;
            return new Vector3(v.x * Mathf.Cos(r) - v.y * Mathf.Sin(r), v.x * Mathf.Sin(r) + v.y * Mathf.Cos(r), v.z);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }
}
