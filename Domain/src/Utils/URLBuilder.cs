using Common.Extensions;
using Domain.Configuration;
using Domain.License;
using System;
using System.Globalization;

namespace Domain.Utils
{
    /// <summary>
    /// Builds the query of the cloud's URLs.
    /// </summary>
    public static class URLBuilder
    {
        /// <summary>
        /// Starts the query with what identifies the client: the product version and the partner id.
        /// </summary>
        public static string BuildCloudQueryUrl(string url)
        {
            return AddParameter(AddParameter(url, "v", Common.Helpers.Utils.GetVersionString()), "pi", AppConfig.Global.PartnerId.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Adds the licence key; a missing key adds nothing.
        /// </summary>
        public static string AddActivationKey(string url, string key)
        {
            return key.IsNullOrEmpty() ? url : AddParameter(url, "lkey", Uri.EscapeDataString(key));
        }

        /// <summary>
        /// Asks the licence manager to include the licence type in its answer.
        /// </summary>
        public static string AddLicenseType(string url)
        {
            return AddParameter(url, "lt", "1");
        }

        /// <summary>
        /// Asks the licence manager to include the licence expiration date in its answer.
        /// </summary>
        public static string AddLicenseExpirationDate(string url)
        {
            return AddParameter(url, "led", "1");
        }

        public static string AddPurchaseType(string url, PurchaseType purchaseType)
        {
            return AddParameter(url, "pt", ((int)purchaseType).ToString(CultureInfo.InvariantCulture));
        }

        public static string AddLicenseActionBy(string url, LicenseActInitiator actionBy)
        {
            return AddParameter(url, "lab", ((int)actionBy).ToString(CultureInfo.InvariantCulture));
        }

        private static string AddParameter(string url, string name, string value)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}={3}", url, url.Contains("?") ? "&" : "?", name, value);
        }
    }
}
