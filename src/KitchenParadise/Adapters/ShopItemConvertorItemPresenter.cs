/*
 * A shop entry holding the ConvertorConfig appliance it offers.
 */
using UnityEngine;

namespace KitchenParadise.Adapters
{
    public class ShopItemConvertorItemPresenter : MonoBehaviour
    {
        public ConvertorConfig item;
    }
}
