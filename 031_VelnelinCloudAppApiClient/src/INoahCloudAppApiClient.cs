namespace Velnelin.Cloud.App.ApiClient
{
    /// <summary>
    /// The NOAH cloud App API client, as NoahCloudAppApiClient implements it. Its callers hold the class
    /// itself; no call goes through this interface.
    /// </summary>
    public interface INoahCloudAppApiClient
    {
    }
}
