using System;
using System.Collections.Generic;

namespace KitchenParadise.Foundation.Base.Configuration {
    public class ConfigurationManager : Service {
        private readonly List<KeyValuePair<Type, Action<object>>> configurers = new List<KeyValuePair<Type, Action<object>>>();

        public void Register<T>(Action<T> configurer) {
            configurers.Add(new KeyValuePair<Type, Action<object>>(typeof(T), target => configurer((T)target)));
        }

        /// <summary>
        /// Runs, in registration order, every configurer registered for the target's class or for
        /// one of its base classes or interfaces.
        /// </summary>
        public void Configure(object target) {
            foreach (var configurer in configurers) {
                if (configurer.Key.IsInstanceOfType(target)) {
                    configurer.Value(target);
                }
            }
        }
    }
}
