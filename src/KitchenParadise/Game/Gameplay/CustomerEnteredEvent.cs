/*
 * An event carrying the customer who entered, for EventManager's listeners.
 */
namespace KitchenParadise.Game.Gameplay
{
    public class CustomerEnteredEvent : GameEvent
    {
        public Customer customer;

        public CustomerEnteredEvent(Customer customer)
        {
            this.customer = customer;
        }
    }
}
