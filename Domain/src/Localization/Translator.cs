using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Common.Extensions;
using Common.Logging;
using Domain.Configuration;

namespace Domain.Localization
{

    /// <summary>
    /// Localization handler.
    /// Handling localization data. Load language files from harddisk
    /// and keeps active language strings in memory
    /// </summary>
    public class Translator : ITranslator
    {
        //Hold all translations with language codes
        private static Dictionary<string, Dictionary<string, string>> _translations =
            new Dictionary<string, Dictionary<string, string>>();

        private const string DEFAULT_LANGUAGE_CODE = "en-US";
        private const string DEFAULT_LANGUAGE_NAME = "English (United States)";
        private static string _activeLanguageCode;
        private readonly string languageFilesPath;

        public Translator(string languageFilesPath)
        {
            this.languageFilesPath = languageFilesPath;
        }

        #region ILocalization Members

        /// <summary>
        /// Active language country code. Ex. en-US
        /// </summary>
        public string ActiveLanguageCode
        {
            get
            {
                if (_activeLanguageCode.IsNullOrEmpty()) return DEFAULT_LANGUAGE_CODE;

                return _activeLanguageCode;
            }
        }

        public string DefaultLanguageCode
        {
            get
            {
                return DEFAULT_LANGUAGE_CODE;
            }
        }

        /// <summary>
        /// Initializes localization handling. Loads language files. Gets active language code.
        /// </summary>
        /// <returns>Returns TRUE if language files were initialized successfully</returns>
        public bool Init()
        {
            _activeLanguageCode = AppConfig.Settings.ActiveLanguage;

            Logger.Debug("Initializing translator... ActiveLanguageCode: {0}", _activeLanguageCode);

            List<string> filePaths;
            if (!TryToGetLanguageFilePaths(out filePaths))
            {
                Logger.Warn("Language file paths cannot be read from {0}.", languageFilesPath);
                return false;
            }

            foreach (string filePath in filePaths)
            {
                Logger.Debug("Language file path: {0}", filePath);

                string json = string.Empty;

                //If reading language file is OK Deserialize Json data
                if (TryToReadLanguageFile(filePath, out json))
                {
                    TranslationInfo translation;

                    //If Json data is OK then add it translations.
                    if (TryToDeserializeJSON(json, out translation))
                    {
                        Logger.Debug("Is translation null: {0}", translation == null);
                        try
                        {
                            _translations.Add(translation.LanguageCode, translation.Translations);
                        }
                        catch (ArgumentException ex)
                        {
                            Logger.Error(ex, "An argument exception occured while adding traslation key. LanguageCode: {0} FilePath: {1}", translation.LanguageCode, filePath);
                        }
                        catch (NullReferenceException ex)
                        {
                            Logger.Error(ex, "A null reference exception occured while trying to add a translation." +
                                             "LanguageCode: {0} FilePath: {1}", translation?.LanguageCode, filePath);
                        }
                    }
                    else
                    {
                        Logger.Warn("{0} language file cannot be deserialized.", Path.GetFileName(filePath));
                    }
                }
                else
                {
                    Logger.Warn("{0} language file cannot be read.", Path.GetFileName(filePath));
                }

            }

            Logger.Info("Translator has been initialized.");
            return true;
        }

        /// <summary>
        /// Get a translation according to given key and parameters.
        /// </summary>
        /// <param name="text">Json key</param>
        /// <param name="args">Format parameters</param>
        /// <returns>A localized string</returns>
        public string Translate(string text, params object[] args)
        {
            // default empty string value
            string translation = string.Empty;
            try
            {
                // if there is no translation for a given language code, return the same text
                if (!_translations.ContainsKey(ActiveLanguageCode))
                {
                    return string.Format(CultureInfo.CurrentCulture, text, args);
                }

                // Keep calm, sing Hallelujah and return a lovely translation for user.
                if (!_translations[ActiveLanguageCode].TryGetValue(text, out translation))
                {
                    Logger.Debug("Missing translation - \"{0}\" ", text);
                    return string.Format(CultureInfo.CurrentCulture, text, args); // return the same text if translation is missing
                }

                if (translation.IsNullOrEmpty()) // just in case
                {
                    return string.Format(CultureInfo.CurrentCulture, text, args);
                }

                return string.Format(CultureInfo.CurrentCulture, translation, args);

            }
            catch (FormatException) // be ready if format fails
            {
                Logger.Warn("Translation format error occurred. Text: {0}", text);
            }
            catch (Exception)
            {
                throw;
            }

            return text; // return the same text if translation format fails
        }

