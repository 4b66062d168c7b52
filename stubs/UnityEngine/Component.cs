// Stand-in for Unity's Component: see Object.cs.
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        /// <summary>
        /// This GameObject's components of type T and those of its active descendants.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            return transform.SelfAndDescendants().Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            // Inactive parents are searched too here, unlike Unity, which skips them.
            for (var current = transform; current != null; current = current.parent)
            {
                var component = current.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
            return default(T);
        }
    }
}
