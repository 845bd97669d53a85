// Stand-in for the Unity engine: the scene objects that the project's scripts use.
// Not Unity; only the members that the project and its host call.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        // Clones the GameObject with its components; each clone's Renderer gets its own material.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // Unlike Unity, which copies the whole child hierarchy, applies the rotation and names
            // the clone with "(Clone)" appended, this stub copies only the object's own
            // components, ignores the rotation and keeps the original name.
            var clone = new GameObject(original.name);
            clone.transform.position = position;
            foreach (var component in original.components)
            {
                if (component is Transform) continue;
                var copy = component.CloneFor(clone);
                if (copy is Renderer renderer)
                {
                    renderer.material = new Material { color = renderer.material.color };
                }
            }
            return clone;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            AddComponent<Transform>();
        }

        public Transform transform => (Transform)components[0];

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            component.Attach(this);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (var component in components)
            {
                if (component is T found) return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(found);
            return found.ToArray();
        }

        void Collect<T>(List<T> found)
        {
            foreach (var component in components)
            {
                if (component is T item) found.Add(item);
            }
            foreach (var child in transform.children)
            {
                child.gameObject.Collect(found);
            }
        }

        // Calls the named method, private ones too, on each script of this GameObject, as the engine calls Start or OnGUI.
        public void SendMessage(string methodName)
        {
            foreach (var component in components.ToArray())
            {
                var method = component.GetType().GetMethod(methodName,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
                // A method that no component has is skipped silently here, while Unity's
                // SendMessage by default logs an error when nothing receives it.
                method?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; private set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal void Attach(GameObject owner)
        {
            gameObject = owner;
            owner.components.Add(this);
        }

        internal Component CloneFor(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.Attach(owner);
            return copy;
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position { get; set; }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }
    }

    public class Renderer : Component
    {
        public Material material { get; set; } = new Material();
    }

    public class Material
    {
        public Color color { get; set; }
    }
}
