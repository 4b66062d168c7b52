/*
 * An empty asset type that recipes and food presenters refer to.
 */
using UnityEngine;

public class FoodConfig : ScriptableObject
{
}
