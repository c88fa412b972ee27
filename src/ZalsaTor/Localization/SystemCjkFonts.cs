/*
 * Builds TextMeshPro fallback fonts from CJK fonts installed on the operating system and puts them
 * at the front of the global fallback list when a Chinese, Japanese or Korean language code is
 * applied. Apply maps the code to a family and creates one font asset per family on its first
 * call. It then orders the fallbacks: the selected family first, the other found families next,
 * and the original global fallbacks last, without duplicates. The first global list seen is saved
 * so Cleanup can restore it. ResetStatics clears the cache and flags at subsystem registration, so
 * nothing carries over between play sessions when domain reload is off.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using TMPro;
using UnityEngine;

namespace ZalsaTor.Localization
{
    /// <summary>
    /// Шрифты CJK берём из шрифтов операционной системы напрямую, без поставки
    /// шрифта в репозитории.
    /// </summary>
    internal static class SystemCjkFonts
    {
        /// <summary>
        /// Set before any font is created, so a system with no matching fonts is scanned only once;
        /// later Apply calls then stop at the empty cache.
        /// </summary>
        private static bool _created;
        /// <summary>
        /// Holds the global fallbacks as they were before the first successful Apply; null means
        /// there is nothing for Cleanup to restore.
        /// </summary>
        private static List<TMP_FontAsset> _originalGlobalFallbacks;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void ResetStatics()
        {
            _fonts.Clear();
            _created = false;
            _originalGlobalFallbacks = null;
        }

        /// <summary>
        /// For each family, file names in order of preference; the first one present and loadable
        /// wins. Only the file name is compared, through Key, so its directory does not matter.
        /// </summary>
        private static readonly Dictionary<string, string[]> Candidates =
            new Dictionary<string, string[]>
            {
                // Упрощённый китайский: шрифты Windows и macOS.
                ["SC"] = new[]
                {
                    "msyhbd.ttc", "msyh.ttc", "simhei.ttf",
                    "deng.ttf", "simsun.ttc",
                    "Hiragino Sans GB.ttc", "STHeiti Medium.ttc",
                    "PingFang.ttc", "STHeiti Light.ttc", "Songti.ttc",
                    "Arial Unicode.ttf"
                },
                // Японский.
                ["JP"] = new[]
                {
                    "YuGothB.ttc", "YuGothM.ttc", "meiryob.ttc",
                    "meiryo.ttc", "msgothic.ttc",
                    "ヒラギノ角ゴシック W6.ttc", "ヒラギノ角ゴシック W5.ttc",
                    "ヒラギノ角ゴシック W4.ttc", "ヒラギノ角ゴシック W3.ttc",
                    "Arial Unicode.ttf"
                },
                // Корейский.
                ["KR"] = new[]
                {
                    "malgunbd.ttf", "malgun.ttf", "gulim.ttc",
                    "AppleSDGothicNeo.ttc", "AppleGothic.ttf",
                    "Arial Unicode.ttf"
                }
            };

        /// <summary>
        /// This order drives font creation and also the order in which non-selected families follow
        /// the chosen one.
        /// </summary>
        private static readonly string[] Families = { "SC", "JP", "KR" };

        private static readonly Dictionary<string, TMP_FontAsset> _fonts =
            new Dictionary<string, TMP_FontAsset>();

        /// <summary>
        /// Only these exact codes match; any other string, such as one with a region suffix, gives
        /// null and Apply does nothing.
        /// </summary>
        private static string FamilyFor(string code)
        {
            switch (code)
            {
                case "zh": return "SC";
                case "ja": return "JP";
                case "ko": return "KR";
                default: return null;
            }
        }

        public static void Apply(string code)
        {
            string family = FamilyFor(code);
            if (family == null)
                return;

            try
            {
                EnsureCreated();
                // No family font was found at all, so the global list is left as it is.
                if (_fonts.Count == 0)
                    return;

                List<TMP_FontAsset> originalFallbacks = TMP_Settings.fallbackFontAssets;
                // The list is copied only once, so switching between languages keeps the true
                // original rather than a list that already holds OS fonts.
                if (_originalGlobalFallbacks == null)
                    _originalGlobalFallbacks = originalFallbacks != null
                        ? new List<TMP_FontAsset>(originalFallbacks) : null;

                List<TMP_FontAsset> ordered = new List<TMP_FontAsset>();
                // Example: Apply("ja") with SC and JP found and KR missing gives [JP, SC, then the
                // original fallbacks].
                if (_fonts.TryGetValue(family, out TMP_FontAsset selected))
                    ordered.Add(selected);
                foreach (string other in Families)
                    if (other != family && _fonts.TryGetValue(other, out TMP_FontAsset font))
                        ordered.Add(font);
                // Original entries keep their order; null entries and entries already added are
                // skipped.
                if (originalFallbacks != null)
                    foreach (TMP_FontAsset existing in originalFallbacks)
                        if (existing != null && !ordered.Contains(existing))
                            ordered.Add(existing);

                TMP_Settings.fallbackFontAssets = ordered;
                RefreshActiveText();
            }
            catch (Exception e)
            {
                Debug.LogWarning("[Localization] Не удалось подключить системные CJK-шрифты: " + e.Message);
            }
        }

        public static void Cleanup()
        {
            if (_originalGlobalFallbacks == null)
                return;

            // An exception here is ignored so that the snapshot is still cleared.
            try { TMP_Settings.fallbackFontAssets = _originalGlobalFallbacks; }
            catch { }
            _originalGlobalFallbacks = null;
        }

        private static void EnsureCreated()
        {
            if (_created)
                return;
            _created = true;

            Dictionary<string, string> available = new Dictionary<string, string>();

            // TTC/OTC — собрание шрифтов: берём первый индекс коллекции.
            // Системные шрифты Windows / macOS / Linux.
            foreach (string path in Font.GetPathsToOSFonts())
            {
                // When two paths share a key, the first path listed is kept.
                string key = Key(Path.GetFileName(path));
                if (!available.ContainsKey(key))
                    available[key] = path;
            }

            foreach (string family in Families)
            {
                foreach (string candidate in Candidates[family])
                {
                    if (!available.TryGetValue(Key(candidate), out string path))
                        continue;

                    // Arguments are face index 0, sampling point size 90, atlas padding 9 and a
                    // 1024×1024 atlas.
                    TMP_FontAsset created = TMP_FontAsset.CreateFontAsset(
                        path, 0, 90, 9,
                        UnityEngine.TextCore.LowLevel.GlyphRenderMode.SDFAA, 1024, 1024);
                    // A file that fails to load falls through to the next candidate in the same
                    // family.
                    if (created == null)
                        continue;

                    created.name = "OS CJK " + family + " (" + Path.GetFileName(path) + ")";
                    _fonts[family] = created;
                    Debug.Log("[Localization] CJK " + family + ": " + path);
                    break;
                }
                if (!_fonts.ContainsKey(family))
                    Debug.LogWarning("[Localization] В системе не найден шрифт для " + family
                                     + " — символы могут быть квадратиками.");
            }
        }

        private static string Key(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return string.Empty;
            // FormKC makes composed and decomposed spellings of the same name, such as the
            // Japanese candidates, compare equal; if it fails, the name is only lowercased.
            try { fileName = fileName.Normalize(NormalizationForm.FormKC); }
            catch { }
            return fileName.ToLowerInvariant();
        }

        /// <summary>
        /// Динамические SDF-глифы добавляются лениво, поэтому после
        /// смены языка заново разбираем текст компонентов на сценах.
        /// </summary>
        private static void RefreshActiveText()
        {
            // FindObjectsOfTypeAll also returns components on prefabs and other assets, so the
            // scene check limits the update to objects in loaded scenes.
            TMP_Text[] all = Resources.FindObjectsOfTypeAll<TMP_Text>();
            for (int i = 0; i < all.Length; i++)
            {
                TMP_Text text = all[i];
                if (text != null && text.gameObject.scene.IsValid())
                    text.ForceMeshUpdate(false, true);
            }
        }
    }
}
