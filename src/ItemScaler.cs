using DG.Tweening;
using UnityEngine;

/// <summary>
/// Pulses its object's scale to draw the player's eye.
/// </summary>
public class ItemScaler : MonoBehaviour
{
    private Vector3 originalScale;
    private Tweener tween;

    public void HighlightUsingDOTween()
    {
        originalScale = transform.localScale;
        tween = transform.DOScale(originalScale * 1.1f, 0.5f).SetLoops(-1, LoopType.Yoyo);
    }

    public void StopHighlight()
    {
        tween.Kill();
        transform.localScale = originalScale;
    }
}
