using Velnelin.Cloud.Common.Public;
using Velnelin.Cloud.Common.Public.Model;
using Velnelin.Cloud.App.Public.Model;

namespace Velnelin.Cloud.App.ApiClient
{
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.6.2.0 (NJsonSchema v10.1.24.0 (Newtonsoft.Json v12.0.0.0))")]
    public interface IVelnelinCloudAppApiClient
    {
        /// <summary>
        /// Get a list of actions possible for you
        /// </summary>
        /// <param name="skip">Zero-based offset from the start of the result set</param>
        /// <param name="take">Maximum number of items to return</param>
        /// <param name="tenantid">The tenantId of the tenant this action runs for</param>
        /// <param name="legacyIds">A list of ADs representing the target users of this action (eg: a user may select several members of staff)</param>
        /// <param name="if_None_Match">For GETs: the last ETag value you received for this resource. You will be served the underlying data only if the ETag differs from the one you supplied</param>
        /// <param name="x_Api_Version">The required API version that the client is requesting</param>
        /// <returns>Action preview data</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<PagedCollectionOfActionPreviewInfo> ListAsync(int skip, int take, string tenantid, System.Collections.Generic.IEnumerable<int> legacyIds, string if_None_Match, string x_Api_Version);
        
        /// <param name="skip">Zero-based offset from the start of the result set</param>
        /// <param name="take">Maximum number of items to return</param>
        /// <param name="tenantid">The tenantId of the tenant this action runs for</param>
        /// <param name="legacyIds">A list of ADs representing the target users of this action (eg: a user may select several members of staff)</param>
        /// <param name="if_None_Match">For GETs: the last ETag value you received for this resource. You will be served the underlying data only if the ETag differs from the one you supplied</param>
        /// <param name="x_Api_Version">The required API version that the client is requesting</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Action preview data</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<PagedCollectionOfActionPreviewInfo> ListAsync(int skip, int take, string tenantid, System.Collections.Generic.IEnumerable<int> legacyIds, string if_None_Match, string x_Api_Version, System.Threading.CancellationToken cancellationToken);
        
        /// <summary>
        /// Retrieve an action, and function as if the user had started the action.
        /// </summary>
        /// <param name="actionId">The Id (aka actionUid) of the canned action being requested</param>
        /// <param name="tenantid">The tenantId of the tenant this action runs for</param>
        /// <param name="x_Correlation_ID">An UUID representing a wider system operation that this action is part of (Legal client generated values only!)</param>
        /// <param name="x_Idempotent_ID">An UUID for any internal system operations needed to serve this user request. Systems should ensure that they only perform any individual operation once for any supplied value. Requests that do not include this header are effectively non-idempotent.</param>
        /// <param name="x_Api_Version">The required API version that the client is requesting</param>
        /// <returns>Start action result</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task ExecuteAsync(System.Guid actionId, string tenantid, string x_Correlation_ID, string x_Idempotent_ID, string x_Api_Version);
        
        /// <param name="actionId">The Id (aka actionUid) of the canned action being requested</param>
        /// <param name="tenantid">The tenantId of the tenant this action runs for</param>
        /// <param name="x_Correlation_ID">An UUID representing a wider system operation that this action is part of (Legal client generated values only!)</param>
        /// <param name="x_Idempotent_ID">An UUID for any internal system operations needed to serve this user request. Systems should ensure that they only perform any individual operation once for any supplied value. Requests that do not include this header are effectively non-idempotent.</param>
        /// <param name="x_Api_Version">The required API version that the client is requesting</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Start action result</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task ExecuteAsync(System.Guid actionId, string tenantid, string x_Correlation_ID, string x_Idempotent_ID, string x_Api_Version, System.Threading.CancellationToken cancellationToken);
    }
}
