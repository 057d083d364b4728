// A stand-in for the game engine: objects, their components and their lifetime.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        internal virtual bool IsDestroyed => false;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // The copy keeps the original's name; Unity appends "(Clone)" to it.
            GameObject copy = new GameObject(original.name);
            copy.tag = original.tag;
            copy.activeSelf = original.activeSelf;
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.transform.localScale = original.transform.localScale;
            for (int i = 1; i < original.components.Count; i++)
            {
                copy.Attach((Component)Activator.CreateInstance(original.components[i].GetType()));
            }
            for (int i = 1; i < original.components.Count; i++)
            {
                // Only public fields are copied here; Unity also copies private fields marked
                // SerializeField, and it copies child objects too.
                foreach (FieldInfo field in original.components[i].GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    object value = field.GetValue(original.components[i]);
                    // A reference to the original, or to one of its components, points at the copy's.
                    if (ReferenceEquals(value, original))
                    {
                        value = copy;
                    }
                    else if (value is Component component && ReferenceEquals(component.gameObject, original))
                    {
                        value = copy.components[original.components.IndexOf(component)];
                    }
                    field.SetValue(copy.components[i], value);
                }
            }
            return copy;
        }

        public static void Destroy(GameObject obj)
        {
            Engine.destroyed.Add(obj);
        }

        public static void DontDestroyOnLoad(GameObject obj)
        {
            obj.kept = true;
        }

        // A destroyed object equals null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.IsDestroyed;
            bool bNull = b is null || b.IsDestroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object obj && this == obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class GameObject : Object
    {
        /// <summary>
        /// Any string is accepted as a tag here; Unity throws when a tag is set that is not defined
        /// in the project.
        /// </summary>
        public string tag = "Untagged";
        private readonly Transform ownTransform;
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        internal bool inScene = true;
        internal bool destroyed;
        internal bool kept;

        public GameObject(string name)
        {
            this.name = name;
            ownTransform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform => Reached(ownTransform);

        // There is no hierarchy here: an object is active in it when it is active and in the scene.
        public bool activeInHierarchy => Reached(activeSelf && inScene);

        internal override bool IsDestroyed => destroyed;

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in Reached(components))
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return null;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Attach(new T());
        }

        // As in the engine, a destroyed object's members can't be reached.
        private T Reached<T>(T member)
        {
            // Unity reports such access with a MissingReferenceException rather than a
            // NullReferenceException.
            return destroyed ? throw new NullReferenceException($"{name} has been destroyed") : member;
        }

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.objects.Find(o => o.tag == tag && o.activeSelf);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public string tag => gameObject.tag;

        internal override bool IsDestroyed => gameObject.IsDestroyed;

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 forward => rotation.Rotate(new Vector3(0, 0, 1));
    }
}
