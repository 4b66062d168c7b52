/*
 * A realtime event with code 3; the instance GetCode and the static Code return the same value.
 */
namespace KitchenParadise.Game.PvP
{
    public class RealTimeDeliverEvent : RealTimeEvent
    {
        public static int Code()
        {
            return 3;
        }

        public override long GetCode()
        {
            return Code();
        }
    }
}
