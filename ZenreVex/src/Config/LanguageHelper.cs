using System.Globalization;
using System.Threading;

namespace ZenreVex.Config
{
    public static class LanguageHelper
    {
        /// <summary>
        /// Before anything is loaded, a user who chose no language gets the program in the default
        /// one, since the program has no other texts.
        /// </summary>
        public static void OnPreviewApplicatonLoading()
        {
            if (ConfigLanguage.I.CustomLanguage != null)
                return;
            var culture = new CultureInfo(GetDefaultLanguage() == Languages.en ? "en-US" : "ru");
            Thread.CurrentThread.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
        }

        /// <summary>
        /// Russian for a Russian-language Windows, English for any other.
        /// </summary>
        public static Languages GetDefaultLanguage()
        {
            return CultureInfo.InstalledUICulture.TwoLetterISOLanguageName == "ru" ? Languages.ru : Languages.en;
        }
    }
}
