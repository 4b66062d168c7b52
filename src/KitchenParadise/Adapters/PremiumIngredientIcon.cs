/*
 * An icon holding one premium ingredient's asset as a plain ScriptableObject.
 */
using UnityEngine;

namespace KitchenParadise.Adapters
{
    public class PremiumIngredientIcon : MonoBehaviour
    {
        public ScriptableObject data;
    }
}
