// Stand-in for Unity's Transform and RectTransform: see Object.cs. Positions are kept as set; a
// parent does not move its children.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 eulerAngles;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public void SetParent(Transform parent)
        {
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            eulerAngles = new Vector3((eulerAngles.x + xAngle) % 360, (eulerAngles.y + yAngle) % 360, (eulerAngles.z + zAngle) % 360);
        }

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            return new[] { this }.Concat(children.SelectMany(c => c.SelfAndDescendants()));
        }
    }

    /// <summary>
    /// Pivot in the middle: rect is centred on the position.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;

        public Rect rect
        {
            get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); }
        }

        /// <summary>
        /// Bottom left, top left, top right, bottom right.
        /// </summary>
        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = new Vector3(position.x + r.x, position.y + r.y, position.z);
            corners[1] = new Vector3(position.x + r.x, position.y + r.y + r.height, position.z);
            corners[2] = new Vector3(position.x + r.x + r.width, position.y + r.y + r.height, position.z);
            corners[3] = new Vector3(position.x + r.x + r.width, position.y + r.y, position.z);
        }
    }
}
