using System;
using System.IO.Compression;

namespace NoahSystemCS_SharedLib
{
    /// <summary>
    /// Contains the results of a user validation attempt.
    /// </summary>
    [Serializable()]
    public class Noah4ValidateUserReply
    {
        /// <summary>
        /// Both fields are serialized by name. Renaming them changes the form that client and
        /// server exchange.
        /// </summary>
        private Noah4User q;
        private ValidateUserResult r;

        /// <summary>
        /// User associated with the validation reply.
        /// </summary>
        public Noah4User User
        {
            get
            {
                return(q);
            }
            set
            {
                q = value;
            }
        }

        /// <summary>
        /// The result of the validation request.
        /// </summary>
        public ValidateUserResult Result
        {
            get
            {
                return(r);
            }
            set
            {
                r = value;
            }
        }
    }
}
