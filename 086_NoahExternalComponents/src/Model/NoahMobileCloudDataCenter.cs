namespace Privevex.Noah.ExternalComponents.Model
{
    /// <summary>
    /// The Noah Mobile cloud data centre a remote host is provisioned in.
    /// </summary>
    public enum NoahMobileCloudDataCenter
    {
        EU,
        NAS,
        US
    }
}
