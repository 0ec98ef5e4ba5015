using Domain.Configuration;
using Domain.Localization;
using System;
using System.IO;
using Xunit;

namespace Domain.Tests
{
    public class TranslatorTests : IDisposable
    {
        private readonly Translator translator;

        public TranslatorTests()
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Languages");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "tr-TR.json"),
                "{ \"LanguageCode\": \"tr-TR\", \"Translators\": [\"A\"], \"Translations\": { \"Hello {0}\": \"Merhaba {0}\", \"Bad\": \"{1}\" } }");
            File.WriteAllText(Path.Combine(folder, "broken.json"), "{ not json");

            translator = new Translator(folder);
            Assert.True(translator.Init());
        }

        public void Dispose()
        {
            translator.SetLanguage("en-US");
        }

        [Fact]
        public void TranslatesInTheLanguageSetAndKeepsItInTheSettings()
        {
            Assert.True(translator.SetLanguage("tr-TR"));

            Assert.Equal("Merhaba Ali", translator.Translate("Hello {0}", "Ali"));
            Assert.Equal("tr-TR", translator.ActiveLanguageCode);
            Assert.Equal("tr-TR", AppConfig.Settings.ActiveLanguage);
            Assert.Contains("tr-TR", File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.json")));
        }

        [Fact]
        public void MissingKeysUnknownLanguagesAndFoldersFallBack()
        {
            translator.SetLanguage("tr-TR");
            Assert.Equal("Missing x", translator.Translate("Missing {0}", "x"));
            Assert.Equal("Bad", translator.Translate("Bad", "only one"));

            Assert.False(translator.SetLanguage("xx-XX"));
            Assert.Equal("tr-TR", translator.ActiveLanguageCode);

            Assert.True(translator.SetLanguage("en-US"));
            Assert.Equal("Hello Ali", translator.Translate("Hello {0}", "Ali"));

            Assert.False(new Translator(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "none")).Init());
        }

        [Fact]
        public void ListsAndTestsTheLoadedLanguages()
        {
            Assert.True(translator.GetAvailableLanguages().ContainsKey("tr-TR"));
            Assert.True(translator.IsSupported("tr-TR"));
            Assert.False(translator.IsSupported("xx-XX"));
            Assert.False(translator.IsSupported(null));
            Assert.Equal("en-US", translator.GetDefaultLanguage().Key);
        }
    }
}
