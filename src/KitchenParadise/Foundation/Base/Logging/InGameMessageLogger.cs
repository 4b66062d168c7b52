using UnityEngine;

namespace KitchenParadise.Foundation.Base.Logging {
    /// <summary>
    /// Shows a message to the player. With no UI toolkit here it goes to the log.
    /// </summary>
    public class InGameMessageLogger : Service {
        public void Log(string message) {
            Debug.Log(message);
        }
    }
}
