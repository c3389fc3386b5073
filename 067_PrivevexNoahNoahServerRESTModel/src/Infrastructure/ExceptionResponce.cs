using NoahDataInterfaces;
using NOAHErrorLib;
using Newtonsoft.Json;
using System;

namespace Privevex.Noah.NoahServerRESTModel.Infrastructure
{
    /// <summary>
    /// Null members are left out of the JSON, so a client sees only the fields that apply.
    /// ExceptionType is set for plain exceptions, while the two nullable enums carry Noah-specific
    /// error kinds.
    /// </summary>
    public class ExceptionResponce
    {
        /// <summary>
        /// This member contains the Exception Type.
        /// Will be sent when exceptions are sent without any NoahExceptionTypeEnum.
        /// E.g. When InvlidOperationException or ArguementException are thrown.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Type ExceptionType { get; set; }

        /// <summary>
        /// This member contains the Message of the exception.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public String Message { get; set; }

        /// <summary>
        /// This member contains the NoahExceptionType if 
        /// the exceptio thrown by the Noah server 
        /// is of type NoahException or its derivatives
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public  NoahExceptionType? NoahExceptionTypeEnum { get; set;  }

        /// <summary>
        /// This member contains the NoahErrorException is 
        /// Noah server throws NoahErrorExceptionType exception
        /// </summary>
        [JsonProperty(NullValueHandling =NullValueHandling.Ignore)]
        public NOAHErrorType? NoahErrorTypeEnum { get; set; }
    }
}
