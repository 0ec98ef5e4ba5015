using System.Collections.Generic;

namespace Domain.Localization
{
    /// <summary>
    /// Model class for translations
    /// </summary>
    public class TranslationInfo
    {
        /// <summary>
        /// Country code of translations. Ex. en-US
        /// </summary>
        public string LanguageCode { get; set; }

        /// <summary>
        /// Translators who made these translations.
        /// </summary>
        public List<string> Translators { get; set; }

        /// <summary>
        /// Dictionary of translations
        /// </summary>
        public Dictionary<string, string> Translations { get; set; }
    }
}
