/*
 * Defines the JSON shapes exchanged with the licensing server, where the JsonProperty attributes
 * fix the exact key names. LicenseObjects carries both request fields and response fields:
 * credentials, GUID, origin and a nested Address. FromJson and the ToJson extension both use
 * Converter.Settings, while LicenseControl serializes with default Newtonsoft settings.
 */
using System;
using System.Globalization;
using Galtezo.Model.Licensing;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Galtezo.Model.Licensing
{
    /// <summary>
    /// Shared by requests and responses; properties left unset are still serialized as null under
    /// Newtonsoft's default null handling, so a request carries every key.
    /// </summary>
    public class LicenseObjects
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("license")]
        public string License { get; set; }

        [JsonProperty("cloud_username")]
        public string CloudUsername { get; set; }

        [JsonProperty("cloud_password")]
        public string CloudPassword { get; set; }

        /// <summary>
        /// The attribute value, not the property name, is the JSON key, so mixed casings such as
        /// "GUID" and "From" must be kept exactly.
        /// </summary>
        [JsonProperty("GUID")]
        public string Guid { get; set; }

        [JsonProperty("From")]
        public string From { get; set; }

        [JsonProperty("address")]
        public Address Address { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("sipusername")]
        public string SipUsername { get; set; }

        [JsonProperty("sippassword")]
        public string SipPassword { get; set; }

        [JsonProperty("sipdomain")]
        public string SipDomain { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("expiredate")]
        public string ExpireDate { get; set; }

        public static LicenseObjects FromJson(string json) => JsonConvert.DeserializeObject<LicenseObjects>(json, Converter.Settings);
    }

    /// <summary>
    /// Serialized as the nested "address" object; LicenseControl fills it only for provisioning
    /// requests.
    /// </summary>
    public class Address
    {
        [JsonProperty("ip")]
        public string Ip { get; set; }

        [JsonProperty("geolocation")]
        public string Geolocation { get; set; }

        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("OSname")]
        public string OSname { get; set; }

        [JsonProperty("localIp")]
        public string LocalIp { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }
    }

    public static class Serialize
    {
        public static string ToJson(this LicenseObjects self) => JsonConvert.SerializeObject(self, Converter.Settings);
    }

    internal static class Converter
    {
        /// <summary>
        /// Ignores metadata properties such as $id or $type, keeps date-like strings as plain
        /// strings when reading, and reads ISO text without an offset as UTC for any DateTime
        /// value.
        /// </summary>
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            Converters =
            {
                new IsoDateTimeConverter { DateTimeStyles = DateTimeStyles.AssumeUniversal }
            },
        };
    }
}
