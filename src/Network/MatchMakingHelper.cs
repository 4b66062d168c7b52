/*
 * Each step starts matchmaking on the RealtimeServer and schedules that step's timeout on the
 * UnityClock. If the timeout fires while the helper is still unfinished, matchmaking is cancelled
 * and the next step starts. The finished flag lets only the first match or failure reach the
 * callers.
 */
using KitchenParadise.Foundation.Unity;
using System;
using System.Collections.Generic;

namespace Network
{
    /// <summary>
    /// Runs the matchmaking steps in order, each for its timeout, until one finds a match. The
    /// first match or failure ends the steps.
    /// </summary>
    public class MatchMakingHelper
    {
        private readonly RealtimeServer server;
        private readonly List<MatchMakingParamtersData> steps;
        private readonly Action<string> succeeded;
        private readonly Action failed;
        /// <summary>
        /// Starts at -1 so that the first NextStep moves it to step 0.
        /// </summary>
        private int stepIndex = -1;
        private bool finished;

        public MatchMakingHelper(RealtimeServer server, List<MatchMakingParamtersData> steps, Action<string> succeeded, Action failed)
        {
            this.server = server;
            this.steps = steps;
            this.succeeded = succeeded;
            this.failed = failed;
        }

        public void Start()
        {
            NextStep();
        }

        private void NextStep()
        {
            stepIndex++;
            // An empty step list fails at once, without calling the server.
            if (stepIndex >= steps.Count)
            {
                Fail();
                return;
            }
            var step = steps[stepIndex];
            // A failure in any step ends the whole run; the later steps are not tried.
            server.StartMatchMaking(step, OnMatched, Fail);
            // The timer stays pending after a match or failure, so the finished check stops it
            // from cancelling or moving on.
            ServiceLocator.Find<UnityClock>().Schedule(step.timeoutDuration, () =>
            {
                if (!finished)
                {
                    server.CancelMatchMaking();
                    NextStep();
                }
            });
        }

        private void OnMatched(string matchId)
        {
            if (!finished)
            {
                finished = true;
                succeeded(matchId);
            }
        }

        private void Fail()
        {
            if (!finished)
            {
                finished = true;
                failed();
            }
        }
    }
}
