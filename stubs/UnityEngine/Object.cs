// Stand-in for the Unity engine (UnityEngine), which is not on this machine: only the members the
// game calls, doing their work on plain .NET. The frame loop is the host's: see PlayerLoop.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        /// <summary>
        /// Removes a component from its GameObject at once and calls its OnDestroy.
        /// </summary>
        public static void Destroy(Object obj)
        {
            var component = (Component)obj;
            component.gameObject.components.Remove(component);
            if (component is MonoBehaviour behaviour)
            {
                PlayerLoop.Forget(behaviour);
                behaviour.Message("OnDestroy");
            }
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray<Object>();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }
    }
}
