/// <summary>
/// Visual state of a UI category, from idle through hovered to selected.
/// </summary>
public enum CategoryState
{
    Inactive, 
    Hover, 
    Active
}
/// <summary>
/// Scenes and prefabs store these values by number, so the explicit numbers stay unchanged.
/// </summary>
public enum UIColorType
{
    ActiveButtonText = 0,
    InactiveButtonText = 1,
    ActivePanel = 2,
    InactivePanel = 3,
    InactiveButton = 4,
    InactiveText = 5,
    InactiveIcon = 6,
    HoverButton = 7,
    HoverText = 8,
    HoverIcon = 9,
    ActiveButton = 10,
    ActiveText = 11,
    ActiveIcon = 12,
    AdditionalColor = 13,
    White = 14,
    PremiumColor = 15
}
