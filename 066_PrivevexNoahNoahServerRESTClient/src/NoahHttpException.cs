using Privevex.Noah.NoahServerRESTModel.Infrastructure;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using System.Runtime.Serialization;

namespace Privevex.Noah.NoahServerRESTApi
{
    /// <summary>
    /// A call the server answered with an error: its status and, where the server sent one, the
    /// exception it reported (ExceptionResponce).
    /// </summary>
    [Serializable]
    public class NoahHttpException : Exception
    {
        public NoahHttpException(HttpStatusCode statusCode, string call, string answer)
            : base(call + ": " + (int)statusCode + " " + statusCode)
        {
            StatusCode = statusCode;
            Response = Deserialize(answer);
        }

        public HttpStatusCode StatusCode { get; private set; }

        /// <summary>
        /// What the server reported, or null when its answer was no ExceptionResponce.
        /// </summary>
        public ExceptionResponce Response { get; private set; }

        public override string Message
        {
            get { return Response != null && Response.Message != null ? base.Message + " (" + Response.Message + ")" : base.Message; }
        }

        /// <summary>
        /// The error travels on (by value, to the applications of the client service, which have no
        /// assembly of this part) as a plain exception with this message.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            new Exception(Message).GetObjectData(info, context);
            info.SetType(typeof(Exception));
        }

        /// <summary>
        /// Reads the server's ExceptionResponce; its exception type counts only where this side
        /// knows it.
        /// </summary>
        public static ExceptionResponce Deserialize(string answer)
        {
            JObject json;
            try
            {
                json = JToken.Parse(answer) as JObject;
            }
            catch (JsonException)
            {
                return null;
            }
            if (json == null)
            {
                return null;
            }
            Type type = Type.GetType((string)json["ExceptionType"] ?? "", false);
            json.Remove("ExceptionType");
            ExceptionResponce response = json.ToObject<ExceptionResponce>();
            response.ExceptionType = type;
            return response;
        }
    }
}
