using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ZalsaTor.Localization;

/// <summary>
/// Does the host's part: builds the launcher's scene from the real components, runs it at 60
/// frames a second and acts as the user, printing what the screen shows after each step.
/// Arguments: [CONFIG_URL [LANGUAGE]], by default stubs/game_config.json and en.
/// </summary>
public static class Program
{
    private static readonly string[] NewsFields = { "news1Title", "news1Date", "news1Text", "news2Title", "news2Date", "news2Text" };

    public static void Main(string[] args)
    {
        string configUrl = args.Length > 0 ? args[0] : new Uri(Path.Combine(AppContext.BaseDirectory, "game_config.json")).AbsoluteUri;
        string language = args.Length > 1 ? args[1] : "en";

        NewsManager news = new GameObject("News").AddComponent<NewsManager>();
        Set(news, "configUrl", configUrl);
        TextMeshProUGUI[] texts = NewsFields.Select(field => new GameObject(field).AddComponent<TextMeshProUGUI>()).ToArray();
        // NewsFields and texts share one order, so texts[i] fills the field named NewsFields[i],
        // and Show prints them in that order.
        for (int i = 0; i < texts.Length; i++) Set(news, NewsFields[i], texts[i]);

        var logo = new GameObject("Logo", typeof(Image), typeof(GameObjectAnimatorX));
        var banner = new GameObject("Banner", typeof(UIImageAnimatorY));
        Set(banner.GetComponent<UIImageAnimatorY>(), "delay", 0.5f);
        var spinner = new GameObject("Spinner", typeof(SlowRotateZ));

        UIColorScheme scheme = ScriptableObject.CreateInstance<UIColorScheme>();
        UIColorApplier category = Colored(new GameObject("Category", typeof(Image), typeof(UIColorApplier)), scheme, UIColorType.InactiveButton);
        UIColorApplier label = Colored(new GameObject("CategoryLabel", typeof(TextMeshProUGUI), typeof(UIColorApplier)), scheme, UIColorType.InactiveText);
        OpenURL site = new GameObject("SiteButton", typeof(Image), typeof(OpenURL)).GetComponent<OpenURL>();
        Set(site, "url", "https://launcher.example/");

        void Show(string step)
        {
            Console.WriteLine($"--- {step} (t = {Time.time:F2} s, language {LocalizationManager.Current})");
            foreach (TextMeshProUGUI text in texts) Console.WriteLine($"    {text.name}: {text.text}");
            Console.WriteLine($"    Logo: x {logo.GetComponent<RectTransform>().anchoredPosition.x:F1}, {logo.GetComponent<Image>().color}");
            Console.WriteLine($"    Banner: y {banner.GetComponent<RectTransform>().anchoredPosition.y:F1}, {banner.GetComponent<Image>().color}");
            Console.WriteLine($"    Spinner: z {spinner.transform.localEulerAngles.z:F1}°");
            Console.WriteLine($"    Category: {category.GetComponent<Image>().color}, label {label.GetComponent<TextMeshProUGUI>().color}");
        }

        // 120 frames of 1/60 s each: every behaviour gets its Start on the first one, and
        // Time.time reads about 2.00 at the first snapshot.
        Run(2f);
        Show("Started");
        category.SetState(CategoryState.Hover);
        label.SetState(CategoryState.Hover);
        Show("Hover over the category");
        category.SetState(CategoryState.Active);
        label.SetState(CategoryState.Active);
        Show("Category selected");
        site.Open();
        Show("Site button clicked");
        // 30 more frames run after the switch, so behaviours and tweens get frames to react before
        // the snapshot.
        LocalizationManager.SetLanguage(language);
        Run(0.5f);
        Show("Language " + language);
        Player.Quit();
    }

    private static void Run(float seconds)
    {
        // Counts frames, not wall time: 2 s gives 120 frames and 0.5 s gives 30. The sleep is 16
        // ms by integer division and only paces the output.
        for (int frame = 0; frame < seconds * 60f; frame++)
        {
            Player.Frame(1f / 60f);
            Thread.Sleep(1000 / 60);
        }
    }

    private static UIColorApplier Colored(GameObject gameObject, UIColorScheme scheme, UIColorType type)
    {
        UIColorApplier applier = gameObject.GetComponent<UIColorApplier>();
        applier.colorScheme = scheme;
        applier.colorType = type;
        return applier;
    }

    /// <summary>
    /// Sets a serialized field, as loading a scene does.
    /// </summary>
    private static void Set(object target, string field, object value)
    {
        // A field name that does not exist makes GetField return null, and the SetValue call then
        // throws NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }
}
