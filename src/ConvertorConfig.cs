using UnityEngine;

/// <summary>
/// A kitchen appliance that turns ingredients into food.
/// </summary>
public class ConvertorConfig : ScriptableObject
{
    public enum Type
    {
        Stove,
        Oven,
        Grill
    }

    public Type type;
}
