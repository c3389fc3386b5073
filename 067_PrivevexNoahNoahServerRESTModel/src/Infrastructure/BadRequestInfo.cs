/*
 * Carries a message, a string code and an optional integer sub-code, and Json.NET leaves out any
 * member that is null when it serializes the object.
 */
using Newtonsoft.Json;
using System;

namespace Privevex.Noah.NoahServerRESTModel.Infrastructure
{
    public class BadRequestInfo
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public String Message { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public String Code { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? SubCode { get; set; }
    }
}
