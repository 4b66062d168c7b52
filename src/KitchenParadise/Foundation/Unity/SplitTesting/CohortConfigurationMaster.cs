/*
 * An asset that is a configuration tree and also a split-testing cohort. ID returns the serialized
 * id, and RegisterConfigurations runs the inherited RegisterSelf, which registers each child
 * configuration with the given manager.
 */
using KitchenParadise.Foundation.Base.Configuration;
using KitchenParadise.Foundation.Base.SplitTesting;
using KitchenParadise.Foundation.Unity.Configuration;
using UnityEngine;
using UnityEngine.Serialization;

namespace KitchenParadise.Foundation.Unity.SplitTesting {
    
    [CreateAssetMenu(fileName = "CohortConfigurationMaster", menuName = "KitchenParadise/Configuration/CohortConfigurationMaster")]
    public class CohortConfigurationMaster : UnityConfigurationMaster, CohortConfiguration {
        
        /// <summary>
        /// FormerlySerializedAs loads values that were saved under the old field name "version"
        /// into id.
        /// </summary>
        [FormerlySerializedAs("version")]public int id;
        public string name;
        
        [Multiline]
        public string description;

        public int ID() {
            return id;
        }

        public void RegisterConfigurations(ConfigurationManager configurationManager) {
            RegisterSelf(configurationManager);
        }
    }
}
