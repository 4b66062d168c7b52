/*
 * A realtime event with code 1; the instance GetCode and the static Code return the same value.
 */
namespace KitchenParadise.Game.PvP
{
    public class RealTimeMatchMadeEvent : RealTimeEvent
    {
        public static int Code()
        {
            return 1;
        }

        public override long GetCode()
        {
            return Code();
        }
    }
}
