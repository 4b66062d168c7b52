using UnityEngine;

namespace KitchenParadise.Foundation.Base.Configuration {
    /// <summary>
    /// A configuration asset that registers its configurers with the ConfigurationManager.
    /// </summary>
    public abstract class ScriptableConfiguration : ScriptableObject {
        public abstract void RegisterSelf(ConfigurationManager manager);
    }
}
