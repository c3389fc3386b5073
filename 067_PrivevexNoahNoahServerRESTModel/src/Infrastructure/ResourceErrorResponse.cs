using Newtonsoft.Json;
using System;

namespace Privevex.Noah.NoahServerRESTModel.Infrastructure
{
    /// <summary>
    /// A request the server refused, with what was wrong in it.
    /// </summary>
    public class ResourceErrorResponse<T>
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public String Message { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public T Error { get; set; }
    }
}
