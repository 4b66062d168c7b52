using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Draws its object above the tutorial's dark overlay, at its sorting order.
/// </summary>
public class ElementHighlighter : MonoBehaviour
{
    public int sortingOrder;

    public void Setup(UnityAction onClick, bool interactable, bool blocksRaycasts, int sortingOrder)
    {
        this.sortingOrder = sortingOrder;
    }

    public void Destroy()
    {
        Destroy(this);
    }
}
