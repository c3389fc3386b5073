using System;

namespace Privevex.Noah.NoahServerRESTModel.Authentication
{
    /// <summary>
    /// A client's login: the user, its password and the connection it logs in on.
    /// </summary>
    public class ValidateLoginParams
    {
        public string userName { get; set; }
        public string password { get; set; }
        public Guid connectionGuid { get; set; }
        public Guid? tenantId { get; set; }
        public bool enableUserLimit { get; set; }
    }
}
