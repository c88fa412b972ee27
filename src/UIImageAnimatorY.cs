/*
 * Slides a UI Image vertically from startY to endY in anchored-position units while fading its
 * color from startColor to endColor. Both tweens share the same duration, ease and delay.
 * RequireComponent makes sure the Image is present.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent(typeof(Image))]
public class UIImageAnimatorY : MonoBehaviour
{
    [Header("Movement Settings")]
    [SerializeField] private float startY = -100f;
    [SerializeField] private float endY = 0f;
    [SerializeField] private float duration = 1f;
    [SerializeField] private Ease easeType = Ease.OutQuad;
    
    [Header("Color Settings")]
    [SerializeField] private Color startColor = Color.clear;
    [SerializeField] private Color endColor = Color.white;
    
    [Header("Timing")]
    [SerializeField] private float delay = 0f;
    
    private Image image;
    private RectTransform rectTransform;

    void Start()
    {
        image = GetComponent<Image>();
        rectTransform = GetComponent<RectTransform>();
        
        // Only y is replaced and x is kept. The start position and color show right away, even
        // during the delay.
        Vector2 startPos = rectTransform.anchoredPosition;
        startPos.y = startY;
        rectTransform.anchoredPosition = startPos;
        
        image.color = startColor;
        
        AnimateIn();
    }

    private void AnimateIn()
    {
        rectTransform.DOAnchorPosY(endY, duration)
            .SetEase(easeType)
            .SetDelay(delay);
        
        image.DOColor(endColor, duration)
            .SetEase(easeType)
            .SetDelay(delay);
    }
}
