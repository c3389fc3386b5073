/*
 * Response pairing a boolean Locked flag with a message string.
 */
using System;

namespace Privevex.Noah.NoahServerRESTModel.Responses
{
    public class GetServerLockResponse
    {
        public bool Locked { get; set; }
        public String Message { get; set; }
    }
}
