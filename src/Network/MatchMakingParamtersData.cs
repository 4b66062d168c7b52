/*
 * Matchmaking request settings: a timeout and a list of immutable parameters, each a key with the
 * player's current value and an accepted min..max range. RealtimeNakama.DoMatchmake sends each
 * parameter as a matchmaker property plus a range filter on the same key.
 */
using System.Collections.Generic;

namespace Network
{
    public class MatchMakingParamtersData
    {
        public int timeoutDuration = 0;
        public List<Parameter> paramters = new List<Parameter>(); 

        public MatchMakingParamtersData()
        {

        }

        public void SetTimeout(int duration)
        {
            timeoutDuration = duration;
        }

        /// <summary>
        /// Duplicate keys are not merged; each call appends another entry.
        /// </summary>
        public void AddParameter(string key, long currentValue, long minValue, long maxValue)
        {
            paramters.Add(new Parameter(key, currentValue, minValue, maxValue));
        }

        public struct Parameter
        {
            public readonly string key;
            public readonly long currentValue;
            public readonly long minValue;
            public readonly long maxValue;

            public Parameter(string key, long currentValue, long minValue, long maxValue)
            {
                this.key = key;
                this.currentValue = currentValue;
                this.minValue = minValue;
                this.maxValue = maxValue;
            }
            
        }

    }
}
