using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using Xunit;
using ZalsaTor.Localization;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: HOME in a temporary folder, an empty news cache, the console caught, frames
/// run on demand, and the run ended and the language set back to Russian after each test.
/// </summary>
public abstract class Stage : IDisposable
{
    protected static readonly string Home = Directory.CreateTempSubdirectory("launcher-ui-").FullName;
    protected static readonly string ConfigUrl = new Uri(Path.Combine(Home, "game_config.json")).AbsoluteUri;
    private static readonly string[] NewsFields = { "news1Title", "news1Date", "news1Text", "news2Title", "news2Date", "news2Text" };
    private readonly TextWriter console = Console.Out;
    protected readonly StringWriter Log = new StringWriter();
    protected TextMeshProUGUI[] NewsTexts;

    static Stage()
    {
        Environment.SetEnvironmentVariable("HOME", Home);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
    }

    protected Stage()
    {
        Console.SetOut(Log);
        PlayerPrefs.SetString("launcher_config_cache", "");
    }

    /// <summary>
    /// The six news texts, joined with '|'.
    /// </summary>
    protected string Shown => string.Join("|", NewsTexts.Select(text => text.text));

    protected static void Frames(int count, float deltaTime = 0.1f)
    {
        for (int i = 0; i < count; i++) Player.Frame(deltaTime);
    }

    /// <summary>
    /// Sets a serialized field, as loading a scene does.
    /// </summary>
    protected static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    protected static void WriteConfig(string news)
    {
        File.WriteAllText(new Uri(ConfigUrl).LocalPath, "{\"launcher\": {\"news\": [" + news + "]}}");
    }

    /// <summary>
    /// A NewsManager with its six texts, started on configUrl and given a frame to load.
    /// </summary>
    protected NewsManager StartNews(string configUrl, float refreshInterval = 300f)
    {
        NewsManager news = new GameObject("News").AddComponent<NewsManager>();
        Set(news, "configUrl", configUrl);
        Set(news, "refreshInterval", refreshInterval);
        NewsTexts = NewsFields.Select(field => new GameObject(field).AddComponent<TextMeshProUGUI>()).ToArray();
        for (int i = 0; i < NewsTexts.Length; i++) Set(news, NewsFields[i], NewsTexts[i]);
        Frames(2);
        return news;
    }

    public void Dispose()
    {
        Player.Quit();
        LocalizationManager.SetLanguage("ru");
        Console.SetOut(console);
    }
}
