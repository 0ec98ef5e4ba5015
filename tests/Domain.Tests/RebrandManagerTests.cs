using Domain.Configuration;
using Domain.Rebrands;
using System;
using System.Drawing;
using System.IO;
using Xunit;

namespace Domain.Tests
{
    public class RebrandManagerTests
    {
        [Fact]
        public void ReadsTheConfiguredPartnersBrandFromTheResources()
        {
            Assert.Equal(186, RebrandManager.Global.PartnerId);
            Assert.Equal("Veltaren Antivirus", RebrandManager.BrandInfo.FullProductName);
            Assert.EndsWith(Path.Combine("Veltaren", "reports"), RebrandManager.Paths.ReportFilesDir);
            Assert.Equal(ColorTranslator.FromHtml("#FFFFFF"), RebrandManager.Design.FormColor);
            Assert.Equal(1, RebrandManager.Design.ShieldSafeImage.Width);
            Assert.Equal(16, RebrandManager.Design.Icon.Width);
            Assert.Contains("expired", RebrandManager.File.LicenseExpiredHTML);

            AppConfig.Settings.Theme = true;
            try
            {
                Assert.Equal(ColorTranslator.FromHtml("#1F2937"), RebrandManager.Design.FormColor);
                Assert.NotNull(RebrandManager.Design.BrandBadgeImage);
                Assert.NotNull(RebrandManager.Design.AboutImage);
            }
            finally
            {
                AppConfig.Settings.Theme = false;
            }
        }

        [Theory]
        [InlineData("{ \"Global\": { \"PartnerId\": 999 } }")]
        [InlineData("")]
        public void AnUnknownPartnerOrAnEmptySettingsFileFallsBackTo186(string settings)
        {
            // The brand is read once a process, so an unknown partner is configured in an AppDomain of its own.
            string dir = Path.Combine(Path.GetTempPath(), "partner999-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (string dll in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
                File.Copy(dll, Path.Combine(dir, Path.GetFileName(dll)));
            File.WriteAllText(Path.Combine(dir, "settings.json"), settings);

            AppDomain domain = AppDomain.CreateDomain("partner999", null, new AppDomainSetup { ApplicationBase = dir });
            try
            {
                domain.DoCallBack(ReadPartnerId);
                Assert.Equal(186, domain.GetData("PartnerId"));
            }
            finally
            {
                AppDomain.Unload(domain);
                Directory.Delete(dir, true);
            }
        }

        private static void ReadPartnerId()
        {
            AppDomain.CurrentDomain.SetData("PartnerId", RebrandManager.Global.PartnerId);
        }
    }
}
