/*
 * Holds the player's energy and a count for each item, keyed by item id; Grantable reads and adds
 * to these counts.
 */
using System.Collections.Generic;

namespace KitchenParadise.Game.Core
{
    public class Player
    {
        public int energy;
        public Dictionary<string, int> inventory = new Dictionary<string, int>();
    }
}
