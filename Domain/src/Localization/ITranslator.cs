/*
 * Contract for a translation service: setting it up, translating text with arguments, switching
 * and querying the active language, and listing the available and default languages.
 */
using System.Collections.Generic;

namespace Domain.Localization
{
    public interface ITranslator
    {
        bool Init();
        string Translate(string text, params object[] args);
        bool SetLanguage(string languageCode);
        string ActiveLanguageCode { get; }
        string DefaultLanguageCode { get; }
        Dictionary<string, string> GetAvailableLanguages();
        KeyValuePair<string, string> GetDefaultLanguage();
        bool IsSupported(string languageCode);
    }
}
