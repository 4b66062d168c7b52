/*
 * Registers a tree of configuration assets. RegisterSelf passes the manager to each entry of
 * scriptableConfigurers in array order, and entries that are themselves masters pass it on to
 * their own children. The master registers nothing of its own.
 */
using KitchenParadise.Foundation.Base.Configuration;
using UnityEngine;

namespace KitchenParadise.Foundation.Unity.Configuration {
    /// <summary>
    /// Concatenates other UnityConfiguration Masters like a tree
    /// </summary>
    [CreateAssetMenu(fileName = "ConfigurationMaster", menuName = "DalreTor/Configuration/UnityConfigurationMaster")]
    public class UnityConfigurationMaster : ScriptableConfiguration {
        
        [AutoFillAssetArray("scriptableConfigurers")]
        public string temp;
        public ScriptableConfiguration[] scriptableConfigurers;
        public override void RegisterSelf(ConfigurationManager manager) {
            // A null slot in the array throws a NullReferenceException, and the entries after it
            // are not registered.
            foreach (var configurer in scriptableConfigurers) {
                configurer.RegisterSelf(manager);
            }
        }
    }
}
