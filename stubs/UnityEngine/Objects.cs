// A plain stand-in for the Unity engine's objects and components, written from the game's scripts:
// a flat list of live game objects, each with its components and a transform tree. No rendering and
// no physics.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // false once destroyed, as in Unity
        public static implicit operator bool(Object obj) => obj != null && !obj.destroyed;

        public static void DestroyImmediate(Object obj) => obj.Destroy();

        /// <summary>
        /// Unity also makes a destroyed object equal null under ==; this stub overloads no ==, so
        /// only the bool conversion shows it.
        /// </summary>
        internal virtual void Destroy() => destroyed = true;

        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.all.SelectMany(obj => obj.components.Prepend<Object>(obj)).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            all.Add(this);
            transform = AddComponent<Transform>();
        }

        public string tag { get; set; } = "Untagged";
        public Transform transform { get; }

        public static GameObject FindWithTag(string tag) => all.FirstOrDefault(obj => obj.tag == tag);

        // Awake runs as the component is added
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour) Engine.Call(component, "Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        // calls the method of that name on every script of this object
        public void SendMessage(string methodName, object value)
        {
            // A message that no script receives is ignored here; Unity's default SendMessage logs
            // an error.
            foreach (var script in components.OfType<MonoBehaviour>().ToArray()) Engine.Call(script, methodName, value);
        }

        internal override void Destroy()
        {
            if (destroyed) return;
            base.Destroy();
            all.Remove(this);
            transform.parent?.children.Remove(transform);
            foreach (var component in components) component.destroyed = true;
            foreach (var child in transform.children.ToArray()) child.gameObject.Destroy();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        // this object's components and those of all its descendants
        public T[] GetComponentsInChildren<T>() =>
            gameObject.components.OfType<T>().Concat(transform.children.SelectMany(child => child.GetComponentsInChildren<T>())).ToArray();

        internal override void Destroy()
        {
            base.Destroy();
            gameObject.components.Remove(this);
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        Vector3 localPosition;

        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
        public Quaternion rotation { get; set; }

        // a child keeps its place relative to its parent
        public Vector3 position
        {
            // The parent's rotation and scale are ignored here; Unity applies them.
            get => parentTransform ? parentTransform.position + localPosition : localPosition;
            set => localPosition = parentTransform ? value - parentTransform.position : value;
        }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }

        /// <summary>
        /// Only direct children match, by exact name; Unity's Transform.Find also takes
        /// slash-separated paths.
        /// </summary>
        public Transform Find(string name) => children.FirstOrDefault(child => child.name == name);
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
    }

    public class Collider : Component
    {
    }

    public class Renderer : Component
    {
        /// <summary>
        /// The getter gives back the very object that was set; Unity's Renderer.material
        /// instantiates a copy on first read.
        /// </summary>
        public Material material { get; set; }
    }

    public class LineRenderer : Renderer
    {
        public float startWidth { get; set; }
        public float endWidth { get; set; }
        internal Vector3[] positions;

        public void SetPositions(Vector3[] positions) => this.positions = positions;
    }

    public class Material : Object
    {
        public Material(string name) => this.name = name;
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;

        public string text { get; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}
