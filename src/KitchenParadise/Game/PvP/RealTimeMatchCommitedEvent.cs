/*
 * A realtime event with code 4; the instance GetCode and the static Code return the same value.
 */
namespace KitchenParadise.Game.PvP
{
    public class RealTimeMatchCommitedEvent : RealTimeEvent
    {
        public static int Code()
        {
            return 4;
        }

        public override long GetCode()
        {
            return Code();
        }
    }
}
