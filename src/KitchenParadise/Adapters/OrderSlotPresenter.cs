/*
 * A scene slot showing the FoodOrder it is set to.
 */
using KitchenParadise.Game.Gameplay;
using UnityEngine;

namespace KitchenParadise.Adapters
{
    public class OrderSlotPresenter : MonoBehaviour
    {
        public FoodOrder order;
    }
}
