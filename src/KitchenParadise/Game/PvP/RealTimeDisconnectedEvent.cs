/*
 * A local event with no data; it is not a RealTimeEvent, so it has no code.
 */
namespace KitchenParadise.Game.PvP
{
    public class RealTimeDisconnectedEvent : GameEvent
    {
    }
}
