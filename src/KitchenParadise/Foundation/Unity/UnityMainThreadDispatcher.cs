using System;
using System.Collections.Concurrent;
using UnityEngine;

namespace KitchenParadise.Foundation.Unity {
    /// <summary>
    /// Takes actions from any thread and runs them, in order, on the frame loop.
    /// </summary>
    public class UnityMainThreadDispatcher : MonoBehaviour, Service {
        private readonly ConcurrentQueue<Action> actions = new ConcurrentQueue<Action>();

        public void Enqueue(Action action) {
            actions.Enqueue(action);
        }

        private void Update() {
            Action action;
            while (actions.TryDequeue(out action)) {
                action();
            }
        }
    }
}
