/*
 * A per-frame stopwatch component. While it is active, Update adds Time.deltaTime to the total.
 * StartWatch resets the total to zero and runs the watch, StopWatch pauses it, and ResumeWatch
 * continues from the kept total.
 */
using UnityEngine;

namespace KitchenParadise.Foundation.Unity {
    public class UnityWatch : MonoBehaviour {
        private float duration;
        private bool isActive;

        public void StartWatch() {
            isActive = true;
            this.duration = 0f;
        }

        public void ResumeWatch() {
            isActive = true;
        }

        public void StopWatch() {
            isActive = false;
        }

        public float Duration() {
            return duration;
        }

        /// <summary>
        /// Unity calls Update only while the component is enabled, so a disabled watch gains no
        /// time even when it is active.
        /// </summary>
        void Update() {
            if (isActive) {
                duration = duration + Time.deltaTime;
            }
        }
    }
}
