/*
 * Plays a one-shot entrance. Start snaps the object's x to startX and, if enabled, its color to
 * startColor. AnimateIn then tweens x to endX and the color to endColor, using one duration, ease
 * and delay for both. Objects with a RectTransform move by anchored position and others by local
 * position. Color goes to an Image if there is one, otherwise to a SpriteRenderer.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class GameObjectAnimatorX : MonoBehaviour
{
    [Header("Movement Settings")]
    [SerializeField] private float startX = -500f;
    [SerializeField] private float endX = 0f;
    [SerializeField] private float duration = 1f;
    [SerializeField] private Ease easeType = Ease.OutQuad;
    
    [Header("Color Settings")]
    [SerializeField] private Color startColor = Color.clear;
    [SerializeField] private Color endColor = Color.white;
    /// <summary>
    /// When false, the color is neither reset nor tweened, so the renderer keeps its own color.
    /// </summary>
    [SerializeField] private bool animateColor = true;
    
    [Header("Timing")]
    [SerializeField] private float delay = 0f;
    
    private RectTransform rectTransform;
    private Image image;
    private SpriteRenderer spriteRenderer;
    private Vector2 originalAnchoredPos;
    private Vector3 originalLocalPos;
    
    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        image = GetComponent<Image>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        
        if (rectTransform != null)
        {
            // Only x is replaced and y is kept. Example: startX -500, endX 0 and duration 1 slide
            // the object 500 units right over one second.
            Vector2 startPos = rectTransform.anchoredPosition;
            startPos.x = startX;
            rectTransform.anchoredPosition = startPos;
        }
        else
        {
            Vector3 startPos = transform.localPosition;
            startPos.x = startX;
            transform.localPosition = startPos;
        }
        
        if (animateColor)
        {
            if (image != null)
            {
                image.color = startColor;
            }
            else if (spriteRenderer != null)
            {
                spriteRenderer.color = startColor;
            }
        }
        
        // Must come after the resets above, because the tweens run from the current values to the
        // end values.
        AnimateIn();
    }
    
    private void AnimateIn()
    {
        if (rectTransform != null)
        {
            rectTransform.DOAnchorPosX(endX, duration)
                .SetEase(easeType)
                .SetDelay(delay);
        }
        else
        {
            transform.DOLocalMoveX(endX, duration)
                .SetEase(easeType)
                .SetDelay(delay);
        }
        
        if (animateColor)
        {
            if (image != null)
            {
                image.DOColor(endColor, duration)
                    .SetEase(easeType)
                    .SetDelay(delay);
            }
            else if (spriteRenderer != null)
            {
                spriteRenderer.DOColor(endColor, duration)
                    .SetEase(easeType)
                    .SetDelay(delay);
            }
        }
    }
}
