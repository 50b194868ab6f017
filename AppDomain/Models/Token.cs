/*
 * Maps the token response JSON, binding its snake_case and dotted names to these properties
 * through JsonProperty attributes. The issue and expiry times stay strings, while ExpiresIn is an
 * int. The error and error_description fields map to Error and ErrorDescription.
 */
using Newtonsoft.Json;

namespace AppDomain.Models
{
    public class Token
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        [JsonProperty("memberUID")]
        public string MemberUID { get; set; }

        [JsonProperty(".issued")]
        public string TokenIssued { get; set; }

        [JsonProperty(".expires")]
        public string TokenExpiration { get; set; }

        [JsonProperty("error")]
        public string Error { get; set; }

        [JsonProperty("error_description")]
        public string ErrorDescription { get; set; }
    }
}
