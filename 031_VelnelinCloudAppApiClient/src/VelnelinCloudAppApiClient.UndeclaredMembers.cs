namespace Velnelin.Cloud.App.ApiClient
{
    using Velnelin.Cloud.Common.Public;
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class VelnelinCloudAppApiClient : ApiClientBase, IVelnelinCloudAppApiClient
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        async System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ExceptionResult> IVelnelinCloudAppApiClient.DetailAsync(Velnelin.Cloud.App.Public.Model.CheckSignalCaseSubmitRequest body, int exceptionFlowId, System.Threading.CancellationToken cancellationToken)
        {
            var result_ = await DetailAsyncCore(body, exceptionFlowId, cancellationToken).ConfigureAwait(false);
            return result_;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        async System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ExceptionResult> IVelnelinCloudAppApiClient.SubmitAsync(Velnelin.Cloud.App.Public.Model.AssetRequest body, int id, System.Threading.CancellationToken cancellationToken)
        {
            var result_ = await SubmitAsyncCore(body, id, cancellationToken).ConfigureAwait(false);
            return result_;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        async System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ExceptionResult<Velnelin.Cloud.App.Public.Model.ButtonResult>> IVelnelinCloudAppApiClient.ButtonListAsync(Velnelin.Cloud.App.Public.Model.ButtonRequest body, System.Threading.CancellationToken cancellationToken)
        {
            var result_ = await ButtonListAsyncCore(body, cancellationToken).ConfigureAwait(false);
            return result_;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        async System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ExceptionResult<Velnelin.Cloud.App.Public.Model.PushBindResult>> IVelnelinCloudAppApiClient.PushBindAsync(Velnelin.Cloud.App.Public.Model.PushBindRequest body, System.Threading.CancellationToken cancellationToken)
        {
            var result_ = await PushBindAsyncCore(body, cancellationToken).ConfigureAwait(false);
            return result_;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        async System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ExceptionResult<Velnelin.Cloud.App.Public.Model.CheckSignalCaseResult>> IVelnelinCloudAppApiClient.CaseSubmitAsync(Velnelin.Cloud.App.Public.Model.CheckSignalCaseSubmitRequest body, System.Threading.CancellationToken cancellationToken)
        {
            var result_ = await CaseSubmitAsyncCore(body, cancellationToken).ConfigureAwait(false);
            return result_;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        async System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ExceptionResult<Velnelin.Cloud.App.Public.Model.CheckSignalCaseResult>> IVelnelinCloudAppApiClient.GetDetailAsync(int id, System.Threading.CancellationToken cancellationToken)
        {
            var result_ = await GetDetailAsyncCore(id, cancellationToken).ConfigureAwait(false);
            return result_;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        async System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ExceptionResult> IVelnelinCloudAppApiClient.ImDevicetransferAsync(System.Threading.CancellationToken cancellationToken)
        {
            var result_ = await ImDevicetransferAsyncCore(cancellationToken).ConfigureAwait(false);
            return result_;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        async System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ExceptionResult<Velnelin.Cloud.App.Public.Model.SignalCaseResult>> IVelnelinCloudAppApiClient.FetchSingleAsync(int signalCaseId, System.Threading.CancellationToken cancellationToken)
        {
            var result_ = await FetchSingleAsyncCore(signalCaseId, cancellationToken).ConfigureAwait(false);
            return result_;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        async System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ListResult<Velnelin.Cloud.App.Public.Model.SignalCaseResult>> IVelnelinCloudAppApiClient.FetchListAsync(Velnelin.Cloud.App.Public.Model.SignalCaseListRequest body, System.Threading.CancellationToken cancellationToken)
        {
            var result_ = await FetchListAsyncCore(body, cancellationToken).ConfigureAwait(false);
            return result_;
        }
    }
}
