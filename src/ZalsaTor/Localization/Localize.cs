using System.Collections.Generic;

namespace ZalsaTor.Localization
{
    /// <summary>
    /// Translates the UI's Russian source strings into the current language.
    /// </summary>
    public static class Localize
    {
        /// <summary>
        /// Keys are the exact Russian source strings. Text missing from the table comes back
        /// unchanged in every language.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, string>> Translations =
            new Dictionary<string, Dictionary<string, string>>
            {
                ["Добро пожаловать!"] = new Dictionary<string, string>
                {
                    ["en"] = "Welcome!",
                    ["de"] = "Willkommen!",
                    ["es"] = "¡Bienvenido!",
                    ["es-419"] = "¡Bienvenido!",
                    ["zh"] = "欢迎！",
                    ["ja"] = "ようこそ！",
                    ["ko"] = "환영합니다!"
                },
                ["Загрузка новостей..."] = new Dictionary<string, string>
                {
                    ["en"] = "Loading news...",
                    ["de"] = "Neuigkeiten werden geladen...",
                    ["es"] = "Cargando noticias...",
                    ["es-419"] = "Cargando noticias...",
                    ["zh"] = "正在加载新闻...",
                    ["ja"] = "ニュースを読み込んでいます...",
                    ["ko"] = "뉴스를 불러오는 중..."
                },
                ["Следите за обновлениями!"] = new Dictionary<string, string>
                {
                    ["en"] = "Stay tuned for updates!",
                    ["de"] = "Bleib auf dem Laufenden!",
                    ["es"] = "¡Mantente atento a las novedades!",
                    ["es-419"] = "¡Mantente atento a las novedades!",
                    ["zh"] = "敬请关注更新！",
                    ["ja"] = "アップデートをお楽しみに！",
                    ["ko"] = "업데이트를 기대해 주세요!"
                }
            };

        /// <summary>
        /// The key itself for Russian, else its translation, else the English one, else the key.
        /// </summary>
        public static string T(string russian)
        {
            // The language is read on each call, so text has to be fetched again after the
            // language changes.
            string lang = LocalizationManager.Current;
            if (lang == "ru" || !Translations.TryGetValue(russian, out Dictionary<string, string> texts))
                return russian;
            // Codes match exactly, with no prefix fallback: "es-419" has its own entries, while
            // "de-AT" or "fr" gets the English text.
            if (texts.TryGetValue(lang, out string text) || texts.TryGetValue("en", out text))
                return text;
            return russian;
        }
    }
}
