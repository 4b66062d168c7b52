// Stand-in only, no Unity API: the frame loop that Unity runs itself, here driven by the host (the
// example program or a test), one Tick a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
        }

        class Invocation
        {
            public MonoBehaviour owner;
            public string methodName;
            public float due;
            public float repeatRate;
        }

        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static float time;

        /// <summary>
        /// One frame: Start (the first time) and Update of every active behaviour, then every
        /// coroutine whose yield instruction no longer keeps it waiting, then the due invokes.
        /// </summary>
        public static void Tick(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            time += deltaTime;
            foreach (var behaviour in ActiveBehaviours())
            {
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Message("Start");
                }
                behaviour.Message("Update");
            }
            foreach (var routine in routines.ToList())
            {
                if (routines.Contains(routine) && !Step(routine))
                {
                    routines.Remove(routine);
                }
            }
            foreach (var invocation in invocations.Where(i => i.due <= time).ToList())
            {
                if (!invocations.Contains(invocation))
                {
                    continue;
                }
                if (invocation.repeatRate > 0)
                {
                    invocation.due += invocation.repeatRate;
                }
                else
                {
                    invocations.Remove(invocation);
                }
                invocation.owner.Message(invocation.methodName);
            }
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (var behaviour in ActiveBehaviours())
            {
                behaviour.Message("OnApplicationPause", paused);
            }
        }

        /// <summary>
        /// Drops every GameObject, coroutine and invoke, as unloading the scene does.
        /// </summary>
        public static void UnloadScene()
        {
            GameObject.all.Clear();
            routines.Clear();
            invocations.Clear();
        }

        static IEnumerable<MonoBehaviour> ActiveBehaviours()
        {
            return GameObject.all.ToList().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>().ToList());
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            if (Step(routine))
            {
                routines.Add(routine);
            }
        }

        static bool Step(Routine routine)
        {
            // Any other yielded value resumes the routine next frame here, unlike Unity, which
            // runs a yielded IEnumerator to its end first.
            if (routine.body.Current is CustomYieldInstruction wait && wait.keepWaiting)
            {
                return true;
            }
            try
            {
                return routine.body.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("{0}", e);
                return false;
            }
        }

        internal static void StopInactiveCoroutines()
        {
            routines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy);
        }

        internal static void InvokeRepeating(MonoBehaviour owner, string methodName, float delay, float repeatRate)
        {
            invocations.Add(new Invocation { owner = owner, methodName = methodName, due = time + delay, repeatRate = repeatRate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            invocations.RemoveAll(i => i.owner == owner && i.methodName == methodName);
        }

        internal static void Forget(MonoBehaviour owner)
        {
            routines.RemoveAll(r => r.owner == owner);
            invocations.RemoveAll(i => i.owner == owner);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }
}
