using UnityEngine;

/// <summary>
/// The dark overlay of the tutorial, with a transparent cut-out where the player should look.
/// </summary>
public class Transparenter : MonoBehaviour
{
    /// <summary>
    /// The cut-out, centred on its anchored position; empty when the whole screen is dark.
    /// </summary>
    public Rect transparentArea;

    public void EnableTransparent(Vector2 center, float width, float height)
    {
        gameObject.SetActive(true);
        transparentArea = new Rect(center.x - width / 2, center.y - height / 2, width, height);
    }

    public void Fullscreen()
    {
        gameObject.SetActive(true);
        transparentArea = new Rect();
    }
}
