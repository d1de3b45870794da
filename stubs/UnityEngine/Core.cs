// Stand-in for the engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform): the members the scripts call, and a Transform
// whose parent carries it. Not the engine: no rendering, no serialisation, no editor.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Only tests for null here; Unity's conversion also gives false for an object that has
        /// been destroyed.
        /// </summary>
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null);

        public static T FindObjectOfType<T>() where T : Object =>
            Player.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            transform = Attach(new Transform());
            Player.objects.Add(this);
        }

        public bool activeInHierarchy =>
            activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public static GameObject Find(string name) =>
            Player.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>A RectTransform takes the place of the Transform, as on a UI object.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = Attach(new T());
            if (component is Transform replacement)
            {
                replacement.parent = transform.parent;
                replacement.localPosition = transform.localPosition;
                replacement.localRotation = transform.localRotation;
                components.Remove(transform);
                transform = replacement;
            }
            return component;
        }

        public void SetActive(bool value) => activeSelf = value;

        private T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            component.name = name;
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
        internal bool awoken, started;
    }

    public class Coroutine
    {
        internal Coroutine(IEnumerator routine) { this.routine = routine; }
        internal readonly IEnumerator routine;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Runs the routine from Player's one list, not tied to this object, so it keeps running
        /// after the object is deactivated; Unity stops a behaviour's coroutines when its
        /// GameObject is deactivated.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Player.StartCoroutine(routine);
    }

    /// <summary>
    /// Reparenting keeps the local values here, so the object moves with its new parent; Unity's
    /// parent setter keeps the world position instead. There is no scale, so position ignores any
    /// parent scaling.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;

        /// <summary>Setting it keeps the local position and rotation.</summary>
        public Transform parent { get; set; }

        public Quaternion rotation => parent == null ? localRotation : parent.rotation * localRotation;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 anchoredPosition;
        private Vector2 size;

        public Rect rect => new Rect(-size.x / 2, -size.y / 2, size.x, size.y);

        public void SetSizeWithCurrentAnchors(Axis axis, float value)
        {
            if (axis == Axis.Horizontal) size.x = value; else size.y = value;
        }
    }
}
