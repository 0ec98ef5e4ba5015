/*
 * Holds version data that Newtonsoft.Json reads or writes, binding each property to a short JSON
 * key.
 */
using Newtonsoft.Json;

namespace Common.Models
{
    public class VersionModel
    {
        /// <summary>
        /// The JSON keys must match these attribute strings exactly; property names are not used.
        /// </summary>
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
