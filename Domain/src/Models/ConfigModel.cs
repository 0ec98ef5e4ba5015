using Newtonsoft.Json;
using System.Configuration;

namespace Domain.Models
{
    [SettingsSerializeAs(SettingsSerializeAs.String)]
    public class ConfigModel
    {
        public ConfigModel()
        {
            Cloud = new Cloud();
            License = new License();
        }

        [JsonProperty("c")]
        public Cloud Cloud { get; set; }

        [JsonProperty("l")]
        public License License { get; set; }

        [JsonProperty("u")]
        public Update Update { get; set; }

    }

    public class Cloud
    {
        [JsonProperty("su")]
        public string ConfigURL { get; set; }              //Server URL

        [JsonProperty("feu")]
        public string FrontEndBaseURL { get; set; }

        [JsonProperty("fuu")]
        public string FileUploadURL { get; set; }

        [JsonProperty("fpu")]
        public string FalsePositiveBaseURL { get; set; }

        [JsonProperty("lmu")]
        public string LicenceManagerURL { get; set; }

        [JsonProperty("mhrpc")]
        public int MaxHashRequestPerConsumer { get; set; }
        
        [JsonProperty("msl")]
        public string MaxFileSizeLimit { get; set; }

        [JsonProperty("mcu")]
        public int MaxConcurrentUpload { get; set; }

        [JsonProperty("stats")]
        public string GenericStatsURL { get; set; }

        [JsonProperty("er")]
        public bool IsAllowedErrorReport { get; set; }

        [JsonProperty("eru")]
        public string ErrorReportURL { get; set; }

        [JsonProperty("si")]
        public int ConfigPullInterval { get; set; }

        [JsonProperty("ccu")]
        public string ConnectionCheckURL { get; set; }

        [JsonProperty("dtp")]
        public int DefaultTrialPeriod { get; set; }

        [JsonProperty("fbu")]
        public string SupportURL { get; set; }

        [JsonProperty("usbu")]
        public string UpdateServerBaseURL { get; set; }

        [JsonProperty("dm")]
        public bool DebugMode { get; set; }
    }

    public class License
    {
        [JsonProperty("lci")]
        public int LicenseCheckInterval { get; set; }

        [JsonProperty("lci_buy")]
        public int LicenseCheckIntervalOnBuy { get; set; }

        [JsonProperty("lcri")]
        public int[] LicenseRemainingIntervals { get; set; }
    }

    public class Update
    {
        [JsonProperty("fUp")]
        public bool Forced { get; set; }

        [JsonProperty("lVer")]
        public string LatestVersion { get; set; }

        [JsonProperty("sUrl")]
        public string SetupUrl { get; set; }

        [JsonProperty("sTk")]
        public string SetupToken { get; set; }

        [JsonProperty("iPrm")]
        public string Params { get; set; }
    }
}
