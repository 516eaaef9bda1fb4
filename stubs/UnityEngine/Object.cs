/*
 * Stands in for the Unity engine: the object model. Objects, game objects with their components and
 * the transform hierarchy. A destroyed object equals null and is false, as in the engine.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum HideFlags
    {
        None = 0,
        DontSave = 52
    }

    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public HideFlags hideFlags { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other) || (other == null && destroyed);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// This stub returns only the name, while Unity also appends the type name in parentheses.
        /// </summary>
        public override string ToString()
        {
            return name;
        }

        internal Object Copy()
        {
            return (Object)MemberwiseClone();
        }

        // copies the object with its children and components, references inside pointing into the copy
        public static T Instantiate<T>(T original) where T : Object
        {
            return Engine.Clone(original as GameObject, null) as T;
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Engine.Clone(original as GameObject, parent) as T;
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            Engine.DestroyLater(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyNow(obj);
        }

        /// <summary>
        /// Only components are gathered, so for T of GameObject this stub returns an empty array,
        /// while Unity returns every active game object.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Engine.objects)
            {
                if (go.activeInHierarchy)
                    found.AddRange(go.GetComponents<T>());
            }
            return found.ToArray();
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab;
        bool active = true;

        public string tag = "Untagged";
        public int layer;

        // a RectTransform among the types makes the object a UI object
        public GameObject(string name, params Type[] componentTypes)
        {
            this.name = name;
            bool isUI = Array.IndexOf(componentTypes, typeof(RectTransform)) >= 0;
            Transform t = isUI ? new RectTransform() : new Transform();
            t.gameObject = this;
            components.Add(t);
            transform = t;
            Engine.objects.Add(this);
            foreach (Type type in componentTypes)
            {
                if (type != typeof(RectTransform))
                    AddComponent(type);
            }
        }

        public Transform transform { get; private set; }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            if (value)
                Engine.AwakePending();
        }

        public bool CompareTag(string otherTag)
        {
            return tag == otherTag;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found && !c.destroyed)
                    return found;
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                    found.Add(t);
            }
            return found.ToArray();
        }

        /// <summary>
        /// This stub also searches inactive game objects, while Unity's GetComponentInParent by
        /// default skips components on inactive objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!components.Exists(c => required.m_Type0.IsInstanceOfType(c)))
                    AddComponent(required.m_Type0);
            }
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            Engine.AwakePending();
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public bool CompareTag(string otherTag)
        {
            return gameObject.CompareTag(otherTag);
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }

        // a copy made by Instantiate drops what it must not share with its original
        internal virtual void OnCopied()
        {
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain flag here, while in Unity setting it also calls OnEnable or OnDisable on
        /// the component.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(System.Collections.IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this);
        }

        internal override void OnCopied()
        {
            awoken = false;
            started = false;
        }
    }

    // no rotation; the scale does not enter positions
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return parentTransform; }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            if (parentTransform != null)
                parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null)
                newParent.children.Add(this);
            if (worldPositionStays)
                position = world;
        }

        /// <summary>
        /// This stub compares only the names of direct children, while Unity also accepts a path
        /// through the hierarchy with '/' separators.
        /// </summary>
        public Transform Find(string childName)
        {
            return children.Find(c => c.name == childName);
        }

        public void Translate(Vector3 translation)
        {
            position += translation;
        }
    }
}
