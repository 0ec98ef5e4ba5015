using System;
using System.Text;
using Domain.License;
using Newtonsoft.Json;

namespace Domain.Models
{
    public class LicenseInfo
    {
        [JsonProperty("lkey")]
        public string Key { get; set; }

        [JsonProperty("ls")]
        public LicenseState Status { get; set; }

        [JsonProperty("lrd")]
        public int RemainingDays { get; set; }

        [JsonProperty("nurl")]
        public string NotifyUrl { get; set; }

        [JsonProperty("lt")]
        public LicenseType Type { get; set; }

        [JsonProperty("lp")]
        public int Period { get; set; }

        [JsonProperty("lmp")]
        public int MaxPC { get; set; }

        [JsonProperty("llt")]
        public bool IsLifetime { get; set; }

        [JsonProperty("sp")]
        public string SubscriptionPlan { get; set; }

        [JsonProperty("lad")]
        public DateTime? ActivationDate { get; set; }

        [JsonProperty("led")]
        public DateTime? ExpirationDate { get; set; }

        [JsonProperty("ledt")]
        public long ExpirationDateTicks { get; set; }


        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine();
            sb.AppendFormat("Key: {0}", Key);
            sb.AppendLine();
            sb.AppendFormat("Status: {0}", Status);
            sb.AppendLine();
            sb.AppendFormat("RemainingDays: {0}", RemainingDays);
            sb.AppendLine();
            sb.AppendFormat("NotifyUrl: {0}", NotifyUrl);
            sb.AppendLine();
            sb.AppendFormat("Type: {0}", Type);
            sb.AppendLine();
            sb.AppendFormat("Period: {0}", Period);
            sb.AppendLine();
            sb.AppendFormat("MaxPC: {0}", MaxPC);
            sb.AppendLine();
            sb.AppendFormat("IsLifetime: {0}", IsLifetime);
            sb.AppendLine();
            sb.AppendFormat("SubscriptionPlan: {0}", SubscriptionPlan);
            sb.AppendLine();
            sb.AppendFormat("ActivationDate: {0}", ActivationDate);
            sb.AppendLine();
            sb.AppendFormat("ExpirationDate: {0}", ExpirationDate);
            sb.AppendLine();
            sb.AppendFormat("ExpirationDateTicks: {0}", ExpirationDateTicks);

            return sb.ToString();
        }
    }
}
