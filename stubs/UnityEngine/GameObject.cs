// Stand-in for Unity's GameObject: see Object.cs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        /// <summary>
        /// Any tag string is accepted here; Unity throws when an undefined one is set.
        /// </summary>
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; private set; }

        /// <summary>
        /// A RectTransform among the types becomes the transform; the other types are added as
        /// components.
        /// </summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            all.Add(this);
            Type transformType = components.FirstOrDefault(typeof(Transform).IsAssignableFrom) ?? typeof(Transform);
            transform = (Transform)AddComponent(transformType);
            foreach (var type in components.Where(t => t != transformType))
            {
                AddComponent(type);
            }
        }

        internal bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// As in Unity, a behaviour gets Awake once its GameObject is first active, and a deactivated
        /// behaviour's coroutines stop.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value)
            {
                WakeUp();
            }
            else
            {
                PlayerLoop.StopInactiveCoroutines();
            }
        }

        void WakeUp()
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                behaviour.Wake();
            }
            foreach (var child in transform.children)
            {
                child.gameObject.WakeUp();
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy)
            {
                behaviour.Wake();
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// An undefined tag gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return all.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }
    }
}
