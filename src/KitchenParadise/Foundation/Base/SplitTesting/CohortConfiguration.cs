using KitchenParadise.Foundation.Base.Configuration;

namespace KitchenParadise.Foundation.Base.SplitTesting {
    /// <summary>
    /// The configurations of one split-testing cohort.
    /// </summary>
    public interface CohortConfiguration {
        int ID();
        void RegisterConfigurations(ConfigurationManager configurationManager);
    }
}
