/*
 * Moves the sibling ScrollRect's vertical position in a straight line from start to end over
 * duration seconds, one step each frame. It then sets the exact end position and fires
 * onCompleted.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Scrolls the ScrollRect beside it from one vertical position to another.
/// </summary>
public class ScrollViewAnimator : MonoBehaviour
{
    public float startNormPos;
    public float endNormPos;
    public float duration = 0.5f;
    public UnityEvent onCompleted = new UnityEvent();

    public void Play()
    {
        StartCoroutine(Scroll(GetComponent<ScrollRect>()));
    }

    private IEnumerator Scroll(ScrollRect scrollRect)
    {
        for (float elapsed = 0f; elapsed < duration; elapsed += Time.deltaTime)
        {
            // For example, start 1, end 0 and duration 0.5 at elapsed 0.25 give a position of 0.5.
            scrollRect.verticalNormalizedPosition = startNormPos + (endNormPos - startNormPos) * elapsed / duration;
            yield return null;
        }
        // The last frame's step usually stops short of the end, so the end is set exactly here. A
        // zero or negative duration skips the loop and jumps straight to the end.
        scrollRect.verticalNormalizedPosition = endNormPos;
        onCompleted.Invoke();
    }
}
