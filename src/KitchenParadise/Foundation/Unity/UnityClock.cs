using System;
using System.Collections;
using UnityEngine;

namespace KitchenParadise.Foundation.Unity {
    /// <summary>
    /// Runs coroutines and delayed callbacks for classes that are not behaviours.
    /// </summary>
    public class UnityClock : MonoBehaviour, Service {
        /// <summary>
        /// Runs the callback once, after that many seconds of frame time.
        /// </summary>
        public void Schedule(float seconds, Action callback) {
            StartCoroutine(Wait(seconds, callback));
        }

        private IEnumerator Wait(float seconds, Action callback) {
            float elapsed = 0f;
            while (elapsed < seconds) {
                yield return null;
                elapsed += Time.deltaTime;
            }
            callback();
        }
    }
}
