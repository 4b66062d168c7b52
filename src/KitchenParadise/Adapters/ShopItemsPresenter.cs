/*
 * An empty behaviour that adds nothing to its object except its type.
 */
using UnityEngine;

namespace KitchenParadise.Adapters
{
    public class ShopItemsPresenter : MonoBehaviour
    {
    }
}
