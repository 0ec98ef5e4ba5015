using System;
using System.Net;
using System.Net.Cache;
using System.Net.Security;
using Microsoft.Win32;
using Common.Extensions;
using Common.Logging;
using System.Security.Cryptography.X509Certificates;

namespace Domain.Http
{
    /// <summary>
    /// Decorate WebClient operations with user-agent and request header modifications.
    /// </summary>
    public class WebClientDecorator : WebClient
    {
        private bool disposed;

        public WebClientDecorator()
        {
        }

        /// <summary>
        /// Handle headers and more.
        /// </summary>
        /// <param name="address"><see cref="Uri"/></param>
        /// <returns><see cref="WebRequest"/></returns>
        protected override WebRequest GetWebRequest(Uri address)
        {
            Logger.Debug("Default WebRequest settings is setting for WebClientDecorator...");

            // Add default settings to web request
            HttpWebRequest request = (HttpWebRequest)base.GetWebRequest(address);

            // HTTP connection keep alive enabling
            request.KeepAlive = true;
            request.Accept = "*/*";
            
            // User agent is setted according to system settings
            request.UserAgent = this.ReadSystemUserAgent();
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            request.AllowAutoRedirect = true;
            
            // Bypass cache for the create a new request
            request.CachePolicy = new RequestCachePolicy(RequestCacheLevel.BypassCache);
            
            // Send the default credentials of the current user
            request.UseDefaultCredentials = true;
            request.Expect = "";
            
            // Send the request body without waiting for a 100-Continue acknowledgement
            request.ServicePoint.Expect100Continue = false;

            return request;
        }

        /// <summary>
        /// Reads system user agent according to operation system information.
        /// </summary>
        /// <returns>System user agent</returns>
        private string ReadSystemUserAgent()
        {
            Logger.Debug("Trying to read system user agent from HKEY_CURRENT_USER...");

            string sUserAgent = (string)Registry.GetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Internet Settings", "User Agent",
                                                           "Mozilla/5.0 (Windows NT 6.1; WOW64; rv:5.0) Gecko/20100101 Firefox/5.0");
            if (sUserAgent.IsNullOrEmpty())
            {
                Logger.Debug("System user agent was not found in HKEY_CURRENT_USER. Trying to read it from HKEY_LOCAL_MACHINE...");

                sUserAgent = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\Microsoft\Windows\CurrentVersion\Internet Settings", "User Agent",
                                                           "Mozilla/5.0 (Windows NT 6.1; WOW64; rv:5.0) Gecko/20100101 Firefox/5.0");
            }

            if (sUserAgent.IsNullOrEmpty())
            {
                Logger.Debug("System user agent was not found in HKEY_LOCAL_MACHINE. Default user agent {0} is setting...", "Mozilla/5.0 (Windows NT 6.1; WOW64; rv:5.0) Gecko/20100101 Firefox/5.0");
				
                sUserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64; rv:5.0) Gecko/20100101 Firefox/5.0";
            }

            Logger.Debug("Request user agent: {0}", sUserAgent);

            return sUserAgent;
        }

        private static bool ValidateRemoteCertificate(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors policyErrors)
        {
            return policyErrors == SslPolicyErrors.None;
        }

        #region IDisposable implementation

        /// <summary>
        /// Disposes <see cref="WebClientDecorator"/> 
        /// </summary>
        /// <param name="disposing">TRUE if Dispose is explicitly called otherwise FALSE</param>
        protected override void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            disposed = true;
            base.Dispose(disposing);
        }

        ~WebClientDecorator()
        {
            Dispose(false);
        }

        #endregion
    }
}
