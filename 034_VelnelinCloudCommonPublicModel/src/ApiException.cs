using System;
using System.Collections.Generic;

namespace Velnelin.Cloud.Common.Public.Model
{
    /// <summary>
    /// Thrown by the cloud API clients for an answer they do not accept: the HTTP status, the body as
    /// text and the response headers (content headers merged in).
    /// </summary>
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
    }

    /// <summary>
    /// An ApiException whose body was read as the error type the route declares for that status.
    /// </summary>
    public class ApiException<TResult> : ApiException
    {
        public TResult Result { get; private set; }

        public ApiException(string message, int statusCode, string response, IReadOnlyDictionary<string, IEnumerable<string>> headers, TResult result, Exception innerException)
            : base(message, statusCode, response, headers, innerException)
        {
            Result = result;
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
