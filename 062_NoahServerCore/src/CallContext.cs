using System;

namespace NoahServerCore
{
    /// <summary>
    /// Who makes a call: the user logged in through the server, the host and address the call came
    /// from, and the alias the host was reached by. The database layer receives it with each call.
    /// </summary>
    [Serializable]
    public class CallContext
    {
        public CallContext(Guid id, int userId, string loginName, string remoteHost, string remoteAddress, string aliasName)
        {
            Id = id;
            UserId = userId;
            LoginName = loginName;
            RemoteHost = remoteHost;
            RemoteAddress = remoteAddress;
            AliasName = aliasName;
        }

        public Guid Id { get; private set; }
        public int UserId { get; set; }
        public string LoginName { get; set; }
        public string RemoteHost { get; private set; }
        public string RemoteAddress { get; private set; }
        public string AliasName { get; private set; }
    }

    /// <summary>
    /// The credentials a cloud caller sends with each call, and when it sent them.
    /// </summary>
    [Serializable]
    public class CloudCallContext
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public DateTime Date { get; set; }
    }

    /// <summary>
    /// What the Noah Mobile services need of this server to connect: its agreement and mobile
    /// switches, cloud location, host names and keys.
    /// </summary>
    [Serializable]
    public class ConnectionKeys
    {
        public bool DataProcessingAgreement { get; set; }
        public bool MobileEnable { get; set; }
        public string CloudLocation { get; set; }
        public string HostNames { get; set; }
        public string AESKey { get; set; }
        public string AESIV { get; set; }
        public string HostRSAPublicKey { get; set; }
    }
}
