/*
 * An empty asset type that power-up presenters hold as their configuration.
 */
using UnityEngine;

public class PowerUpConfig : ScriptableObject
{
}
