/*
 * A scene object showing one food through the FoodConfig it holds.
 */
using UnityEngine;

namespace KitchenParadise.Adapters
{
    public class FoodPresenter : MonoBehaviour
    {
        public FoodConfig data;
    }
}
