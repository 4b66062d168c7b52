// Stand-in for Unity's UI and events (UnityEngine.UI, UnityEngine.Events): see Object.cs. Nothing
// is drawn; the components keep what the game sets.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        /// <summary>
        /// A plain field here; Unity derives it from the content's position.
        /// </summary>
        public float verticalNormalizedPosition = 1;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public void Invoke()
        {
            foreach (var listener in listeners.ToList())
            {
                listener();
            }
        }
    }
}
