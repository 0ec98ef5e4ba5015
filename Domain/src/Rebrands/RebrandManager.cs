/*
 * Loads one partner's branding when the type is first used and exposes it through read-only nested
 * static classes. The static constructor picks the embedded resource set for the configured
 * partner id, falls back to partner 186's set when that one is missing or lacks a "brand" entry,
 * and parses the "brand" bytes as UTF-8 JSON into partnerInfo. Text, URL and design settings then
 * come from partnerInfo, while icons, bitmaps and HTML are fetched from resourceManager on each
 * access. Theme-dependent members read AppConfig.Settings.Theme on every call, so a theme switch
 * shows up on the next read.
 */
using Common.Logging;
using Domain.Configuration;
using Newtonsoft.Json;
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text;
using Domain.Models;
using Domain.Rebrands;

namespace Domain.Rebrands
{
    public static class RebrandManager
    {
        /// <summary>
        /// Parsed once during type initialization and never replaced, so every Global, BrandInfo
        /// and Design value reflects the resource set chosen at startup.
        /// </summary>
        private static readonly AssociateInfo partnerInfo;
        /// <summary>
        /// Bound to the partner resource set chosen in the static constructor; the Design and File
        /// members query it on every access rather than caching results.
        /// </summary>
        private static readonly ResourceManager resourceManager;


        static RebrandManager()
        {
            // Try the partner id from application configuration first.
            resourceManager = CreateResourceManagerByPartnerId(AppConfig.Global.PartnerId);

            // The fallback runs both when the resource set cannot be found at all (TryGetObject
            // returns false) and when it exists but has no "brand" entry (GetObject yields null).
            // Partner 186 is not checked again, so its set must contain a "brand" byte array.
            if (!TryGetObject(resourceManager, "brand", out object obj) || obj == null)
                resourceManager = CreateResourceManagerByPartnerId(186);

            // "brand" is stored as a byte array holding UTF-8 JSON, so it is decoded to a string
            // before Json.NET maps it onto AssociateInfo.
            partnerInfo = JsonConvert.DeserializeObject<AssociateInfo>(Encoding.UTF8.GetString((byte[])resourceManager.GetObject("brand")));
        }

        private static ResourceManager CreateResourceManagerByPartnerId(int partnerId)
        {
            // Builds the manifest base name from the id, e.g. 42 gives
            // "Domain.Rebrands.Partner42.Resource", looked up in this assembly; the invariant
            // culture keeps the number formatted as plain digits.
            return new ResourceManager(string.Format(CultureInfo.InvariantCulture, "Domain.Rebrands.Partner{0}.Resource", partnerId), Assembly.GetExecutingAssembly());
        }

        /// <summary>
        /// Returns true whenever GetObject does not throw, including when the named entry is absent
        /// and the result is null, so callers must also check resourceObj. It returns false only
        /// for MissingManifestResourceException, which is logged as a warning; any other exception
        /// propagates.
        /// </summary>
        private static bool TryGetObject(this ResourceManager resourceManager, string name, out object resourceObj)
        {
            resourceObj = null;
            try
            {
                resourceObj = resourceManager.GetObject(name);
                return true;
            }
            catch (MissingManifestResourceException e)
            {
                Logger.Warn(e, "An error occured while trying to resource object.");
                return false;
            }
        }


        public static class Global
        {
            /// <summary>
            /// Comes from the parsed brand JSON, not from AppConfig, so after a fallback this
            /// reports the id stored in the fallback brand data.
            /// </summary>
            public static int PartnerId
            {
                get { return partnerInfo.PartnerId; }
            }
        }

