/*
 * Holds one in-game power-up's PowerUpConfig, which Config returns unchanged.
 */
using UnityEngine;

namespace KitchenParadise.Presentation.InGame
{
    public class InGamePowerUpPresenter : MonoBehaviour
    {
        public PowerUpConfig config;

        public PowerUpConfig Config()
        {
            return config;
        }
    }
}
