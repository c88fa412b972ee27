/*
 * Checks how OpenURL logs the URL it opens and how UIColorApplier picks a colour from a
 * UIColorScheme by UIColorType and CategoryState. The targets cover Image, TextMeshProUGUI and
 * SpriteRenderer.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UiTests : Stage
{
    [Fact]
    public void OpenURLHandsTheUrlOnOrWarns()
    {
        var button = new GameObject("Site").AddComponent<OpenURL>();
        Set(button, "url", "https://launcher.example/site");
        button.Open();
        button.OpenCustomURL("");
        // Open yields an [OpenURL] line followed by a log line; OpenCustomURL with an empty string
        // adds nothing to the log.
        Assert.Equal("[OpenURL] https://launcher.example/site\n[Log] Открываю URL: https://launcher.example/site\n", Log.ToString());

        Set(button, "url", "");
        button.Open();
        // An empty url logs a warning instead.
        Assert.EndsWith("[Warning] URL не указан!\n", Log.ToString());
    }

    [Fact]
    public void UIColorApplierColoursFromTheScheme()
    {
        var scheme = ScriptableObject.CreateInstance<UIColorScheme>();
        UIColorApplier button = Applier(typeof(Image), scheme, UIColorType.InactiveButton);
        UIColorApplier icon = Applier(typeof(Image), scheme, UIColorType.InactiveIcon);
        UIColorApplier label = Applier(typeof(TextMeshProUGUI), scheme, UIColorType.InactiveText);
        // With no scheme the applier leaves the Image's own gray.
        UIColorApplier unthemed = Applier(typeof(Image), null, UIColorType.ActiveButton);
        unthemed.GetComponent<Image>().color = Color.gray;
        // This element starts with no renderer at all.
        UIColorApplier late = Applier(null, scheme, UIColorType.PremiumColor);

        // One frame applies the inactive colours chosen through the public fields.
        Frames(1);
        Assert.Equal(scheme.inactiveButtonColor, button.GetComponent<Image>().color);
        Assert.Equal(Color.gray, unthemed.GetComponent<Image>().color);

        // SetState switches at once, picking the colour by both the element's type and the new
        // state.
        button.SetState(CategoryState.Hover);
        icon.SetState(CategoryState.Active);
        label.SetState(CategoryState.Hover);
        Assert.Equal(scheme.hoverButtonColor, button.GetComponent<Image>().color);
        Assert.Equal(scheme.activeIconColor, icon.GetComponent<Image>().color);
        Assert.Equal(scheme.hoverTextColor, label.GetComponent<TextMeshProUGUI>().color);

        var sprite = late.gameObject.AddComponent<SpriteRenderer>();
        // RefreshColor picks up a renderer added after start.
        late.RefreshColor();
        Assert.Equal(scheme.premiumColor, sprite.color);
    }

    private static UIColorApplier Applier(System.Type component, UIColorScheme scheme, UIColorType type)
    {
        // A null component type creates a bare GameObject.
        var gameObject = component == null ? new GameObject("Element") : new GameObject("Element", component);
        var applier = gameObject.AddComponent<UIColorApplier>();
        applier.colorScheme = scheme;
        applier.colorType = type;
        return applier;
    }
}
