using Common.Helpers;
using Newtonsoft.Json;
using System;

namespace Domain.Models
{
    public class ClientData
    {
        [JsonProperty("cn")]
        public string ComputerName { get; set; }

        [JsonProperty("un")]
        public string UserName { get; set; }

        [JsonProperty("cult")]
        public string Culture { get; set; }

        [JsonProperty("os")]
        public string OperatingSystem { get; set; }

        [JsonProperty("arc")]
        public string OSArchitecture { get; set; }

        [JsonProperty("dm")]
        [JsonConverter(typeof(BoolConverter))]
        public bool IsDomainMember { get; set; }

        [JsonProperty("ds")]
        public NetJoinStatus DomainStatus { get; set; }

        [JsonProperty("dn")]
        public string DomainName { get; set; }

        [JsonProperty("v")]
        public string VersionString { get; set; }

        [JsonProperty("isB")]
        [JsonConverter(typeof(BoolConverter))]
        public bool IsBeta { get; set; }

        [JsonProperty("isL")]
        [JsonConverter(typeof(BoolConverter))]
        public bool IsLicensed { get; set; }

        [JsonProperty("rem")]
        public int? Remaining { get; set; }

        [JsonProperty("lic")]
        public string License { get; set; }

        [JsonProperty("isPre")]
        public bool IsPremium { get; set; }

    }


    public class BoolConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue((bool)value ? 1 : 0);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return reader.Value.ToString() == "1";
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(bool);
        }
    }
}
