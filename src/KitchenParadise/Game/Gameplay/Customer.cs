/*
 * A customer holding one FoodOrder, fixed at construction and returned by Order.
 */
namespace KitchenParadise.Game.Gameplay
{
    public class Customer
    {
        private readonly FoodOrder order;

        public Customer(FoodOrder order)
        {
            this.order = order;
        }

        public FoodOrder Order()
        {
            return order;
        }
    }
}
