using System;
using UnityEngine;

namespace KitchenParadise.Adapters
{
    /// <summary>
    /// A level pin on the map.
    /// </summary>
    public class SelectLevelItem : MonoBehaviour
    {
        public LevelData data = new LevelData();

        [Serializable]
        public class LevelData
        {
            public ScriptableObject levelRef;
        }
    }
}
