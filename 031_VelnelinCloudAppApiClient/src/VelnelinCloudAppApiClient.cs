namespace Velnelin.Cloud.App.ApiClient {
    using System = global::System;

    public partial class VelnelinCloudAppApiClient : Velnelin.Cloud.Common.Public.ApiClientBase, IVelnelinCloudAppApiClient
    {
    }
}
