/*
 * Checks that news text follows LocalizationManager.SetLanguage. News items re-render through a
 * chain of language-suffixed JSON fields, and the built-in placeholders are translated too. CJK
 * languages swap OS fonts into TMP's fallback list until the player quits. Fields with a suffix
 * such as _en or _es hold a translation, while unsuffixed fields are the Russian base.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using ZalsaTor.Localization;

public class LocalizationTests : Stage
{
    private const string Season = """
        {"title": "Открытие сезона", "date": "12.12.2026", "text": "Двойной опыт",
         "title_en": "Season opening", "text_en": "Double experience",
         "title_es": "Nueva temporada", "date_es": "12/12/2026", "text_es": "Doble experiencia"}
        """;
    private const string Maintenance = """
        {"title": "Технические работы", "date": "10.12.2026", "text": "Серверы недоступны",
         "title_en": "Maintenance", "text_en": "Servers down", "title_de": "Wartung"}
        """;

    [Fact]
    public void SwitchingLanguageRerendersNewsAndPlaceholders()
    {
        // This first manager's load fails, so its texts hold the placeholders; its array is kept
        // before StartNews replaces NewsTexts with the second manager's.
        StartNews(ConfigUrl + ".missing");
        TextMeshProUGUI[] placeholders = NewsTexts;
        WriteConfig(Season + "," + Maintenance);
        StartNews(ConfigUrl);

        LocalizationManager.SetLanguage("en");

        // Maintenance has no date_en, so its base date shows.
        Assert.Equal("Season opening|12.12.2026|Double experience|Maintenance|10.12.2026|Servers down", Shown);
        NewsTexts = placeholders;
        // The placeholders re-render too, and the date slot is today's date in dd.MM.yyyy form.
        Assert.Equal($"Welcome!|{DateTime.Now:dd.MM.yyyy}|Loading news...|ZalsaTor||Stay tuned for updates!", Shown);
    }

    [Fact]
    public void NewsFollowTheTranslationChain()
    {
        WriteConfig(Season + "," + Maintenance);
        NewsManager news = StartNews(ConfigUrl);

        // es-419 takes Season's es fields, while Maintenance, which has no Spanish fields, shows
        // its English title and text with the base date.
        LocalizationManager.SetLanguage("es-419");
        Assert.Equal("Nueva temporada|12/12/2026|Doble experiencia|Maintenance|10.12.2026|Servers down", Shown);

        LocalizationManager.SetLanguage("de");
        // Maintenance, with only title_de, shows Wartung, its base date and an empty text; Season,
        // with no German fields, shows English.
        Assert.Equal("Season opening|12.12.2026|Double experience|Wartung|10.12.2026|", Shown);

        WriteConfig("""{"title": "Турнир", "date": "15.12.2026", "text": "В субботу"}""");
        news.ForceRefresh();
        Frames(2);
        // A config with one untranslated item leaves the first slot on the German placeholders and
        // the second slot unchanged.
        Assert.Equal("Willkommen!||Bleib auf dem Laufenden!|Wartung|10.12.2026|", Shown);

        // Once its manager is destroyed, a text no longer follows language changes.
        UnityEngine.Object.Destroy(news.gameObject);
        LocalizationManager.SetLanguage("en");
        Assert.Equal("Willkommen!", NewsTexts[0].text);
    }

    [Fact]
    public void CjkLanguagesPutTheOsFontsFirstUntilQuit()
    {
        string fonts = Directory.CreateDirectory(Path.Combine(Home, ".fonts")).FullName;
        // YuGothB.ttc holds text that is not a font, so the Japanese slot is expected to use
        // YuGothM.ttc.
        File.WriteAllText(Path.Combine(fonts, "YuGothB.ttc"), "not a font");
        File.WriteAllText(Path.Combine(fonts, "YuGothM.ttc"), "ttcf");
        File.WriteAllText(Path.Combine(fonts, "MSYH.TTC"), "ttcf");
        File.WriteAllBytes(Path.Combine(fonts, "malgun.ttf"), new byte[] { 0, 1, 0, 0 });
        var original = ScriptableObject.CreateInstance<TMP_FontAsset>();
        TMP_Settings.fallbackFontAssets = new System.Collections.Generic.List<TMP_FontAsset> { original };
        Frames(1);

        LocalizationManager.SetLanguage("de");
        Assert.Equal(new[] { original }, TMP_Settings.fallbackFontAssets);

        LocalizationManager.SetLanguage("ja");
        // Japanese puts the JP, SC and KR OS fonts, in that order, ahead of the original fallback,
        // which is mapped to null here.
        Assert.Equal(new[] { "OS CJK JP (YuGothM.ttc)", "OS CJK SC (MSYH.TTC)", "OS CJK KR (malgun.ttf)", null },
            TMP_Settings.fallbackFontAssets.Select(font => font == original ? null : font.name));

        // Quitting restores the original fallback list.
        Player.Quit();
        Assert.Equal(new[] { original }, TMP_Settings.fallbackFontAssets);
    }
}
