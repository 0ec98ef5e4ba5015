using Common.Extensions;
using Common.Helpers;
using Common.Logging;
using Domain.Configuration;
using Domain.Http;
using Domain.Models;
using Domain.Utils;
using Newtonsoft.Json;
using System;

namespace Domain.License
{
    public class LicenseHandler
    {
        public Func<bool> OnProxyAuthenticationRequired;

        public event EventHandler<LicenseCheckResultArgs> LicenseCheckCompleted;

        /// <summary>
        /// Checks the given license key against the license manager
        /// and raises <see cref="LicenseCheckCompleted"/> with the result.
        /// </summary>
        public bool CheckLicense(string licenseKey = null, PurchaseType purchaseType = PurchaseType.None, LicenseActInitiator actionBy = LicenseActInitiator.None)
        {
            Common.Logging.Logger.Info("License check is starting...");

            string checkUrl = URLBuilder.AddLicenseActionBy(
                                                            URLBuilder.AddPurchaseType(
                                                                                        URLBuilder.AddLicenseExpirationDate(
                                                                                                                            URLBuilder.AddLicenseType(
                                                                                                                                                        URLBuilder.AddActivationKey(
                                                                                                                                                                                        URLBuilder.BuildCloudQueryUrl(AppConfig.Cloud.LicenceManagerURL)
                                                                                                                                                                                    , licenseKey)
                                                                                                                                                    )
                                                                                                                            )
                                                                                    , purchaseType)
                                                        , actionBy);

            Common.Logging.Logger.Debug("License check URL: {0}", checkUrl);

            ResponseObject response = SendLicenseCheckRequest(checkUrl);
            if (!response.IsSuccessStatusCode)
            {
                Common.Logging.Logger.Error("License check request failed. Url: {0} StatusCode: {1} Response: {2}", checkUrl, response.StatusCode, response.StringResponseAsUTF8);
                OnLicenseCheckCompleted(new LicenseCheckResultArgs
                {
                    ActionBy = actionBy,
                    IsSucessful = false,
                });

                return false;
            }

            var result = Deserialize(response.StringResponseAsUTF8);
            OnLicenseCheckCompleted(new LicenseCheckResultArgs
            {
                IsSucessful = true,
                ActionBy = actionBy,
                LicenseResult = result
            });

            return true;
        }


        private ResponseObject SendLicenseCheckRequest(string checkUrl)
        {
            ResponseObject response;
            using (RequestManager requestManager = new RequestManager())
            {
                if (OnProxyAuthenticationRequired != null)
                {
                    requestManager.ProxyAuthRequired += OnProxyAuthenticationRequired;
                }

                Common.Logging.Logger.Debug("Sending license check request...");
                response = requestManager.GetData(checkUrl);
                Common.Logging.Logger.Debug("License check response received. HttpStatusCode: {0}" +
                                            "ResponseAsString: {1}",
                                            response.StatusCode,
                                            response.StringResponseAsUTF8);
            }
            return response;
        }

        private LicenseInfo Deserialize(string licenseResult)
        {
            try
            {
                return JsonConvert.DeserializeObject<LicenseInfo>(licenseResult);
            }
            catch (Exception e)
            {
                Logger.Error("Can not deserialize license result. Result: {0}, Error: {1}", licenseResult, e.TraceDetailedInformation());
                return null;
            }
        }

        protected virtual void OnLicenseCheckCompleted(LicenseCheckResultArgs args)
        {
            LicenseCheckCompleted?.Invoke(this, args);
        }
    }
}
