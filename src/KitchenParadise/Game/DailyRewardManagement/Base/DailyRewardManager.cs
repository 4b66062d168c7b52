using System;

namespace KitchenParadise.Game.DailyRewardManagement.Base
{
    public class DailyRewardManager : Service
    {
        public DateTime lastRewardDate;

        /// <summary>
        /// One reward a day: the next is due a day after the last.
        /// </summary>
        public DateTime NextRewardDate()
        {
            return lastRewardDate.AddDays(1);
        }
    }
}
