using System;
using UnityEngine;

namespace KitchenParadise.Game.Core
{
    /// <summary>
    /// An amount of one inventory item that the game gives the player.
    /// </summary>
    [Serializable]
    public class Grantable
    {
        public string itemId;
        public int amount;

        public int OwnedAmount()
        {
            int owned;
            Base.gameManager.player.inventory.TryGetValue(itemId, out owned);
            return owned;
        }

        public void Grant(string source)
        {
            Base.gameManager.player.inventory[itemId] = OwnedAmount() + amount;
            Debug.LogFormat("Granted {0} {1} from '{2}'", amount, itemId, source);
        }
    }
}
