using KitchenParadise.Foundation.Base.Configuration;

namespace KitchenParadise.Foundation.Base.SplitTesting {
    /// <summary>
    /// The configurations of one split-testing cohort.
    /// </summary>
    public interface ChorotConfiguration {
        int ID();
        void RegisterConfigurations(ConfigurationManager configurationManager);
    }
}
