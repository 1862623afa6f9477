// Stand-in of the Unity engine, not Unity's code: Object, Component, MonoBehaviour, GameObject and
// the field attributes, with only the members the game's scripts and the host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object. A destroyed object equals null and tests false.
    /// </summary>
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; } = "";

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (!a && !b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Copies the object with its components and children to the root of the scene; the copy
        /// gets Awake at once.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            var clone = original.Clone(null);
            clone.name = original.name + "(Clone)";
            GameObject.Wake(clone.Descendants());
            return clone;
        }

        public static void Destroy(GameObject obj)
        {
            obj.transform.parent?.children.Remove(obj.transform);
            foreach (var go in obj.Descendants().ToList())
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
                GameObject.all.Remove(go);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() =>
            gameObject.Descendants().SelectMany(g => g.components.OfType<T>()).FirstOrDefault();

        public T[] GetComponentsInChildren<T>() =>
            gameObject.Descendants().SelectMany(g => g.components.OfType<T>()).ToArray();

        internal Component Copy() => (Component) MemberwiseClone();
    }

    /// <summary>
    /// A script. The player loop calls its Awake, Start and Update by name; an exception is logged
    /// and the frame goes on.
    /// </summary>
    public class MonoBehaviour : Component
    {
        internal bool awoken, started;
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines =
            new List<(MonoBehaviour owner, IEnumerator routine)>();

        /// <summary>
        /// Runs the routine up to its first yield now, then one step a frame after Update.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
                coroutines.Add((this, routine));
        }

        public static void print(object message) => Debug.Log(message);

        internal void Call(string method)
        {
            try
            {
                GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                    Type.EmptyTypes)?.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }

    public sealed class GameObject : Object
    {
        /// <summary>Every object of the loaded scene, in the order it was made.</summary>
        internal static readonly List<GameObject> all = new List<GameObject>();
        /// <summary>True while a scene is built: its components wait for Awake until it is whole.</summary>
        internal static bool loading;

        internal readonly List<Component> components = new List<Component>();

        public string tag = "Untagged";
        public int    layer;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            all.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (!loading)
                Wake(Descendants());
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value && !loading)
                Wake(Descendants());
        }

        public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            all.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

        internal IEnumerable<GameObject> Descendants() =>
            new[] {this}.Concat(transform.children.ToList().SelectMany(c => c.gameObject.Descendants()));

        /// <summary>Calls Awake once on each script of the active objects among these.</summary>
        internal static void Wake(IEnumerable<GameObject> objects)
        {
            foreach (var script in ActiveComponents<MonoBehaviour>(objects).Where(m => !m.awoken).ToList())
            {
                script.awoken = true;
                script.Call("Awake");
            }
        }

        /// <summary>The components of type T on the active objects among these.</summary>
        internal static IEnumerable<T> ActiveComponents<T>(IEnumerable<GameObject> objects) =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>();

        internal GameObject Clone(Transform parent)
        {
            var copy = new GameObject(name) {tag = tag, layer = layer, activeSelf = activeSelf};
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = parent == null ? transform.position : transform.localPosition;
            copy.transform.localRotation = parent == null ? transform.rotation : transform.localRotation;
            foreach (var component in components.Skip(1))
            {
                var clone = component.Copy();
                clone.gameObject = copy;
                if (clone is MonoBehaviour script)
                    script.awoken = script.started = false;
                copy.components.Add(clone);
            }

            foreach (var child in transform.children)
                child.gameObject.Clone(copy.transform);
            return copy;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}
