/*
 * Starts DOTween tweens on this object without waiting for them: a scale punch, a turn added to
 * its local rotation and a slide of its anchored position, the first and last optionally delayed.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Short tween effects for popups, lamps and sector sprites.
/// </summary>
public class Transformer : MonoBehaviour
{
    public void ScalePunch(Vector3 scale, float duration, int vibrato, float delay = 0f)
    {
        transform.DOPunchScale(scale, duration, vibrato).SetDelay(delay);
    }

    public void RotateAdd(Vector3 angles, float duration)
    {
        transform.DOBlendableLocalRotateBy(angles, duration);
    }

    public void MoveTo(Vector2 anchoredPosition, float duration, float delay)
    {
        GetComponent<RectTransform>().DOAnchorPos(anchoredPosition, duration).SetDelay(delay);
    }
}
