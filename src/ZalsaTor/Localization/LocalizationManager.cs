using System;
using UnityEngine;

namespace ZalsaTor.Localization
{
    /// <summary>
    /// The UI language. It starts as Russian, the language of the source strings.
    /// </summary>
    public static class LocalizationManager
    {
        public static string Current { get; private set; } = "ru";

        public static event Action OnLanguageChanged;

        /// <summary>
        /// Gives TextMeshPro its original fallback fonts back when the game ends.
        /// </summary>
        static LocalizationManager()
        {
            Application.quitting += SystemCjkFonts.Cleanup;
        }

        /// <summary>
        /// Fonts come first, so that zh, ja and ko have their OS CJK fallbacks before the
        /// listeners re-render.
        /// </summary>
        public static void SetLanguage(string code)
        {
            Current = code;
            SystemCjkFonts.Apply(code);
            OnLanguageChanged?.Invoke();
        }
    }
}
