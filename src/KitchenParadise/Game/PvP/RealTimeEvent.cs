using UnityEngine;

namespace KitchenParadise.Game.PvP
{
    /// <summary>
    /// A message between the two players of a match, sent as its code and its JSON.
    /// </summary>
    public abstract class RealTimeEvent : GameEvent
    {
        public string playerId;

        public string GetJsonString()
        {
            return JsonUtility.ToJson(this);
        }

        public abstract long GetCode();
    }
}