        /// <summary>
        /// Sets language to user selected language. Store preferences in settings.
        /// </summary>
        /// <param name="languageCode">User selected language identification code (Ex. en-US)</param>
        /// <returns>Returns TRUE if set operation was successful</returns>
        public bool SetLanguage(string languageCode)
        {
            if (!_translations.ContainsKey(languageCode) && languageCode != DEFAULT_LANGUAGE_CODE)
            {
                Logger.Warn("{0} language code is not supported.", languageCode);
                return false;
            }

            _activeLanguageCode = languageCode;

            AppConfig.Settings.ActiveLanguage = _activeLanguageCode;
            AppConfig.Save();

            return true;
        }

        /// <summary>
        /// Gets a Dictionary of supported languages
        /// </summary>
        /// <remarks>
        /// Key is a culture code. Ex. en-US,
        /// Value is a DisplayName of culture. Ex. Türkçe (Türkiye)
        /// </remarks>
        /// <returns>Dictionary of supported languages</returns>
        public Dictionary<string, string> GetAvailableLanguages()
        {
            Dictionary<string, string> langs = new Dictionary<string, string>();

            foreach (var lang in _translations)
            {
                CultureInfo ci = new CultureInfo(lang.Key);
                langs.Add(lang.Key, ci.DisplayName);
            }

            return langs;
        }

        /// <summary>
        /// Gets default language of application which language pack was created
        /// </summary>
        /// <remarks>
        /// Key is a culture code. Ex. en-US,
        /// Value is a DisplayName of culture. Ex. English (United States)
        /// </remarks>
        /// <returns>Default language</returns>
        public KeyValuePair<string, string> GetDefaultLanguage()
        {
            return new KeyValuePair<string, string>(Translator.DEFAULT_LANGUAGE_CODE, Translator.DEFAULT_LANGUAGE_NAME);
        }

        /// <summary>
        /// Detects whether a given language code is supported
        /// </summary>
        /// <param name="languageCode">Culture code name. Ex. en-US, tr-TR</param>
        /// <returns>Returns TRUE, if language code is supported</returns>
        public bool IsSupported(string languageCode)
        {
            if (languageCode.IsNullOrEmpty()) return false;

            return _translations.ContainsKey(languageCode);
        }

        /// <summary>
        /// Tries to get all language file paths
        /// </summary>
        /// <param name="filePaths">Language file paths</param>
        /// <returns>Returns TRUE if operation is successful else FALSE</returns>
        public bool TryToGetLanguageFilePaths(out List<string> filePaths)
        {
            filePaths = new List<string>();
            try
            {
                filePaths = Directory.GetFiles(languageFilesPath, "*.json").ToList();
            }
            catch (Exception e)
            {
                Common.Logging.Logger.Error(e, "An error occurred while getting all language file paths.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Tries to read language files that prepared for UI.
        /// </summary>
        /// <param name="filePath">Full file path</param>
        /// <param name="content">out Json feeds</param>
        /// <returns>Returns TRUE if process is successful else FALSE</returns>
        public bool TryToReadLanguageFile(string filePath, out string content)
        {
            content = string.Empty;

            try
            {
                content = File.ReadAllText(filePath);
            }
            catch (Exception e)
            {
                Common.Logging.Logger.Error(e, "An error occurred while reading language file. "
                                               + "FilePath= {0}", filePath);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Deserializes Json data. 
        /// </summary>
        /// <param name="json">Deserializable Json data</param>
        /// <param name="translation">out TranslationInfo</param>
        /// <returns>Returns TRUE if process is successful else FALSE</returns>
        public bool TryToDeserializeJSON(string json, out TranslationInfo translation)
        {
            translation = null;
            try
            {
                translation = JsonConvert.DeserializeObject<TranslationInfo>(json);
            }
            catch (Exception e)
            {
                Common.Logging.Logger.Error(e, "An error occurred while deserializing language "
                                               + "json file. JSON:{0}", json);
                return false;
            }

            return true;
        }

       
        #endregion ILocalization Members
    }
}
