namespace KitchenParadise.Game.PvP
{
    /// <summary>
    /// The player's PvP profile and the state of the current match.
    /// </summary>
    public class PvpProfileManager : Service
    {
        private readonly UserProfileData userProfileData = new UserProfileData();
        private readonly PvpMatchData pvpMatchData = new PvpMatchData();

        public UserProfileData GetUserProfileData()
        {
            return userProfileData;
        }

        public PvpMatchData GetPvpMatchData()
        {
            return pvpMatchData;
        }
    }

    public class UserProfileData
    {
        public string UserId;
    }

    public class PvpMatchData
    {
        public bool isOpponentReady;
    }
}
