using KitchenParadise.Game.DishExperience.Base;

namespace KitchenParadise.Game.Gameplay
{
    /// <summary>
    /// A customer's order. Its waiting time passes at the time passage rate, 1 being normal speed.
    /// </summary>
    public class FoodOrder
    {
        public Recipe recipe;
        private float timePassageRate = 1f;

        public float TimePassageRate()
        {
            return timePassageRate;
        }

        public void SetTimePassageRate(float rate)
        {
            timePassageRate = rate;
        }
    }
}
