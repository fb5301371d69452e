using System.Globalization;

namespace ZenreVex.Config
{
    public static class LanguageHelper
    {
        /// <summary>
        /// Russian for a Russian-language Windows, English for any other.
        /// </summary>
        public static Languages GetDefaultLanguage()
        {
            return CultureInfo.InstalledUICulture.TwoLetterISOLanguageName == "ru" ? Languages.ru : Languages.en;
        }
    }
}
