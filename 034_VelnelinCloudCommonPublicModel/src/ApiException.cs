using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Velnelin.Cloud.Common.Public.Model
{
    /// <summary>
    /// Thrown by the cloud API clients for an answer they do not accept: the HTTP status, the body as
    /// text and the response headers (content headers merged in). It crosses remoting with all three.
    /// </summary>
    [Serializable]
    public class ApiException : Exception
    {
        public int StatusCode { get; private set; }

        public string Response { get; private set; }

        public IReadOnlyDictionary<string, IEnumerable<string>> Headers { get; private set; }

        public ApiException(string message, int statusCode, string response, IReadOnlyDictionary<string, IEnumerable<string>> headers, Exception innerException)
            : base(message, innerException)
        {
            StatusCode = statusCode;
            Response = response;
            Headers = headers;
        }

        protected ApiException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            StatusCode = info.GetInt32("StatusCode");
            Response = info.GetString("Response");
            var headers = (Dictionary<string, string[]>)info.GetValue("Headers", typeof(Dictionary<string, string[]>));
            Headers = headers == null ? null : headers.ToDictionary(h => h.Key, h => (IEnumerable<string>)h.Value);
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("StatusCode", StatusCode);
            info.AddValue("Response", Response);
            info.AddValue("Headers", Headers == null ? null : Headers.ToDictionary(h => h.Key, h => h.Value.ToArray()));
        }
    }

    /// <summary>
    /// An ApiException whose body was read as the error type the route declares for that status; across
    /// remoting the body comes as text only (Response).
    /// </summary>
    [Serializable]
    public class ApiException<TResult> : ApiException
    {
        public TResult Result { get; private set; }

        public ApiException(string message, int statusCode, string response, IReadOnlyDictionary<string, IEnumerable<string>> headers, TResult result, Exception innerException)
            : base(message, statusCode, response, headers, innerException)
        {
            Result = result;
        }

        protected ApiException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>One page of a listing: the items from the requested offset and the count of all items.</summary>
    public class PagedCollection<T>
    {
        public ICollection<T> Items { get; set; } = new List<T>();

        public int TotalCount { get; set; }
    }

    // Error bodies of the statuses the routes declare (400, 402, 409, 429, 500).
    public class ResourceErrorResponse<T> { }

    public class ModelValidationError { }

    public class HttpStatus402Error { }

    public class HttpStatus409Conflict { }

    public class HttpStatus429TooManyRequestsError { }

    public class HttpStatus500Error { }

    public class ModelPatientID { }
}
