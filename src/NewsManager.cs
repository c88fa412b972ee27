/*
 * Fills two news blocks of text fields from the news list in a JSON launcher config. Start first
 * renders the config cached in PlayerPrefs, or placeholder text if there is none. It then fetches
 * the config URL and can refetch it every refreshInterval seconds. Every cached or downloaded body
 * goes through ApplyConfig. ApplyConfig ignores text it has already accepted, parses launcher.news
 * (using a manual text scan when the parser throws or yields null), caches network results and
 * re-renders. RenderNews picks per-language fields through a fallback chain, and it runs again on
 * each language change while the object is alive.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine.Networking;
using ZalsaTor.Localization;

/// <summary>
/// The localized view of one entry as it is shown; LocalizeNews fills every field with a non-null
/// string.
/// </summary>
[System.Serializable]
public class NewsItem
{
    public string title;
    public string date;
    public string text;
}

public class NewsManager : MonoBehaviour
{
    [Header("Config Settings")]
    [SerializeField] private string configUrl = "https://launcher.example/game_config.json";
    
    [Header("News Block 1")]
    [SerializeField] private TextMeshProUGUI news1Title;
    [SerializeField] private TextMeshProUGUI news1Date;
    [SerializeField] private TextMeshProUGUI news1Text;
    
    [Header("News Block 2")]
    [SerializeField] private TextMeshProUGUI news2Title;
    [SerializeField] private TextMeshProUGUI news2Date;
    [SerializeField] private TextMeshProUGUI news2Text;
    
    [Header("Settings")]
    [SerializeField] private bool loadOnStart = true;
    /// <summary>
    /// Seconds between refetches; zero or less disables them. The value is read once, when the
    /// refresh loop starts.
    /// </summary>
    [SerializeField] private float refreshInterval = 300f;
    
    /// <summary>
    /// The PlayerPrefs key that holds the last downloaded config that parsed.
    /// </summary>
    private const string CacheKey = "launcher_config_cache";
    /// <summary>
    /// Raw entry dictionaries from the last accepted config. It stays null until a config parses,
    /// and the null checks below use that to decide on placeholders.
    /// </summary>
    private List<Dictionary<string, object>> loadedNews;
    /// <summary>
    /// The exact text of the last accepted config. A config that failed to parse is not stored
    /// here, so it is parsed again if it arrives again.
    /// </summary>
    private string lastConfigJson;

    void Start()
    {
        LocalizationManager.OnLanguageChanged += RenderNews;

        // Мгновенно из кэша, без ожидания сети; при отсутствии — дефолт.
        string cached = PlayerPrefs.GetString(CacheKey, "");
        // Passing false keeps the cached text from being written back to PlayerPrefs.
        if (!string.IsNullOrEmpty(cached)) ApplyConfig(cached, false);
        // Reached when there is no cache or the cache did not parse.
        if (loadedNews == null) SetDefaultNews();

        if (loadOnStart)
            StartCoroutine(LoadNews());

        if (refreshInterval > 0)
            StartCoroutine(PeriodicRefresh());
    }

    void OnDestroy()
    {
        LocalizationManager.OnLanguageChanged -= RenderNews;
    }
    
    private IEnumerator PeriodicRefresh()
    {
        var wait = new WaitForSeconds(refreshInterval);
        while (true)
        {
            yield return wait;
            // Yielding the enumerator runs the fetch as a nested coroutine, so the next wait
            // starts only after the request ends and periodic requests never overlap.
            yield return LoadNews();
        }
    }
    
    private void RefreshNews()
    {
        StartCoroutine(LoadNews());
    }
    
    private IEnumerator LoadNews()
    {
        using (UnityWebRequest request = UnityWebRequest.Get(configUrl))
        {
            yield return request.SendWebRequest();
            
            if (request.result != UnityWebRequest.Result.Success)
            {
                Debug.LogError("Ошибка загрузки новостей: " + request.error);
                // A failed fetch keeps whatever is already shown; placeholders appear only if
                // nothing has ever loaded.
                if (loadedNews == null) SetDefaultNews();
                yield break;
            }

            ApplyConfig(request.downloadHandler.text, true);
        }
    }

    // Парсит конфиг и, при изменении, обновляет загруженные новости и рендерит.
    private void ApplyConfig(string json, bool saveToCache)
    {
        // Identical text returns before parsing, so an unchanged config does not re-render.
        if (json == lastConfigJson) return;

        List<Dictionary<string, object>> parsed = ParseNewsFromConfig(json);
        // Only a failed legacy scan yields null. An empty list is accepted and renders the
        // "nothing for this language" template.
        if (parsed == null)
        {
            if (loadedNews == null) SetDefaultNews();
            return;
        }

        loadedNews = parsed;
        lastConfigJson = json;
        if (saveToCache)
        {
            PlayerPrefs.SetString(CacheKey, json);
            PlayerPrefs.Save();
        }

        Debug.Log($"Загружено новостей: {parsed.Count}");
        RenderNews();
    }
    
    // Показывает первые два блока новостей, доступных для текущего языка.
    private void RenderNews()
    {
        // Unity reports a destroyed component as equal to null, so a late callback does nothing.
        if (this == null) return;
        if (loadedNews == null) { SetDefaultNews(); return; }

        string lang = LocalizationManager.Current;
        var available = new List<NewsItem>();
        foreach (Dictionary<string, object> raw in loadedNews)
        {
            NewsItem item = LocalizeNews(raw, lang);
            if (item != null) available.Add(item);
        }

        // The template writes only block 1, so block 2 keeps its previous text.
        if (available.Count == 0) { SetNoTranslatedNews(); return; }

        ShowNews(available[0], news1Title, news1Date, news1Text);
        // With a single entry, block 2 also keeps its previous text.
        if (available.Count >= 2) ShowNews(available[1], news2Title, news2Date, news2Text);
    }

    private static void ShowNews(NewsItem item, TextMeshProUGUI title,
                                 TextMeshProUGUI date, TextMeshProUGUI text)
    {
        if (title != null) title.text = item.title ?? "";
        if (date != null) date.text = item.date ?? "";
        if (text != null) text.text = item.text ?? "";
    }

    // Заголовок/текст новости под язык; null, если ни на одном из translation-chain
    // не нашлось перевода.
    private static NewsItem LocalizeNews(Dictionary<string, object> raw, string lang)
    {
        string commonDate = LauncherJson.GetString(raw, "date") ?? "";
        // Russian reads the unsuffixed keys. Every other language reads keys suffixed with a code,
        // such as "title_en", and never falls back to the unsuffixed ones.
        if (lang == "ru")
        {
            string title = LauncherJson.GetString(raw, "title");
            string text = LauncherJson.GetString(raw, "text");
            if (string.IsNullOrEmpty(title) && string.IsNullOrEmpty(text)) return null;
            return new NewsItem { title = title ?? "", date = commonDate, text = text ?? "" };
        }
        // Example: "es-419" tries es-419, then es, then en; "de" tries de, then en; "en" tries
        // only en. The first code with a non-empty title or text wins.
        foreach (string code in TranslationChain(lang))
        {
            string title = LauncherJson.GetString(raw, "title_" + code);
            string text = LauncherJson.GetString(raw, "text_" + code);
            // A per-language date replaces the shared date unless GetString returns null for it.
            string date = LauncherJson.GetString(raw, "date_" + code);
            if (!string.IsNullOrEmpty(title) || !string.IsNullOrEmpty(text))
                return new NewsItem { title = title ?? "", date = date ?? commonDate, text = text ?? "" };
        }
        return null;
    }

    private static IEnumerable<string> TranslationChain(string lang)
    {
        yield return lang;
        if (lang == "es-419") yield return "es";
        if (lang == "es") yield return "es-419";
        if (lang != "en") yield return "en";
    }

    // Новости лежат в общем launcher-конфиге под ключом launcher.news.
    private List<Dictionary<string, object>> ParseNewsFromConfig(string json)
    {
        try
        {
            // A missing launcher or news key gives an empty list, not null, so the manual scan is
            // used only when parsing throws or returns null.
            Dictionary<string, object> root = LauncherJson.ParseObject(json);
            if (root != null)
            {
                var news = new List<Dictionary<string, object>>();
                if (root.TryGetValue("launcher", out object launcherObj) &&
                    launcherObj is Dictionary<string, object> launcher &&
                    launcher.TryGetValue("news", out object newsObj) &&
                    newsObj is List<object> newsList)
                {
                    foreach (object item in newsList)
                    {
                        if (item is Dictionary<string, object> newsItem)
                            news.Add(newsItem);
                    }
                }
                return news;
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("Ошибка парсинга новостей из конфига: " + ex.Message);
        }

        // Фоллбэк: ручной разбор текста конфига.
        return ParseNewsLegacy(json);
    }

    private List<Dictionary<string, object>> ParseNewsLegacy(string json)
    {
        try
        {
            // Each search needs the exact text, with no space before the colon. The array is taken
            // as the text between the first '[' after "news": and the first ']' after that '['.
            int launcherIndex = json.IndexOf("\"launcher\":");
            if (launcherIndex == -1) return null;

            int newsIndex = json.IndexOf("\"news\":", launcherIndex);
            if (newsIndex == -1) return null;

            int startBracket = json.IndexOf('[', newsIndex);
            if (startBracket == -1) return null;

            int endBracket = json.IndexOf(']', startBracket);
            if (endBracket == -1) return null;

            string newsJson = json.Substring(startBracket + 1, endBracket - startBracket - 1);
            var news = new List<Dictionary<string, object>>();
            // Tracks how deeply '{' and '}' are nested, so a nested object stays inside its entry.
            // Each top-level object becomes one entry.
            int depth = 0;
            int itemStart = 0;

            for (int i = 0; i < newsJson.Length; i++)
            {
                if (newsJson[i] == '{')
                {
                    if (depth == 0) itemStart = i;
                    depth++;
                }
                else if (newsJson[i] == '}')
                {
                    depth--;
                    if (depth == 0)
                    {
                        string item = newsJson.Substring(itemStart, i - itemStart + 1);
                        // These entries have only unsuffixed keys, so only the Russian branch of
                        // LocalizeNews can show them.
                        news.Add(new Dictionary<string, object>
                        {
                            ["title"] = ExtractJsonValue(item, "title"),
                            ["date"] = ExtractJsonValue(item, "date"),
                            ["text"] = ExtractJsonValue(item, "text")
                        });
                    }
                }
            }
            // Returns an empty list when the array holds no objects. Any exception in the scan
            // returns null instead.
            return news;
        }
        catch (Exception ex)
        {
            Debug.LogError("Ошибка парсинга новостей из конфига: " + ex.Message);
            return null;
        }
    }
    
    /// <summary>
    /// Finds the first "key": in the item and skips spaces and the opening quote after it. A quoted
    /// value runs until an unescaped quote; an unquoted value runs until ',' or '}'. A missing key
    /// gives "".
    /// </summary>
    private string ExtractJsonValue(string json, string key)
    {
        string pattern = "\"" + key + "\":";
        int index = json.IndexOf(pattern);
        if (index == -1) return "";
        
        int start = index + pattern.Length;
        while (start < json.Length && json[start] == ' ') start++;
        if (start < json.Length && json[start] == '"') start++;
        if (start >= json.Length) return "";
        
        int end = start;
        // The character before start is a quote only if an opening quote was skipped. Escapes are
        // left in place: "Hi \"x\"" comes back as Hi \"x\" with its backslashes.
        if (json[start-1] == '"')
        {
            while (end < json.Length && !(json[end] == '"' && (end == 0 || json[end-1] != '\\'))) end++;
        }
        else
        {
            while (end < json.Length && json[end] != ',' && json[end] != '}') end++;
        }
        
        // Trimming affects mostly unquoted values. Example: "date": 5 } gives "5".
        return end > start ? json.Substring(start, end - start).Trim() : "";
    }
    
    /// <summary>
    /// Placeholder shown before any config loads. The date is today's local date, and the block 2
    /// title is a fixed string that is not localized.
    /// </summary>
    private void SetDefaultNews()
    {
        if (news1Title != null) news1Title.text = Localize.T("Добро пожаловать!");
        if (news1Date != null) news1Date.text = DateTime.Now.ToString("dd.MM.yyyy");
        if (news1Text != null) news1Text.text = Localize.T("Загрузка новостей...");
        
        if (news2Title != null) news2Title.text = "ZalsaTor";
        if (news2Date != null) news2Date.text = "";
        if (news2Text != null) news2Text.text = Localize.T("Следите за обновлениями!");
    }

    // Шаблон «ничего для языка»: приветствие и просьба следить за обновлениями.
    private void SetNoTranslatedNews()
    {
        if (news1Title != null) news1Title.text = Localize.T("Добро пожаловать!");
        if (news1Date != null) news1Date.text = "";
        if (news1Text != null) news1Text.text = Localize.T("Следите за обновлениями!");
    }
    
    /// <summary>
    /// Starts a fetch outside the periodic loop, so two requests can run at once. ApplyConfig's
    /// text comparison stops an identical second response from rendering again.
    /// </summary>
    public void ForceRefresh()
    {
        StartCoroutine(LoadNews());
    }
}
