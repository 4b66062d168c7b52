/*
 * A recipe that names the FoodConfig of the food it makes.
 */
namespace KitchenParadise.Game.DishExperience.Base
{
    public class Recipe
    {
        public FoodConfig food;
    }
}
