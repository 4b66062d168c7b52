/*
 * A scene slot tied to one category asset, held as any ScriptableObject.
 */
using UnityEngine;

namespace KitchenParadise.Adapters
{
    public class InGameCategorySlot : MonoBehaviour
    {
        public ScriptableObject categoryRef;
    }
}
