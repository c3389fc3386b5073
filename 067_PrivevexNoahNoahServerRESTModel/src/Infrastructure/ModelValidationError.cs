/*
 * Holds one model-level error message and a map from each key to its list of error strings, and
 * Json.NET omits either member when it is null.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Privevex.Noah.NoahServerRESTModel.Infrastructure
{
    public class ModelValidationError
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public String ModelErrorMessage { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Dictionary<string, List<string>> ValidationErrors { get; set; }
    }
}
