/*
 * Colors the text, image and sprite components on its own object with one color taken from a
 * shared scheme asset. Start caches those components, then applies the color for colorType.
 * SetState switches colorType to the Inactive, Hover or Active variant that fits the component
 * kind and applies it again. Components are looked up only in CacheComponents, so one added later
 * takes effect only after RefreshColor. UIColorScheme holds the color table and its inspector
 * defaults.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIColorApplier : MonoBehaviour
{
    [Header("Settings")]
    public UIColorScheme colorScheme;
    /// <summary>
    /// SetState overwrites this field, and its name also decides whether an image counts as an
    /// icon.
    /// </summary>
    public UIColorType colorType;
    
    // Private component references
    private TextMeshProUGUI textComponentUI;
    private TextMeshPro textComponent3D;
    private Image imageComponent;
    private SpriteRenderer spriteRenderer;

    /// <summary>
    /// Caching must come first. A SetState call before Start finds no components, so it keeps
    /// colorType and colors nothing.
    /// </summary>
    void Start()
    {
        CacheComponents();
        ApplyColor();
    }

    private void CacheComponents()
    {
        textComponentUI = GetComponent<TextMeshProUGUI>();
        textComponent3D = GetComponent<TextMeshPro>();
        imageComponent = GetComponent<Image>();
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void ApplyColor()
    {
        if (colorScheme == null) return;

        // Any UIColorType without a case here falls back to white.
        Color targetColor = colorType switch
        {
            UIColorType.ActiveButtonText => colorScheme.activeButtonTextColor,
            UIColorType.InactiveButtonText => colorScheme.inactiveButtonTextColor,
            UIColorType.ActivePanel => colorScheme.activePanelColor,
            UIColorType.InactivePanel => colorScheme.inactivePanelColor,
            UIColorType.AdditionalColor => colorScheme.additionalColor,
            UIColorType.White => colorScheme.whiteColor,
            UIColorType.PremiumColor => colorScheme.premiumColor,
            
            // Category colors
            UIColorType.InactiveButton => colorScheme.inactiveButtonColor,
            UIColorType.InactiveText => colorScheme.inactiveTextColor,
            UIColorType.InactiveIcon => colorScheme.inactiveIconColor,
            
            UIColorType.HoverButton => colorScheme.hoverButtonColor,
            UIColorType.HoverText => colorScheme.hoverTextColor,
            UIColorType.HoverIcon => colorScheme.hoverIconColor,
            
            UIColorType.ActiveButton => colorScheme.activeButtonColor,
            UIColorType.ActiveText => colorScheme.activeTextColor,
            UIColorType.ActiveIcon => colorScheme.activeIconColor,
            
            _ => Color.white
        };

        // Apply to all available components
        if (textComponentUI != null)
        {
            // Every cached component gets the same color; an Image with a text component on the
            // same object is colored too.
            textComponentUI.color = targetColor;
        }
        
        if (textComponent3D != null)
        {
            textComponent3D.color = targetColor;
        }
        
        if (imageComponent != null)
        {
            imageComponent.color = targetColor;
        }
        
        if (spriteRenderer != null)
        {
            spriteRenderer.color = targetColor;
        }
    }
    
    public void SetState(CategoryState state)
    {
        // This stays unchanged when no supported component was cached.
        UIColorType newType = colorType;
        
        // Determine if this is a text element (UI or 3D) or an icon
        bool isTextElement = textComponentUI != null || textComponent3D != null;
        // Text is checked first, so an object with both text and an image is treated as text. An
        // image counts as an icon only if the current type name contains "Icon". Because SetState
        // then stores an Icon type again, it stays an icon on later calls. An image set to a panel
        // color becomes a button on the first call.
        bool isIcon = (imageComponent != null || spriteRenderer != null) && colorType.ToString().Contains("Icon");
        bool isButton = (imageComponent != null || spriteRenderer != null) && !isIcon;
        
        if (isTextElement)
        {
            // For text elements (UI or 3D), use text colors
            newType = state switch
            {
                CategoryState.Inactive => UIColorType.InactiveText,
                CategoryState.Hover => UIColorType.HoverText,
                CategoryState.Active => UIColorType.ActiveText,
                _ => UIColorType.InactiveText
            };
        }
        else if (isIcon)
        {
            // For icon elements
            newType = state switch
            {
                CategoryState.Inactive => UIColorType.InactiveIcon,
                CategoryState.Hover => UIColorType.HoverIcon,
                CategoryState.Active => UIColorType.ActiveIcon,
                _ => UIColorType.InactiveIcon
            };
        }
        else if (isButton)
        {
            // For button elements
            newType = state switch
            {
                CategoryState.Inactive => UIColorType.InactiveButton,
                CategoryState.Hover => UIColorType.HoverButton,
                CategoryState.Active => UIColorType.ActiveButton,
                _ => UIColorType.InactiveButton
            };
        }
        
        colorType = newType;
        ApplyColor();
    }
    
    [ContextMenu("Debug Component Type")]
    private void DebugComponentType()
    {
        // Lists only what CacheComponents last found, so it reports nothing if that has not run.
        string componentInfo = "";
        
        if (textComponentUI != null)
            componentInfo += "TextMeshProUGUI (UI), ";
        if (textComponent3D != null)
            componentInfo += "TextMeshPro (3D), ";
        if (imageComponent != null)
            componentInfo += "Image (UI), ";
        if (spriteRenderer != null)
            componentInfo += "SpriteRenderer (2D), ";
            
        if (string.IsNullOrEmpty(componentInfo))
            componentInfo = "No supported components found";
        else
            componentInfo = componentInfo.TrimEnd(',', ' ');
            
        Debug.Log($"{gameObject.name} has components: {componentInfo}");
    }
    
    // Optional: Method to refresh color (useful when changing color scheme at runtime)
    [ContextMenu("Refresh Color")]
    public void RefreshColor()
    {
        // Looks components up again so that ones added or removed since Start are included.
        CacheComponents();
        ApplyColor();
    }
}

/// <summary>
/// The asset is made from the Create menu under UI/UI Color Scheme. Colors built from three floats
/// have alpha 1, and additionalColor is written as 0–255 channel values divided by 255.
/// </summary>
[CreateAssetMenu(fileName = "UIColorScheme", menuName = "UI/UI Color Scheme")]
public class UIColorScheme : ScriptableObject
{
    [Header("Button Text Colors")]
    public Color activeButtonTextColor = Color.white;
    public Color inactiveButtonTextColor = Color.gray;
    
    [Header("Panel Colors")]
    public Color activePanelColor = new Color(0.2f, 0.6f, 1f);
    public Color inactivePanelColor = new Color(0.5f, 0.5f, 0.5f);
    
    [Header("Category Colors")]
    [Space(5)]
    public Color inactiveButtonColor = new Color(0.4f, 0.4f, 0.4f);
    public Color inactiveTextColor = new Color(0.6f, 0.6f, 0.6f);
    public Color inactiveIconColor = new Color(0.5f, 0.5f, 0.5f);
    
    [Space(5)]
    public Color hoverButtonColor = new Color(0.8f, 0.8f, 0.2f);
    public Color hoverTextColor = new Color(1f, 1f, 1f);
    public Color hoverIconColor = new Color(1f, 0.9f, 0.3f);
    
    [Space(5)]
    public Color activeButtonColor = new Color(0.2f, 0.8f, 0.3f);
    public Color activeTextColor = new Color(1f, 1f, 1f);
    public Color activeIconColor = new Color(0.9f, 1f, 0.9f);
    
    [Header("Additional")]
    public Color additionalColor = new Color(253f/255f, 64f/255f, 78f/255f);
    public Color whiteColor = Color.white;
    public Color premiumColor = new Color(0.2f, 0.5f, 0.8f);
}