        public static class Paths
        {
            /// <summary>
            /// LocalAppDataPath, LogFilePath and ReportFilePath all sit under the per-user local
            /// application data folder in a subfolder named by the brand's DefaultDirName, e.g.
            /// DefaultDirName "Acme" gives "&lt;LocalAppData&gt;\Acme\app.log" for the log.
            /// </summary>
            public static string LocalAppDataPath
            {
                get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), BrandInfo.DefaultDirName); }
            }

            public static string LogFilePath
            {
                get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), BrandInfo.DefaultDirName, "app.log"); }
            }

            public static string LanguageFilesDir
            {
                // Unlike the other paths, this resolves beside the entry executable, so it depends
                // on where the application is installed rather than on the user profile.
                get { return Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "Languages"); }
            }

            public static string ReportFilesDir
            {
                get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), BrandInfo.DefaultDirName, "reports"); }
            }
        }

        public static class BrandInfo
        {
            public static string BrandName
            {
                get { return partnerInfo.BrandInfo.BrandName; }
            }

            public static string CompanyName
            {
                get { return partnerInfo.BrandInfo.CompanyName; }
            }

            public static string ProductName
            {
                get { return partnerInfo.BrandInfo.ProductName; }
            }

            public static string FullProductName
            {
                get { return partnerInfo.BrandInfo.FullProductName; }
            }

            public static string WebsiteUrl
            {
                get { return partnerInfo.BrandInfo.WebsiteUrl; }
            }

            public static string ProductUrl
            {
                get { return partnerInfo.BrandInfo.ProductUrl; }
            }

            public static string BuyNowUrl
            {
                get { return partnerInfo.BrandInfo.BuyNowUrl; }
            }

            public static string ActivationGuideUrl
            {
                get { return partnerInfo.BrandInfo.ActivationGuideUrl; }
            }

            public static string ThankYouPageUrl
            {
                get { return partnerInfo.BrandInfo.ThankYouPageUrl; }
            }

            public static string UninstallUrl
            {
                get { return partnerInfo.BrandInfo.UninstallUrl; }
            }

            public static string SupportPageUrl
            {
                get { return partnerInfo.BrandInfo.SupportPageUrl; }
            }

            public static string WhatsNewUrl
            {
                get { return partnerInfo.BrandInfo.WhatsNewUrl; }
            }

            public static string EULA
            {
                get { return partnerInfo.BrandInfo.EULA; }
            }

            /// <summary>
            /// Also feeds the Paths members, so changing it in the brand JSON moves logs and
            /// reports.
            /// </summary>
            public static string DefaultDirName
            {
                get { return partnerInfo.BrandInfo.DefaultDirName; }
            }

            public static bool HasCert
            {
                get { return partnerInfo.BrandInfo.HasCert; }
            }

            public static string AboutDescription
            {
                get { return partnerInfo.BrandInfo.AboutDescription; }
            }

            public static string SupportPhoneNumber
            {
                get { return partnerInfo.BrandInfo.SupportPhoneNumber; }
            }
        }

        public static class Design
        {
            public static Icon Icon
            {
                // GetObject returns null for an absent entry and the cast passes null through; an
                // entry of another type makes the cast throw InvalidCastException.
                get { return (Icon)resourceManager.GetObject("imgIcon"); }
            }

            public static bool HasBackgroundImage
            {
                // Only a flag from the brand JSON; the image itself comes from BackgroundImage.
                get { return partnerInfo.Design.FormBackgroundImg; }
            }

            public static Bitmap BrandBadgeImage
            {
                // When Theme is true the "_DM" variant of the badge is loaded, otherwise the plain
                // one; AboutImage follows the same naming rule.
                get { return (Bitmap)resourceManager.GetObject(AppConfig.Settings.Theme ? "imgBrandBadge_DM" : "imgBrandBadge"); }
            }

            public static Bitmap PCImage
            {
                get { return (Bitmap)resourceManager.GetObject("imgPC"); }
            }

            public static Bitmap ShieldSafeImage
            {
                get { return (Bitmap)resourceManager.GetObject("imgShieldSafe"); }
            }

            public static Bitmap ShieldSafeWarnImage
            {
                get { return (Bitmap)resourceManager.GetObject("imgShieldWarn"); }
            }

            public static Bitmap ShieldDangerImage
            {
                get { return (Bitmap)resourceManager.GetObject("imgShieldDanger"); }
            }

            public static Bitmap PCInfectedImage
            {
                get { return (Bitmap)resourceManager.GetObject("imgPCInfected"); }
            }

            public static Bitmap AboutImage
            {
                get { return (Bitmap)resourceManager.GetObject(AppConfig.Settings.Theme ? "imgAbout_DM" : "imgAbout"); }
            }

            public static bool DarkModeDefault
            {
                // Read from the brand JSON only; Theme is what the other Design members consult.
                get { return partnerInfo.Design.DarkModeDefault; }
            }

            public static Bitmap BackgroundImage
            {
                get { return (Bitmap)resourceManager.GetObject("imgBackground"); }
            }

            public static Color FormColor
            {
                // Each colour property picks the DarkMode or LightMode string by Theme and parses
                // it with ColorTranslator.FromHtml on every read, e.g. "#1E1E1E" yields RGB 30,
                // 30, 30, and a named value such as "White" also parses.
                get { return ColorTranslator.FromHtml(AppConfig.Settings.Theme ? partnerInfo.Design.DarkMode.FormColor : partnerInfo.Design.LightMode.FormColor); }
            }

            public static Color TabBackColor
            {
                get { return ColorTranslator.FromHtml(AppConfig.Settings.Theme ? partnerInfo.Design.DarkMode.TabBackColor : partnerInfo.Design.LightMode.TabBackColor); }
            }

            public static Color BorderColor
            {
                get { return ColorTranslator.FromHtml(AppConfig.Settings.Theme ? partnerInfo.Design.DarkMode.BorderColor : partnerInfo.Design.LightMode.BorderColor); }
            }

            public static Color LightBorderColor
            {
                get { return ColorTranslator.FromHtml(AppConfig.Settings.Theme ? partnerInfo.Design.DarkMode.LightBorderColor : partnerInfo.Design.LightMode.LightBorderColor); }
            }

            public static Color DefaultButtonColor
            {
                get { return ColorTranslator.FromHtml(AppConfig.Settings.Theme ? partnerInfo.Design.DarkMode.DefaultButtonColor : partnerInfo.Design.LightMode.DefaultButtonColor); }
            }

            public static Color DarkButtonColor
            {
                get { return ColorTranslator.FromHtml(AppConfig.Settings.Theme ? partnerInfo.Design.DarkMode.DarkButtonColor : partnerInfo.Design.LightMode.DarkButtonColor); }
            }

            public static Color LightButtonColor
            {
                get { return ColorTranslator.FromHtml(AppConfig.Settings.Theme ? partnerInfo.Design.DarkMode.LightButtonColor : partnerInfo.Design.LightMode.LightButtonColor); }
            }

            public static Color TextColor
            {
                get { return ColorTranslator.FromHtml(AppConfig.Settings.Theme ? partnerInfo.Design.DarkMode.TextColor : partnerInfo.Design.LightMode.TextColor); }
            }

            public static Color DetectionFormColor
            {
                get { return ColorTranslator.FromHtml(AppConfig.Settings.Theme ? partnerInfo.Design.DarkMode.DetectionFormColor : partnerInfo.Design.LightMode.DetectionFormColor); }
            }

        }

        public static class File
        {
            /// <summary>
            /// The resource entries are cast to string, so they must be stored as string entries
            /// holding HTML markup.
            /// </summary>
            public static string LicenseExpiredHTML
            {
                get { return (string)resourceManager.GetObject("licenseExpired"); }
            }

            public static string LicenseRemainingHTML
            {
                get { return (string)resourceManager.GetObject("licenseRemaining"); }
            }
        }
    }


}
