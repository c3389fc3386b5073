using System;
using log4net;
using Privevex.Noah.NoahServerRESTApi.Model;

namespace Privevex.Noah.NoahServerRESTApi.Helpers
{
    partial class ObjectSerializer
    {


        /// <summary>
        /// Inverse of ObjectToString. Unlike it, a null or non-Base64 string throws from
        /// Convert.FromBase64String.
        /// </summary>
        public static object StringToObject(string base64String)
        {
            byte[] bytes = Convert.FromBase64String(base64String);
            return BytesToObject(bytes);
        }

        public static string ObjectToString(object obj)
        {
            // a request answered with nothing (a command without result) goes back as null
            if (obj == null)
                return null;
            byte[] bytes = ObjectToBytes(obj);
            return Convert.ToBase64String(bytes);
        }
    }

}
