using UnityEngine;

/// <summary>
/// The game's behaviours reach the game manager through here; Game sets it when it wakes.
/// </summary>
public class Base : MonoBehaviour
{
    public static Game gameManager;
}
