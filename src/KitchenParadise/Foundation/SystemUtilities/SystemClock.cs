/*
 * A service that gives the current local date and time, read from the system clock.
 */
using System;

namespace KitchenParadise.Foundation.SystemUtilities {
    public class SystemClock : Service {
        public DateTime CurrentDate() {
            return DateTime.Now;
        }
    }
}
