using Newtonsoft.Json;

namespace Domain.Models
{
    public class SupportModel
    {
        [JsonProperty("e")]
        public string Email { get; set; }

        [JsonProperty("un")]
        public string Name { get; set; }

        [JsonProperty("up")]
        public string Phone { get; set; }

        [JsonProperty("afn")]
        public string AttachedFileName { get; set; }

        [JsonProperty("m")]
        public string Message { get; set; }

        [JsonProperty("isc")]
        public bool IncludeScanReport { get; set; }

        [JsonProperty("pn")]
        public string ProductName { get; set; }

        [JsonProperty("vs")]
        public string VersionString { get; set; }

        [JsonProperty("pi")]
        public int PartnerId { get; set; }

        [JsonProperty("ii")]
        public bool IsInstalled { get; set; }

        [JsonProperty("il")]
        public bool IsLicensed { get; set; }

        [JsonProperty("lic")]
        public string LicenseKey { get; set; }

        [JsonProperty("ls")]
        public string LicenseStatus { get; set; }

        [JsonProperty("rem")]
        public int Remaining { get; set; } = 0;

        [JsonProperty("os")]
        public string OperationSystem { get; set; }

        [JsonProperty("isrt")]
        public bool IsRealTimeActivated { get; set; }

        [JsonProperty("isbc")]
        public bool IsBrowserCleanupActivated { get; set; }

        [JsonProperty("iups")]
        public bool? IsUserProblemSolved { get; set; }

        [JsonProperty("ipsf")]
        public bool IsPostScanFeedback { get; set; }

        [JsonProperty("ai")]
        public bool AnyDetection { get; set; }
    }
}
