using System;

namespace NoahServerPublic.Model
{
    /// <summary>
    /// Where the server stands, as given to the cloud when a remote host is provisioned.
    /// </summary>
    [Serializable]
    public class GeoLocation
    {
        public string CloudLocation { get; set; }
        public double Longitude { get; set; }
        public double Latitude { get; set; }
        public DateTime AcquiredTimeUtc { get; set; }
        public double Accuracy { get; set; }
    }

    // The remote host's configuration, stored and read back as a whole.
    [Serializable]
    public class RemoteHostConfig
    {
    }

    // The proxy the server reaches the cloud through.
    [Serializable]
    public class ProxyInfo
    {
    }

    // The cloud's answer when it validates a user for a remote host.
    [Serializable]
    public class UserValidationRequestData
    {
    }
}
