/*
 * A realtime event with code 2; the instance GetCode and the static Code return the same value.
 */
namespace KitchenParadise.Game.PvP
{
    public class RealTimeReadyEvent : RealTimeEvent
    {
        public static int Code()
        {
            return 2;
        }

        public override long GetCode()
        {
            return Code();
        }
    }
}
