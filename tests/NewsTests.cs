/*
 * Covers NewsManager's load path end to end: fetching the config from a file URL and showing the
 * first two news items in six text fields. It also checks that the raw config is cached in
 * PlayerPrefs, that a failed fetch falls back to the cache or to placeholders, and that refreshes
 * re-render only a changed config. The last tests check LauncherJson directly, both the values it
 * returns and the malformed input it rejects with FormatException. Stage's constructor empties the
 * cache before each test.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class NewsTests : Stage
{
    private const string Season = """
        {"title": "Открытие сезона", "title_en": "Season opening", "date": "12.12.2026", "text": "Двойной опыт", "text_en": "Double experience"}
        """;
    private const string Maintenance = """
        {"title": "Технические работы", "date": "10.12.2026", "date_en": "Dec 10", "text": "Серверы недоступны", "text_en": "Servers down"}
        """;
    private const string Tournament = """
        {"title": "Турнир", "date": "15.12.2026", "text": "В субботу"}
        """;
    /// <summary>
    /// Expected text when Season and Maintenance are the first two items, shown in Russian.
    /// </summary>
    private const string SeasonShown = "Открытие сезона|12.12.2026|Двойной опыт|Технические работы|10.12.2026|Серверы недоступны";

    [Fact]
    public void LoadsTheConfigShowsTwoRussianItemsAndCachesIt()
    {
        // Three items are written; only two slots exist, but the log counts all three.
        WriteConfig(Season + "," + Maintenance + "," + Tournament);
        StartNews(ConfigUrl);

        Assert.Equal(SeasonShown, Shown);
        Assert.Contains("[Log] Загружено новостей: 3", Log.ToString());
        // The cache holds the whole config, including the item that was not shown.
        Assert.Contains("Турнир", PlayerPrefs.GetString("launcher_config_cache", ""));
    }

    [Fact]
    public void FailedLoadShowsTheDefaultsOrKeepsTheNews()
    {
        StartNews(ConfigUrl + ".missing");
        // In the placeholders the date slot is today's date, and the second group shows the brand
        // name, an empty date and a sign-off.
        Assert.Equal($"Добро пожаловать!|{DateTime.Now:dd.MM.yyyy}|Загрузка новостей...|ZalsaTor||Следите за обновлениями!", Shown);
        Assert.Contains("[Error] Ошибка загрузки новостей: ", Log.ToString());

        WriteConfig(Season + "," + Maintenance);
        NewsManager news = StartNews(ConfigUrl);
        // After a successful load, a failed refresh keeps the news already shown.
        Set(news, "configUrl", ConfigUrl + ".missing");
        news.ForceRefresh();
        Frames(2);
        Assert.Equal(SeasonShown, Shown);
    }

    [Fact]
    public void CachedConfigShowsAtOnceWhenTheServerIsUnreachable()
    {
        // The cache is filled before the manager starts, so with the server unreachable the news
        // come from it.
        PlayerPrefs.SetString("launcher_config_cache", "{\"launcher\": {\"news\": [" + Season + "," + Maintenance + "]}}");
        StartNews(ConfigUrl + ".missing");

        Assert.Equal(SeasonShown, Shown);
    }

    [Fact]
    public void MalformedConfigFallsBackToTheLegacyParser()
    {
        // The trailing comma makes the config invalid JSON; an error is logged, yet both items are
        // still shown.
        WriteConfig(Season + "," + Maintenance + ",");
        StartNews(ConfigUrl);

        Assert.Contains("[Error] Ошибка парсинга новостей из конфига: ", Log.ToString());
        Assert.Equal(SeasonShown, Shown);
    }

    [Fact]
    public void RefreshesShowAChangedConfigOnly()
    {
        WriteConfig(Season + "," + Maintenance);
        // A 1 s refresh interval, so the periodic refresh falls within the frames run below.
        NewsManager news = StartNews(ConfigUrl, 1f);
        // Overwriting a text shows whether a refresh re-rendered; with the same config it must
        // not.
        NewsTexts[0].text = "untouched";
        news.ForceRefresh();
        Frames(2);
        Assert.Equal("untouched", NewsTexts[0].text);

        WriteConfig(Tournament + "," + Season);
        news.ForceRefresh();
        Frames(2);
        Assert.Equal("Турнир|15.12.2026|В субботу|Открытие сезона|12.12.2026|Двойной опыт", Shown);

        WriteConfig(Maintenance + "," + Tournament);
        // No ForceRefresh here: within nine frames, 0.9 s, the periodic refresh is expected to
        // show the new first item.
        Frames(9);
        Assert.Equal("Технические работы", NewsTexts[0].text);
    }

    [Fact]
    public void LauncherJsonReadsTheConfigsValues()
    {
        // One document exercises every escape, a nested array of mixed values, an exponent number,
        // true, false, null and an empty object.
        Dictionary<string, object> root = LauncherJson.ParseObject("""
            { "launcher": { "news": [ {"title": "Q\"\\\/\n\t\u00e9\u041f"}, 1 ] }, "n": -2.5e1, "on": true, "off": false, "none": null, "empty": {} }
            """);
        var news = (List<object>)((Dictionary<string, object>)root["launcher"])["news"];
        Assert.Equal("Q\"\\/\n\téП", LauncherJson.GetString((Dictionary<string, object>)news[0], "title"));
        // Numbers parse as double; GetString formats -2.5e1 as -25 and booleans as True and False.
        Assert.Equal(1d, news[1]);
        Assert.Equal("-25", LauncherJson.GetString(root, "n"));
        Assert.Equal("True", LauncherJson.GetString(root, "on"));
        Assert.Equal("False", LauncherJson.GetString(root, "off"));
        // A JSON null and a missing key both give null.
        Assert.Null(LauncherJson.GetString(root, "none"));
        Assert.Null(LauncherJson.GetString(root, "missing"));
        Assert.Empty((Dictionary<string, object>)root["empty"]);
        // A top-level array is not an error: ParseObject returns null.
        Assert.Null(LauncherJson.ParseObject(" [1, 2] "));
    }

    /// <summary>
    /// The cases are a trailing comma, an unclosed object, an unterminated string, an unquoted key,
    /// an unknown escape, and text after the object.
    /// </summary>
    [Theory]
    [InlineData("{\"a\": 1,}")]
    [InlineData("{\"a\": [1, 2]")]
    [InlineData("{\"a\": \"text}")]
    [InlineData("{a: 1}")]
    [InlineData("{\"a\": \"\\x\"}")]
    [InlineData("{\"a\": 1} 2")]
    public void LauncherJsonRejectsMalformedText(string json)
    {
        Assert.Throws<FormatException>(() => LauncherJson.ParseObject(json));
    }
}
