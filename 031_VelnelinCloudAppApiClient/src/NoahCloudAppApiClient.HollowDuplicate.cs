namespace Velnelin.Cloud.App.ApiClient
{
    using System = global::System;

    /// <summary>An app service for noah cloud application.</summary>
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class NoahCloudAppApiClient : Velnelin.Cloud.Common.Public.ApiClientBase, INoahCloudAppApiClient
    {
        /// <summary>Gets a PatientCategory by the unique identifier.</summary>
        /// <param name="id">The id of the entity to get.</param>
        /// <param name="if_None_Match">Validator (ETag) to detect modifications (use updateValidator from GET response).<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<Velnelin.Cloud.App.Public.Model.PatientCategory>> PatientCategoriesGetByIdAsync(System.Guid id, string if_None_Match = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Deletes an existing PatientCategory.</summary>
        /// <param name="id">The id of the entity to delete.</param>
        /// <param name="x_Idempotent_ID">This custom-header ("x-idempotent-id") is required to detect already executed operations for the same client request.</param>
        /// <param name="x_Correlation_ID">This optional custom-header ("x-correlation-id") is recommended for debugging and tracking requests in general. The value of this header will be reproduced in the response.</param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task PatientCategoriesDeleteByIdAsync(System.Guid id, string x_Idempotent_ID, string x_Correlation_ID = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Updates an existing PatientCategory.</summary>
        /// <param name="patientCategoryId">The PatientCategory to update.</param>
        /// <param name="if_Match">Validator (ETag) to identify the entity version to update - has to equal the "updateValidator" value of GET. <br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<Velnelin.Cloud.App.Public.Model.PatientCategory>> PatientCategoriesPutUpdateAsync(System.Guid patientCategoryId, Velnelin.Cloud.App.Public.Model.UpdatePatientCategoryRequest body, string if_Match, string x_Idempotent_ID, string x_Correlation_ID = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Adds an existing Patient to an existing PatientCategory.</summary>
        /// <param name="patientCategoryId">The PatientCategory id to add an existing Patient to.</param>
        /// <param name="patientId">The Patient id to add to the collection of members for an existing PatientCategory.</param>
        /// <param name="if_Match">Validator (ETag) to identify the entity version to update - has to equal the "updateValidator" value of GET or the "revision" of a CUD-action. <br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <param name="x_Idempotent_ID">This custom-header ("x-idempotent-id") is required to detect already executed operations for the same client request.</param>
        /// <param name="x_Correlation_ID">This optional custom-header ("x-correlation-id") is recommended for debugging and tracking requests in general. The value of this header will be reproduced in the response.</param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task PatientCategoriesPatientMemberPutAsync(System.Guid patientCategoryId, System.Guid patientId, string if_Match, string x_Idempotent_ID, string x_Correlation_ID = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Removes an existing Patient from an existing PatientCategory (deletes the association between the PatientCategory and the Patient).</summary>
        /// <param name="patientCategoryId">The PatientCategory id the existing Patient id is a member of.</param>
        /// <param name="patientId">The Patient id to remove as a member of the PatientCategory id.</param>
        /// <param name="x_Idempotent_ID">This custom-header ("x-idempotent-id") is required to detect already executed operations for the same client request.</param>
        /// <param name="x_Correlation_ID">This optional custom-header ("x-correlation-id") is recommended for debugging and tracking requests in general. The value of this header will be reproduced in the response.</param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task PatientCategoriesPatientMemberDeleteAsync(System.Guid patientCategoryId, System.Guid patientId, string x_Idempotent_ID, string x_Correlation_ID = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Gets a paged list of Patients of an existing PatientCategory (query the patients).</summary>
        /// <param name="patientCategoryId">The PatientCategory id to load the paged list of members from.</param>
        /// <param name="skip">Defines the amount of items to skip<br /><strong>Example:</strong> <code>10</code></param>
        /// <param name="take">Defines the amount of items to take from the start point<br /><strong>Example:</strong> <code>20</code></param>
        /// <param name="if_None_Match">Validator (ETag) to detect modifications (use updateValidator from e.g. GET response).<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<PagedCollectionOfPatientPatientCategory>> PatientCategoriesPatientMembersGetPagedAsync(System.Guid patientCategoryId, int skip, int take, string if_None_Match = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Gets a paged list of PatientCategories of an existing Patient (query the patient categories).</summary>
        /// <param name="patientId">The Patient id to load the paged list of member PatientCategories from.</param>
        /// <param name="skip">Defines the amount of items to skip<br /><strong>Example:</strong> <code>10</code></param>
        /// <param name="take">Defines the amount of items to take from the start point<br /><strong>Example:</strong> <code>20</code></param>
        /// <param name="if_None_Match">Validator (ETag) to detect modifications (use updateValidator from e.g. GET response).<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<PagedCollectionOfPatientPatientCategory>> PatientCategoriesPatientMembershipsGetPagedAsync(System.Guid patientId, int skip, int take, string if_None_Match = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Updates an existing PatientFieldRequirements.</summary>
        /// <param name="id">The PatientFieldRequirements id to update.</param>
        /// <param name="if_Match">Validator (ETag) to identify the entity version to update - has to equal the "updateValidator" value of GET.<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<Velnelin.Cloud.App.Public.Model.PatientFieldRequirements>> PatientFieldRequirementsPutUpdateAsync(System.Guid id, Velnelin.Cloud.App.Public.Model.UpdatePatientFieldRequirementsRequest body, string if_Match, string x_Idempotent_ID, string x_Correlation_ID = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Gets a PatientFieldRequirements by a unique identifier.</summary>
        /// <param name="id">The id of the PatientFieldRequirements to get.</param>
        /// <param name="if_None_Match">Validator (ETag) to detect modifications - use updateValidator from e.g. GET response.<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<Velnelin.Cloud.App.Public.Model.PatientFieldRequirements>> PatientFieldRequirementsGetByIdAsync(System.Guid id, string if_None_Match = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Gets a paged list of all existing PatientFieldRequirements.</summary>
        /// <param name="skip">Defines the amount of items to skip<br /><strong>Example:</strong> <code>10</code></param>
        /// <param name="take">Defines the amount of items to take from the start point<br /><strong>Example:</strong> <code>20</code></param>
        /// <param name="if_None_Match">Validator (ETag) to detect modifications (use updateValidator from e.g. GET response).<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<PagedCollectionOfPatientFieldRequirements>> PatientFieldRequirementsGetPagedAsync(int skip, int take, string if_None_Match = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Creates a new PatientGroup.</summary>
        /// <param name="x_Idempotent_ID">This custom-header ("x-idempotent-id") is required to detect already executed operations for the same client request.</param>
        /// <param name="x_Correlation_ID">This optional custom-header ("x-correlation-id") is recommended for debugging and tracking requests in general. The value of this header will be reproduced in the response.</param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<Velnelin.Cloud.App.Public.Model.PatientGroup>> PatientGroupsPostCreateAsync(Velnelin.Cloud.App.Public.Model.CreatePatientGroupRequest body, string x_Idempotent_ID, string x_Correlation_ID = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Gets a paged set of existing PatientGroups.</summary>
        /// <param name="skip">Defines the amount of items to skip<br /><strong>Example:</strong> <code>10</code></param>
        /// <param name="take">Defines the amount of items to take from the start point<br /><strong>Example:</strong> <code>20</code></param>
        /// <param name="if_None_Match">Validator (ETag) to detect modifications (use updateValidator from e.g. GET response.)<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<PagedCollectionOfPatientGroup>> PatientGroupsGetPagedAsync(int skip, int take, string if_None_Match = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Updates an existing PatientGroup.</summary>
        /// <param name="patientGroupId">The PatientGroup to update.</param>
        /// <param name="if_Match">Validator (ETag) to identify the entity version to update - has to equal the "updateValidator" value of GET.<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<Velnelin.Cloud.App.Public.Model.PatientGroup>> PatientGroupsPutUpdateAsync(System.Guid patientGroupId, Velnelin.Cloud.App.Public.Model.UpdatePatientGroupRequest body, string if_Match, string x_Idempotent_ID, string x_Correlation_ID = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Gets a PatientGroup by the unique identifier.</summary>
        /// <param name="id">The id of the PatientGroup to get.</param>
        /// <param name="if_None_Match">Validator (ETag) to detect modifications (use updateValidator from e.g. GET response).<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<Velnelin.Cloud.App.Public.Model.PatientGroup>> PatientGroupsGetByIdAsync(System.Guid id, string if_None_Match = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Deletes an existing PatientGroup.</summary>
        /// <param name="id">The id of the PatientGroup to delete.</param>
        /// <param name="x_Idempotent_ID">This custom-header ("x-idempotent-id") is required to detect already executed operations for the same client request.</param>
        /// <param name="x_Correlation_ID">This optional custom-header ("x-correlation-id") is recommended for debugging and tracking requests in general. The value of this header will be reproduced in the response.</param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task PatientGroupsDeleteByIdAsync(System.Guid id, string x_Idempotent_ID, string x_Correlation_ID = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Adds an existing UserAccount to an existing PatientGroup.</summary>
        /// <param name="patientGroupId">The PatientGroup id to add an existing UserAccount to.</param>
        /// <param name="userAccountId">The UserAccount id to add as a member of the PatientGroup.</param>
        /// <param name="if_Match">Validator (ETag) to identify the entity version to update - has to equal the "updateValidator" value of GET or the "revision" of a CUD-action.<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <param name="x_Idempotent_ID">This custom-header ("x-idempotent-id") is required to detect already executed operations for the same client request.</param>
        /// <param name="x_Correlation_ID">This optional custom-header ("x-correlation-id") is recommended for debugging and tracking requests in general. The value of this header will be reproduced in the response.</param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task PatientGroupsUserMemberPutAsync(System.Guid patientGroupId, System.Guid userAccountId, string if_Match, string x_Idempotent_ID, string x_Correlation_ID = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Removes an existing UserAccount from an existing PatientGroup (deletes the association between the PatientGroup and the UserAccount).</summary>
        /// <param name="patientGroupId">The patient group id.</param>
        /// <param name="userAccountId">The UserAccount id to remove as a member of the PatientGroup.</param>
        /// <param name="x_Idempotent_ID">This custom-header ("x-idempotent-id") is required to detect already executed operations for the same client request.</param>
        /// <param name="x_Correlation_ID">This optional custom-header ("x-correlation-id") is recommended for debugging and tracking requests in general. The value of this header will be reproduced in the response.</param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task PatientGroupsUserMemberDeleteAsync(System.Guid patientGroupId, System.Guid userAccountId, string x_Idempotent_ID, string x_Correlation_ID = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Gets a paged list of UserAccounts of an existing PatientGroup (query the user accounts).</summary>
        /// <param name="patientGroupId">the patient group id.</param>
        /// <param name="skip">Defines the amount of items to skip<br /><strong>Example:</strong> <code>10</code></param>
        /// <param name="take">Defines the amount of items to take from the start point<br /><strong>Example:</strong> <code>20</code></param>
        /// <param name="if_None_Match">Validator (ETag) to detect modifications - use updateValidator from e.g. GET response.<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<PagedCollectionOfUserAccountPatientGroup>> PatientGroupsUserMembersGetPagedAsync(System.Guid patientGroupId, int skip, int take, string if_None_Match = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Gets a paged list of PatientGroups of an existing UserAccount (query the Patient groups).</summary>
        /// <param name="userAccountId">The UserAccount id to load the paged list of member PatientGroups from.</param>
        /// <param name="skip">Defines the amount of items to skip<br /><strong>Example:</strong> <code>10</code></param>
        /// <param name="take">Defines the amount of items to take from the start point<br /><strong>Example:</strong> <code>20</code></param>
        /// <param name="if_None_Match">Validator (ETag) to detect modifications - use updateValidator from e.g. GET response.<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<PagedCollectionOfUserAccountPatientGroup>> PatientGroupsUserMembershipsGetPagedAsync(System.Guid userAccountId, int skip, int take, string if_None_Match = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Adds an existing Patient to an existing PatientGroup.</summary>
        /// <param name="patientGroupId">The PatientGroup id to add an existing Patient to a member of.</param>
        /// <param name="patientId">The Patient id to add to the collection of members for an existing PatientGroup.</param>
        /// <param name="if_Match">Validator (ETag) to identify the entity version to update - has to equal the "updateValidator" value of GET or the "revision" of a CUD-action.<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <param name="x_Idempotent_ID">This custom-header ("x-idempotent-id") is required to detect already executed operations for the same client request.</param>
        /// <param name="x_Correlation_ID">This optional custom-header ("x-correlation-id") is recommended for debugging and tracking requests in general. The value of this header will be reproduced in the response.</param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task PatientGroupsPatientMemberPutAsync(System.Guid patientGroupId, System.Guid patientId, string if_Match, string x_Idempotent_ID, string x_Correlation_ID = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Removes an existing Patient from an existing PatientGroup (deletes the association between the PatientGroup and the Patient).</summary>
        /// <param name="patientGroupId">The PatientGroup id the Patient id is a member of.</param>
        /// <param name="patientId">The Patient id to remove as a member of the PatientGroup.</param>
        /// <param name="x_Idempotent_ID">This custom-header ("x-idempotent-id") is required to detect already executed operations for the same client request.</param>
        /// <param name="x_Correlation_ID">This optional custom-header ("x-correlation-id") is recommended for debugging and tracking requests in general. The value of this header will be reproduced in the response.</param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task PatientGroupsPatientMemberDeleteAsync(System.Guid patientGroupId, System.Guid patientId, string x_Idempotent_ID, string x_Correlation_ID = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Sets a new member collection of an existing Patient. (adds new and removes old members).</summary>
        /// <param name="patientId">The patient id.</param>
        /// <param name="if_Match">Validator (ETag) to identify the entity version to update - has to equal the "updateValidator" value of GET or the "revision" of a CUD-action.<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <param name="x_Idempotent_ID">This custom-header ("x-idempotent-id") is required to detect already executed operations for the same client request.</param>
        /// <param name="x_Correlation_ID">This optional custom-header ("x-correlation-id") is recommended for debugging and tracking requests in general. The value of this header will be reproduced in the response.</param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task PatientGroupsPatientMemberAllPutAsync(System.Guid patientId, Velnelin.Cloud.App.Public.Model.UpdatePatientGroupsPatientMembersAllRequest body, string if_Match, string x_Idempotent_ID, string x_Correlation_ID = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Gets a paged list of Patients of an existing PatientGroup (query the patients).</summary>
        /// <param name="patientGroupId">The PatientGroup id to load the paged list of members from.</param>
        /// <param name="skip">Defines the amount of items to skip<br /><strong>Example:</strong> <code>10</code></param>
        /// <param name="take">Defines the amount of items to take from the start point<br /><strong>Example:</strong> <code>20</code></param>
        /// <param name="if_None_Match">Validator (ETag) to detect modifications (use updateValidator from e.g. GET response.).<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<PagedCollectionOfPatientPatientGroup>> PatientGroupsPatientMembersGetPagedAsync(System.Guid patientGroupId, int skip, int take, string if_None_Match = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Gets a paged list of PatientGroups of an existing Patient (query the patient groups).</summary>
        /// <param name="patientId">The patient id to load the paged list of member PatientGroups from.</param>
        /// <param name="skip">Defines the amount of items to skip<br /><strong>Example:</strong> <code>10</code></param>
        /// <param name="take">Defines the amount of items to take from the start point<br /><strong>Example:</strong> <code>20</code></param>
        /// <param name="if_None_Match">Validator (ETag) to detect modifications (use updateValidator from e.g. GET response.).<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<PagedCollectionOfPatientPatientGroup>> PatientGroupsPatientMembershipsGetPagedAsync(System.Guid patientId, int skip, int take, string if_None_Match = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Creates a new PatientIdentification for an existing Patient.</summary>
        /// <param name="patientId">The Patient id of the Patient to create a new PatientIdentification for.</param>
        /// <param name="x_Idempotent_ID">This custom-header ("x-idempotent-id") is required to detect already executed operations for the same client request.</param>
        /// <param name="x_Correlation_ID">This optional custom-header ("x-correlation-id") is recommended for debugging and tracking requests in general. The value of this header will be reproduced in the response.</param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<Velnelin.Cloud.App.Public.Model.PatientIdentification>> PatientIdentificationsPostCreateAsync(System.Guid patientId, Velnelin.Cloud.App.Public.Model.CreatePatientIdentificationRequest body, string x_Idempotent_ID, string x_Correlation_ID = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Gets a paged set of existing PatientIdentifications of an existing Patient.</summary>
        /// <param name="patientId">The Patient id to get all PatientIdentifications for.</param>
        /// <param name="skip">Defines the amount of items to skip<br /><strong>Example:</strong> <code>10</code></param>
        /// <param name="take">Defines the amount of items to take from the start point<br /><strong>Example:</strong> <code>20</code></param>
        /// <param name="if_None_Match">Validator (ETag) to detect modifications (use updateValidator from e.g. GET response.).<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<PagedCollectionOfPatientIdentification>> PatientIdentificationsGetPagedAsync(System.Guid patientId, int skip, int take, string if_None_Match = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Updates an existing PatientIdentification of an existing Patient.</summary>
        /// <param name="patientId">The Patient id of the Patient to update a PatientIdentification of.</param>
        /// <param name="id">The PatientIdentification id to update.</param>
        /// <param name="if_Match">Validator (ETag) to identify the entity version to update - has to equal the "updateValidator" value of GET or the "revision" of a CUD-action.<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<Velnelin.Cloud.App.Public.Model.PatientIdentification>> PatientIdentificationsPutUpdateAsync(System.Guid patientId, System.Guid id, Velnelin.Cloud.App.Public.Model.UpdatePatientIdentificationRequest body, string if_Match, string x_Idempotent_ID, string x_Correlation_ID = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Gets an existing PatientIdentification by a unique identifier.</summary>
        /// <param name="patientId">The Patient id of the Patient to get a PatientIdentification (by specific Patient and specific id).</param>
        /// <param name="id">The PatientIdentification id of a PatientIdentification.</param>
        /// <param name="if_None_Match">Validator (ETag) to detect modifications (use updateValidator from e.g. GET response.).<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<Velnelin.Cloud.App.Public.Model.PatientIdentification>> PatientIdentificationsGetByIdAsync(System.Guid patientId, System.Guid id, string if_None_Match = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Deletes an existing PatientIdentification of an existing Patient.</summary>
        /// <param name="patientId">The Patient id of the Patient to delete a PatientIdentification of.</param>
        /// <param name="id">The PatientIdentification id of the PatientIdentification to delete.</param>
        /// <param name="x_Idempotent_ID">This custom-header ("x-idempotent-id") is required to detect already executed operations for the same client request.</param>
        /// <param name="x_Correlation_ID">This optional custom-header ("x-correlation-id") is recommended for debugging and tracking requests in general. The value of this header will be reproduced in the response.</param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task PatientIdentificationsDeleteByIdAsync(System.Guid patientId, System.Guid id, string x_Idempotent_ID, string x_Correlation_ID = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Creates a new PatientMetadata for an existing Patient.</summary>
        /// <param name="patientId">The Patient id of the Patient to create a new PatientMetadata for.</param>
        /// <param name="x_Idempotent_ID">This custom-header ("x-idempotent-id") is required to detect already executed operations for the same client request.</param>
        /// <param name="x_Correlation_ID">This optional custom-header ("x-correlation-id") is recommended for debugging and tracking requests in general. The value of this header will be reproduced in the response.</param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<Velnelin.Cloud.App.Public.Model.PatientMetadata>> PatientMetadatasPostCreateAsync(System.Guid patientId, Velnelin.Cloud.App.Public.Model.CreatePatientMetadataRequest body, string x_Idempotent_ID, string x_Correlation_ID = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Gets a paged set of existing PatientMetadatas of an existing Patient.</summary>
        /// <param name="patientId">The Patient id to get all PatientMetadatas for.</param>
        /// <param name="skip">Defines the amount of items to skip<br /><strong>Example:</strong> <code>10</code></param>
        /// <param name="take">Defines the amount of items to take from the start point<br /><strong>Example:</strong> <code>20</code></param>
        /// <param name="if_None_Match">Validator (ETag) to detect modifications (use updateValidator from e.g. GET response.).<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<PagedCollectionOfPatientMetadata>> PatientMetadatasGetPagedAsync(System.Guid patientId, int skip, int take, string if_None_Match = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Updates an existing PatientMetadata of an existing Patient.</summary>
        /// <param name="patientId">The Patient id of the Patient to update a PatientMetadata of.</param>
        /// <param name="id">The PatientMetadata id to update.</param>
        /// <param name="if_Match">Validator (ETag) to identify the entity version to update - has to equal the "updateValidator" value of GET or the "revision" of a CUD-action.<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<Velnelin.Cloud.App.Public.Model.PatientMetadata>> PatientMetadatasPutUpdateAsync(System.Guid patientId, System.Guid id, Velnelin.Cloud.App.Public.Model.UpdatePatientMetadataRequest body, string if_Match, string x_Idempotent_ID, string x_Correlation_ID = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Gets an existing PatientMetadata by a unique identifier.</summary>
        /// <param name="patientId">The Patient id of the Patient to get a PatientMetadata of.</param>
        /// <param name="id">The PatientMetadata id to get.</param>
        /// <param name="if_None_Match">Validator (ETag) to detect modifications (use updateValidator from e.g. GET response).<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<Velnelin.Cloud.App.Public.Model.PatientMetadata>> PatientMetadatasGetByIdAsync(System.Guid patientId, System.Guid id, string if_None_Match = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Deletes an existing PatientMetadata of an existing Patient.</summary>
        /// <param name="patientId">The Patient id of the Patient to delete a PatientMetadata from.</param>
        /// <param name="id">The PatientMetadata id of the PatientMetadata to delete.</param>
        /// <param name="x_Idempotent_ID">This custom-header ("x-idempotent-id") is required to detect already executed operations for the same client request.</param>
        /// <param name="x_Correlation_ID">This optional custom-header ("x-correlation-id") is recommended for debugging and tracking requests in general. The value of this header will be reproduced in the response.</param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task PatientMetadatasDeleteByIdAsync(System.Guid patientId, System.Guid id, string x_Idempotent_ID, string x_Correlation_ID = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Gets a paged list of existing PatientMetadatas with a specific context of an existing Patient.</summary>
        /// <param name="patientId">The Patient id to get all PatientMetadatas for.</param>
        /// <param name="context">The context to filter the PatientMetadatas with.</param>
        /// <param name="skip">Defines the amount of items to skip<br /><strong>Example:</strong> <code>10</code></param>
        /// <param name="take">Defines the amount of items to take from the start point<br /><strong>Example:</strong> <code>20</code></param>
        /// <param name="if_None_Match">Validator (ETag) to detect modifications (use updateValidator from e.g. GET response.).<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<PagedCollectionOfPatientMetadata>> PatientMetadatasByContextGetPagedAsync(System.Guid patientId, string context, int skip, int take, string if_None_Match = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Gets an existing PatientMetadata by a unique identifier.</summary>
        /// <param name="patientId">The Patient id of the Patient to get a PatientMetadata of.</param>
        /// <param name="moduleId">The id of the module to get the PatientMetadata for.</param>
        /// <param name="context">The context of the PatientMetadata.</param>
        /// <param name="name">The name of the PatientMetadata.</param>
        /// <param name="if_None_Match">Validator (ETag) to detect modifications (use updateValidator from e.g. GET response).<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<Velnelin.Cloud.App.Public.Model.PatientMetadata>> PatientMetadatasGetByContextAndNameAsync(System.Guid patientId, int moduleId, string context, string name, string if_None_Match = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Returns the amount of all available and visible patients. If patientGroup filter is set to false, only the amount of patients of the Default PatientGroup are returned.</summary>
        /// <param name="filterByPatientGroup">Activate the patientGroup filter</param>
        /// <param name="if_None_Match">Validator (ETag) to detect modifications (use updateValidator from e.g. GET response.).<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<int>> GetPatientsCountAsync(System.Nullable<bool> filterByPatientGroup = default, string if_None_Match = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Gets a paged list of Patients that are available for current user.</summary>
        /// <param name="skip">Defines the amount of items to skip<br /><strong>Example:</strong> <code>10</code></param>
        /// <param name="take">Defines the amount of items to take from the start point<br /><strong>Example:</strong> <code>20</code></param>
        /// <param name="x_Idempotent_ID">This custom-header ("x-idempotent-id") is required to detect already executed operations for the same client request.</param>
        /// <param name="x_Correlation_ID">This optional custom-header ("x-correlation-id") is recommended for debugging and tracking requests in general. The value of this header will be reproduced in the response.</param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<PagedCollectionOfPatient>> PatientsGetPagedFilteredAsync(int skip, int take, Velnelin.Cloud.App.Public.Model.PatientsFilter body, string x_Idempotent_ID, string x_Correlation_ID = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Gets a Patient by a unique identifier.</summary>
        /// <param name="patientId">The id of the patient to get.</param>
        /// <param name="excludeFields">Fields to exclude</param>
        /// <param name="if_None_Match">Validator (ETag) to detect modifications (use updateValidator from e.g. GET response.).<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<Velnelin.Cloud.App.Public.Model.Patient>> PatientsGetByIdAsync(System.Guid patientId, System.Collections.Generic.IEnumerable<Velnelin.Cloud.App.Public.Model.PatientFieldGroup> excludeFields = null, string if_None_Match = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Updates an existing Patient.</summary>
        /// <param name="patientId">The patient id to update an existing patient.</param>
        /// <param name="if_Match">Validator (ETag) to identify the entity version to update - has to equal the "updateValidator" value of GET or the "revision" of a CUD-action.<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<Velnelin.Cloud.App.Public.Model.Patient>> PatientsPutUpdateAsync(System.Guid patientId, Velnelin.Cloud.App.Public.Model.UpdatePatientRequest body, string if_Match, string x_Idempotent_ID, string x_Correlation_ID = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Deletes an existing Patient.</summary>
        /// <param name="patientId">The patient id to delete an existing patient.</param>
        /// <param name="x_Idempotent_ID">This custom-header ("x-idempotent-id") is required to detect already executed operations for the same client request.</param>
        /// <param name="x_Correlation_ID">This optional custom-header ("x-correlation-id") is recommended for debugging and tracking requests in general. The value of this header will be reproduced in the response.</param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task PatientsDeleteByIdAsync(System.Guid patientId, string x_Idempotent_ID, string x_Correlation_ID = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Creates a new Patient.</summary>
        /// <param name="x_Idempotent_ID">This custom-header ("x-idempotent-id") is required to detect already executed operations for the same client request.</param>
        /// <param name="x_Correlation_ID">This optional custom-header ("x-correlation-id") is recommended for debugging and tracking requests in general. The value of this header will be reproduced in the response.</param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<Velnelin.Cloud.App.Public.Model.Patient>> PatientsPostCreateAsync(Velnelin.Cloud.App.Public.Model.CreatePatientRequest body, string x_Idempotent_ID, string x_Correlation_ID = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Gets a paged list of duplicate patients, where all non merged and non in wrong state duplicate requests are returned.</summary>
        /// <param name="skip">Defines the amount of items to skip<br /><strong>Example:</strong> <code>10</code></param>
        /// <param name="take">Defines the amount of items to take from the start point<br /><strong>Example:</strong> <code>20</code></param>
        /// <param name="if_None_Match">Validator (ETag) to detect modifications (use updateValidator from e.g. GET response.).<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<PagedCollectionOfPatientDuplicates>> PatientsDuplicatesGetPagedAsync(int skip, int take, string if_None_Match = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Gets a paged list of possible duplicate Patients based on the filter.</summary>
        /// <param name="skip">Defines the amount of items to skip<br /><strong>Example:</strong> <code>10</code></param>
        /// <param name="take">Defines the amount of items to take from the start point<br /><strong>Example:</strong> <code>20</code></param>
        /// <param name="x_Idempotent_ID">This custom-header ("x-idempotent-id") is required to detect already executed operations for the same client request.</param>
        /// <param name="x_Correlation_ID">This optional custom-header ("x-correlation-id") is recommended for debugging and tracking requests in general. The value of this header will be reproduced in the response.</param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<Velnelin.Cloud.App.Public.Model.DuplicatePatientResponse>> PatientsPostAdvancedDuplicatesPagedAsync(int skip, int take, Velnelin.Cloud.App.Public.Model.DuplicatePatientRequest body, string x_Idempotent_ID, string x_Correlation_ID = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Sets the specified patient id to the merged state by specifying the target patient id.</summary>
        /// <param name="patientId">The patient id of the patient to merge.</param>
        /// <param name="dstPatientId">The target patient id of the destination patient.</param>
        /// <param name="if_Match">Validator (ETag) to identify the entity version to update - has to equal the "updateValidator" value of GET or the "revision" of a CUD-action.<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <param name="x_Idempotent_ID">This custom-header ("x-idempotent-id") is required to detect already executed operations for the same client request.</param>
        /// <param name="x_Correlation_ID">This optional custom-header ("x-correlation-id") is recommended for debugging and tracking requests in general. The value of this header will be reproduced in the response.</param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task PatientsMergePutAsync(System.Guid patientId, System.Guid dstPatientId, string if_Match, string x_Idempotent_ID, string x_Correlation_ID = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Gets a paged list of Patients that are matching the input.</summary>
        /// <param name="skip">Defines the amount of items to skip<br /><strong>Example:</strong> <code>10</code></param>
        /// <param name="take">Defines the amount of items to take from the start point<br /><strong>Example:</strong> <code>20</code></param>
        /// <param name="x_Idempotent_ID">This custom-header ("x-idempotent-id") is required to detect already executed operations for the same client request.</param>
        /// <param name="x_Correlation_ID">This optional custom-header ("x-correlation-id") is recommended for debugging and tracking requests in general. The value of this header will be reproduced in the response.</param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<PagedCollectionOfPatient>> PatientsPostAdvancedSearchPagedAsync(int skip, int take, Velnelin.Cloud.App.Public.Model.AdvancedSearch.AdvancedSearchInput body, string x_Idempotent_ID, string x_Correlation_ID = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Returns a paged of Patients by the metadata context and name.</summary>
        /// <param name="context">The context of the metadata.</param>
        /// <param name="name">The name of the metadata.</param>
        /// <param name="skip">Defines the amount of items to skip<br /><strong>Example:</strong> <code>10</code></param>
        /// <param name="take">Defines the amount of items to take from the start point<br /><strong>Example:</strong> <code>20</code></param>
        /// <param name="if_None_Match">Validator (ETag) to detect modifications (use updateValidator from e.g. GET response.).<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<PagedCollectionOfPatient>> PatientsGetPagedByMetadataContextAndNameAsync(string context, string name, int skip, int take, string if_None_Match = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Returns a Patient by the metadata context, name and value.</summary>
        /// <param name="context">The context of the metadata.</param>
        /// <param name="name">The name of the metadata.</param>
        /// <param name="value">The value of the metadata.</param>
        /// <param name="excludeFields">Fields to exclude</param>
        /// <param name="if_None_Match">Validator (ETag) to detect modifications (use updateValidator from e.g. GET response.).<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<Velnelin.Cloud.App.Public.Model.Patient>> PatientsGetByMetadataAsync(string context, string name, string value, System.Collections.Generic.IEnumerable<Velnelin.Cloud.App.Public.Model.PatientFieldGroup> excludeFields = null, string if_None_Match = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Returns a paged list of Patients that are available for current user by patient number.</summary>
        /// <param name="patientNo">The patient number to look for.</param>
        /// <param name="skip">Defines the amount of items to skip<br /><strong>Example:</strong> <code>10</code></param>
        /// <param name="take">Defines the amount of items to take from the start point<br /><strong>Example:</strong> <code>20</code></param>
        /// <param name="if_None_Match">Validator (ETag) to detect modifications (use updateValidator from e.g. GET response.).<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<PagedCollectionOfPatient>> PatientsGetPagedByPatientNumberingAsync(string patientNo, int skip, int take, string if_None_Match = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Returns a paged list of Patients, filtered by manufacturer code and identification.</summary>
        /// <param name="manufacturerCode">Code of the manufacturer.</param>
        /// <param name="identification">Identification.</param>
        /// <param name="skip">Defines the amount of items to skip<br /><strong>Example:</strong> <code>10</code></param>
        /// <param name="take">Defines the amount of items to take from the start point<br /><strong>Example:</strong> <code>20</code></param>
        /// <param name="if_None_Match">Validator (ETag) to detect modifications (use updateValidator from e.g. GET response.).<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<PagedCollectionOfPatient>> PatientsGetListByManufacturerCodeAndIdentificationAsync(int manufacturerCode, string identification, int skip, int take, string if_None_Match = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Creates a new Session.</summary>
        /// <param name="patientId">The id of the Patient to get all Sessions for.</param>
        /// <param name="x_Idempotent_ID">This custom-header ("x-idempotent-id") is required to detect already executed operations for the same client request.</param>
        /// <param name="x_Correlation_ID">This optional custom-header ("x-correlation-id") is recommended for debugging and tracking requests in general. The value of this header will be reproduced in the response.</param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<Velnelin.Cloud.App.Public.Model.Session>> PatientSessionsPostCreateAsync(System.Guid patientId, Velnelin.Cloud.App.Public.Model.CreateSessionRequest body, string x_Idempotent_ID, string x_Correlation_ID = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Gets a paged set of existing Sessions.</summary>
        /// <param name="patientId">The id of the patient to get all Sessions for.</param>
        /// <param name="skip">Defines the amount of items to skip<br /><strong>Example:</strong> <code>10</code></param>
        /// <param name="take">Defines the amount of items to take from the start point<br /><strong>Example:</strong> <code>20</code></param>
        /// <param name="if_None_Match">Validator (ETag) to detect modifications (use updateValidator from e.g. GET response.).<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<PagedCollectionOfSession>> PatientSessionsGetPagedAsync(System.Guid patientId, int skip, int take, string if_None_Match = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Gets a Session by the unique identifier.</summary>
        /// <param name="patientId">The Patient id of the Patient to get a Session for.</param>
        /// <param name="sessionId">The Session id to get.</param>
        /// <param name="if_None_Match">Validator (ETag) to detect modifications (use updateValidator from e.g. GET response.).<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<Velnelin.Cloud.App.Public.Model.Session>> PatientSessionsGetByIdAsync(System.Guid patientId, System.Guid sessionId, string if_None_Match = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Deletes a Session by the unique identifier.</summary>
        /// <param name="patientId">The Patient id of the Patient to get a Session for.</param>
        /// <param name="sessionId">The Session id to get.</param>
        /// <param name="x_Idempotent_ID">This custom-header ("x-idempotent-id") is required to detect already executed operations for the same client request.</param>
        /// <param name="x_Correlation_ID">This optional custom-header ("x-correlation-id") is recommended for debugging and tracking requests in general. The value of this header will be reproduced in the response.</param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task PatientSessionsDeleteByIdAsync(System.Guid patientId, System.Guid sessionId, string x_Idempotent_ID, string x_Correlation_ID = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Gets a Session by the unique identifier.</summary>
        /// <param name="sessionId">The id of the Session to get.</param>
        /// <param name="if_None_Match">Validator (ETag) to detect modifications (use updateValidator from e.g. GET response.).<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<Velnelin.Cloud.App.Public.Model.Session>> PatientSessionsGetByIdOnlyAsync(System.Guid sessionId, string if_None_Match = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Deletes a Session by the unique identifier.</summary>
        /// <param name="sessionId">The id of the Session to delete.</param>
        /// <param name="x_Idempotent_ID">This custom-header ("x-idempotent-id") is required to detect already executed operations for the same client request.</param>
        /// <param name="x_Correlation_ID">This optional custom-header ("x-correlation-id") is recommended for debugging and tracking requests in general. The value of this header will be reproduced in the response.</param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task PatientSessionsDeleteByIdOnlyAsync(System.Guid sessionId, string x_Idempotent_ID, string x_Correlation_ID = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Creates a new PatientSetup.</summary>
        /// <param name="patientId">The Patient id to create a new patient setup for.</param>
        /// <param name="x_Idempotent_ID">This custom-header ("x-idempotent-id") is required to detect already executed operations for the same client request.</param>
        /// <param name="x_Correlation_ID">This optional custom-header ("x-correlation-id") is recommended for debugging and tracking requests in general. The value of this header will be reproduced in the response.</param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<Velnelin.Cloud.App.Public.Model.PatientSetup>> PatientSetupsPostCreateAsync(System.Guid patientId, Velnelin.Cloud.App.Public.Model.CreatePatientSetupRequest body, string x_Idempotent_ID, string x_Correlation_ID = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Gets a paged set of PatientSetups.</summary>
        /// <param name="patientId">The Patient id to get patient setups from.</param>
        /// <param name="skip">Defines the amount of items to skip<br /><strong>Example:</strong> <code>10</code></param>
        /// <param name="take">Defines the amount of items to take from the start point<br /><strong>Example:</strong> <code>20</code></param>
        /// <param name="if_None_Match">Validator (ETag) to detect modifications (use updateValidator from e.g. GET response.).<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<PagedCollectionOfPatientSetup>> PatientSetupsGetPagedAsync(System.Guid patientId, int skip, int take, string if_None_Match = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Updates an existing PatientSetup.</summary>
        /// <param name="patientId">The patient id to update a patient setup of.</param>
        /// <param name="id">The PatientSetup id of the PatientSetup to update.</param>
        /// <param name="if_Match">Validator (ETag) to identify the entity version to update - has to equal the "updateValidator" value of GET or the "revision" of a CUD-action.<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<Velnelin.Cloud.App.Public.Model.PatientSetup>> PatientSetupsPutUpdateAsync(System.Guid patientId, System.Guid id, Velnelin.Cloud.App.Public.Model.UpdatePatientSetupRequest body, string if_Match, string x_Idempotent_ID, string x_Correlation_ID = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Gets an existing PatientSetup by a unique identifier.</summary>
        /// <param name="patientId">The Patient id to get a patient setup for.</param>
        /// <param name="id">The PatientSetup id to get.</param>
        /// <param name="if_None_Match">Validator (ETag) to detect modifications (use updateValidator from e.g. GET response.).<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<Velnelin.Cloud.App.Public.Model.PatientSetup>> PatientSetupsGetByIdAsync(System.Guid patientId, System.Guid id, string if_None_Match = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Deletes an existing PatientSetup.</summary>
        /// <param name="patientId">The patient id to delete a patient setup from.</param>
        /// <param name="id">The PatientSetup id of the PatientSetup to delete.</param>
        /// <param name="x_Idempotent_ID">This custom-header ("x-idempotent-id") is required to detect already executed operations for the same client request.</param>
        /// <param name="x_Correlation_ID">This optional custom-header ("x-correlation-id") is recommended for debugging and tracking requests in general. The value of this header will be reproduced in the response.</param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task PatientSetupsDeleteByIdAsync(System.Guid patientId, System.Guid id, string x_Idempotent_ID, string x_Correlation_ID = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }

        /// <summary>Gets a paged set of existing PatientSetups by module id.</summary>
        /// <param name="moduleId">The id of the module to get the patient setups of.</param>
        /// <param name="skip">Defines the amount of items to skip<br /><strong>Example:</strong> <code>10</code></param>
        /// <param name="take">Defines the amount of items to take from the start point<br /><strong>Example:</strong> <code>20</code></param>
        /// <param name="if_None_Match">Validator (ETag) to detect modifications (use updateValidator from e.g. GET response.).<br /><strong>Example:</strong> <code>"00000000000000e7"</code></param>
        /// <returns>Result from successfully executed operation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ApiResult<PagedCollectionOfPatientSetup>> PatientSetupsByModuleGetPagedAsync(int moduleId, int skip, int take, string if_None_Match = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return default;
        }
    }
}
