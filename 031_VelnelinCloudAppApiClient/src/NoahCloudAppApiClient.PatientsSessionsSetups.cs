namespace Velnelin.Cloud.App.ApiClient
{
    using System = global::System;

    /// <summary>
    /// App API.
    /// </summary>
    public partial class NoahCloudAppApiClient : global::Velnelin.Cloud.Common.Public.ApiClientBase, global::Velnelin.Cloud.App.ApiClient.INoahCloudAppApiClient
    {
        /// <summary>
        /// Get a paged collection of patients filtering by advanced search input.
        /// </summary>
        /// <param name="x_Correlation_ID">The correlation identity used to track requests and responses.</param>
        /// <param name="x_Idempotent_ID">unique identifier for each tenant attempt for a component  (Optional)</param>
        /// <param name="x_Api_Version">The optional API version to use.</param>
        /// <param name="take">Takes a limited number of items the data source has to offer.</param>
        /// <param name="skip">Skips the number of items the data source has to offer. Lastly deactivated items shall not be recognized.</param>
        /// <param name="body">A wrapper class which contains <see cref="AdvancedSearchType" /> and corresponding <see cref="AdvancedSearchItem"/>.</param>
        /// <returns>Returns a specific 5xx, 4xx or 200/204 status code.</returns>
        /// <exception cref="global::Noah.Cloud.App.ApiClient.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<PagedCollectionOfPatient> PatientsPostAdvancedSearchPagedAsync(int skip, int take, global::Velnelin.Cloud.App.Public.Model.AdvancedSearch.AdvancedSearchInput body, string tenantid, string x_Correlation_ID = "", string x_Idempotent_ID = "", string x_Api_Version = "1.0", System.Threading.CancellationToken cancellationToken = default)
        {
            // Only the advanced search rejects a null body before any request is built; every
            // other body-taking method serializes whatever it is given, so a null body there is
            // sent as the JSON literal null.
            if (body == null)
                throw new System.ArgumentNullException("body");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append("app/v1/t/{tenantid}/patients/advanced-search");
            // The tenant placeholder is replaced while the builder still holds only the path, so a
            // tenant value cannot collide with anything in the query string. The value is escaped,
            // so a tenant such as "a/b" becomes "a%2Fb" and stays one path segment.
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Append('?');
            // Numbers are formatted with the invariant culture so the query never picks up locale
            // digits or group separators; skip 40 is always sent as "Skip=40".
            urlBuilder_.Append(System.Uri.EscapeDataString("Skip")).Append('=').Append(System.Uri.EscapeDataString(System.Convert.ToString(skip, System.Globalization.CultureInfo.InvariantCulture))).Append('&');
            urlBuilder_.Append(System.Uri.EscapeDataString("Take")).Append('=').Append(System.Uri.EscapeDataString(System.Convert.ToString(take, System.Globalization.CultureInfo.InvariantCulture))).Append('&');
            // The loop-free appends leave one trailing '&' after the last parameter; dropping the
            // last character removes it, so "?Skip=0&Take=20&" becomes "?Skip=0&Take=20". Any new
            // parameter must also end with '&' or this cut will eat its last character.
            urlBuilder_.Length--;

            // The callback receiving the URL repeats the tenant substitution; after the earlier
            // replace no placeholder is left, so it only matters if the template still carries
            // one.
            return await SendAsync<PagedCollectionOfPatient>(
                urlBuilder_,
                requestMessage_ => {
                    // The body is serialized when the request message is built, not when the
                    // method is called, so changes made to the body object before sending still
                    // reach the server. The version string must parse as a System.Version, such as
                    // "1.0"; a value like "v1" or an empty string throws here.
                    requestMessage_.Content = new VersionedJsonContent(Newtonsoft.Json.JsonConvert.SerializeObject(body), new System.Version(x_Api_Version), "application/json-patch+json");
                    // The correlation header is added only when the value has visible characters,
                    // so the default empty string, null or spaces leave the header off entirely.
                    if (!string.IsNullOrWhiteSpace(x_Correlation_ID))
                        requestMessage_.Headers.TryAddWithoutValidation("x_Correlation_ID", ConvertToString(x_Correlation_ID, System.Globalization.CultureInfo.InvariantCulture));

                    // The idempotency header follows the same rule: empty, null or whitespace
                    // means no header, so a retry without a value is not recognised as a repeat by
                    // the header.
                    if (!string.IsNullOrWhiteSpace(x_Idempotent_ID))
                        requestMessage_.Headers.TryAddWithoutValidation("x_Idempotent_ID", ConvertToString(x_Idempotent_ID, System.Globalization.CultureInfo.InvariantCulture));
                },
                requestUrl_ => requestUrl_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture))),
                cancellationToken);
        }

        /// <summary>
        /// Get a paged list of entities of patient by the given metadata context and name
        /// </summary>
        /// <param name="x_Api_Version">The optional API version to use.</param>
        /// <param name="if_None_Match">The If-None-Match request header (see RFC7233 section 5.3).  (Optional)</param>
        /// <param name="context">The metadata context name.</param>
        /// <param name="name">The metadata name.</param>
        /// <param name="take">Takes a limited number of items the data source has to offer.</param>
        /// <param name="skip">Skips the number of items the data source has to offer. Lastly deactivated items shall not be recognized.</param>
        /// <returns>Returns a specific 5xx, 4xx or 200/204 status code.</returns>
        /// <exception cref="global::Noah.Cloud.App.ApiClient.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<PagedCollectionOfPatient> PatientsGetPagedByMetadataContextAndNameAsync(string context, string name, int skip, int take, string tenantid, string if_None_Match = null, string x_Api_Version = "1.0", System.Threading.CancellationToken cancellationToken = default)
        {
            // The template already ends in '?', so the first parameter follows directly and the
            // final trimming removes only the last '&'.
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append("app/v1/t/{tenantid}/patients/by-metadata-list?");
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            // Context and name are escaped as given; a null context or name reaches
            // Uri.EscapeDataString, which throws ArgumentNullException, so both are required in
            // practice.
            urlBuilder_.Append(System.Uri.EscapeDataString("Context")).Append('=').Append(System.Uri.EscapeDataString(context)).Append('&');
            urlBuilder_.Append(System.Uri.EscapeDataString("Name")).Append('=').Append(System.Uri.EscapeDataString(name)).Append('&');
            urlBuilder_.Append(System.Uri.EscapeDataString("Skip")).Append('=').Append(System.Uri.EscapeDataString(System.Convert.ToString(skip, System.Globalization.CultureInfo.InvariantCulture))).Append('&');
            urlBuilder_.Append(System.Uri.EscapeDataString("Take")).Append('=').Append(System.Uri.EscapeDataString(System.Convert.ToString(take, System.Globalization.CultureInfo.InvariantCulture))).Append('&');
            urlBuilder_.Length--;

            // The second type argument marks this call as carrying no request body; only headers
            // are added in the callback.
            return await SendAsync<PagedCollectionOfPatient, object>(
                urlBuilder_,
                requestMessage_ => {
                    // The If-None-Match header is sent only for a non-blank entity tag, so passing
                    // null asks for a full response rather than a conditional one.
                    if (!string.IsNullOrWhiteSpace(if_None_Match))
                        requestMessage_.Headers.TryAddWithoutValidation("If-None-Match", ConvertToString(if_None_Match, System.Globalization.CultureInfo.InvariantCulture));
                },
                requestUrl_ => requestUrl_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture))),
                cancellationToken);
        }

        /// <summary>
        /// Get a patient for the given metadata context, name and value
        /// </summary>
        /// <param name="x_Api_Version">The optional API version to use.</param>
        /// <param name="if_None_Match">The If-None-Match request header (see RFC7233 section 5.3).  (Optional)</param>
        /// <param name="context">The metadata context name.</param>
        /// <param name="name">The metadata item name.</param>
        /// <param name="value">The metadata item value. For the patient name use the lastname to get the correct data. Other are passed to the noah manager service which uses a contains condition for the given value.</param>
        /// <returns>The patient</returns>
        /// <exception cref="global::Noah.Cloud.App.ApiClient.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<global::Velnelin.Cloud.App.Public.Model.Patient> PatientsGetByMetadataAsync(string context, string name, string value, string tenantid, string if_None_Match = null, string x_Api_Version = "1.0", System.Threading.CancellationToken cancellationToken = default)
        {
            // All three metadata values go into the query string, so a value with spaces or '&' is
            // escaped, for example "van Dyk" becomes "van%20Dyk", and cannot split into extra
            // parameters.
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append("app/v1/t/{tenantid}/patients/by-metadata?");
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Append(System.Uri.EscapeDataString("Context")).Append('=').Append(System.Uri.EscapeDataString(context)).Append('&');
            urlBuilder_.Append(System.Uri.EscapeDataString("Name")).Append('=').Append(System.Uri.EscapeDataString(name)).Append('&');
            // A null value throws inside Uri.EscapeDataString before any request is sent.
            urlBuilder_.Append(System.Uri.EscapeDataString("Value")).Append('=').Append(System.Uri.EscapeDataString(value)).Append('&');
            urlBuilder_.Length--;

            return await SendAsync<global::Velnelin.Cloud.App.Public.Model.Patient, object>(
                urlBuilder_,
                requestMessage_ => {
                    if (!string.IsNullOrWhiteSpace(if_None_Match))
                        requestMessage_.Headers.TryAddWithoutValidation("If-None-Match", ConvertToString(if_None_Match, System.Globalization.CultureInfo.InvariantCulture));
                },
                requestUrl_ => requestUrl_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture))),
                cancellationToken);
        }

        /// <summary>
        /// Gets a patient by legacy id. If no patient was found a NotFound status code is returned.
        /// </summary>
        /// <param name="x_Api_Version">The optional API version to use.</param>
        /// <param name="if_None_Match">The If-None-Match request header (see RFC7233 section 5.3).  (Optional)</param>
        /// <param name="legacyPatientId">Gets a patient by his legacy id.</param>
        /// <returns>Returns the requested patient or NotFound.</returns>
        /// <exception cref="global::Noah.Cloud.App.ApiClient.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<global::Velnelin.Cloud.App.Public.Model.Patient> PatientsGetByLegacyIdAsync(int legacyPatientId, string tenantid, string if_None_Match = null, string x_Api_Version = "1.0", System.Threading.CancellationToken cancellationToken = default)
        {
            // The legacy id is an integer sent as a query parameter, not a path segment, so
            // negative values such as -5 go through as "LegacyPatientId=-5" unchanged.
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append("app/v1/t/{tenantid}/patients/by-legacy-id?");
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Append(System.Uri.EscapeDataString("LegacyPatientId")).Append('=').Append(System.Uri.EscapeDataString(System.Convert.ToString(legacyPatientId, System.Globalization.CultureInfo.InvariantCulture))).Append('&');
            urlBuilder_.Length--;

            return await SendAsync<global::Velnelin.Cloud.App.Public.Model.Patient, object>(
                urlBuilder_,
                requestMessage_ => {
                    if (!string.IsNullOrWhiteSpace(if_None_Match))
                        requestMessage_.Headers.TryAddWithoutValidation("If-None-Match", ConvertToString(if_None_Match, System.Globalization.CultureInfo.InvariantCulture));
                },
                requestUrl_ => requestUrl_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture))),
                cancellationToken);
        }

        /// <summary>
        /// Deletes a patient by legacy identifier.
        /// </summary>
        /// <param name="x_Correlation_ID">The correlation identity used to track requests and responses.  (Optional)</param>
        /// <param name="x_Idempotent_ID">unique identifier for each tenant attempt for a component  (Optional)</param>
        /// <param name="x_Api_Version">The optional API version to use.</param>
        /// <param name="legacyPatientId">The legacy identity of the patient to delete.</param>
        /// <returns>A patient was deleted (or was not existing at all).</returns>
        /// <exception cref="global::Noah.Cloud.App.ApiClient.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task PatientsDeleteByLegacyIdAsync(int legacyPatientId, string tenantid, string x_Correlation_ID = "", string x_Idempotent_ID = "", string x_Api_Version = "1.0", System.Threading.CancellationToken cancellationToken = default)
        {
            // Delete uses the same by-legacy-id route as the read; only the HTTP method, chosen
            // inside SendAsync, tells them apart.
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append("app/v1/t/{tenantid}/patients/by-legacy-id?");
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Append(System.Uri.EscapeDataString("LegacyPatientId")).Append('=').Append(System.Uri.EscapeDataString(System.Convert.ToString(legacyPatientId, System.Globalization.CultureInfo.InvariantCulture))).Append('&');
            urlBuilder_.Length--;

            // Delete returns no body, so the overload without a result type is used; the server
            // treats a missing patient as success, so no error appears for an unknown id.
            await SendAsync(
                urlBuilder_,
                requestMessage_ => {
                    if (!string.IsNullOrWhiteSpace(x_Correlation_ID))
                        requestMessage_.Headers.TryAddWithoutValidation("x_Correlation_ID", ConvertToString(x_Correlation_ID, System.Globalization.CultureInfo.InvariantCulture));

                    if (!string.IsNullOrWhiteSpace(x_Idempotent_ID))
                        requestMessage_.Headers.TryAddWithoutValidation("x_Idempotent_ID", ConvertToString(x_Idempotent_ID, System.Globalization.CultureInfo.InvariantCulture));
                },
                requestUrl_ => requestUrl_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture))),
                cancellationToken);
        }

        /// <summary>
        /// Updates the patient with the given legacy identity. This method allows partial updates.
        /// </summary>
        /// <param name="x_Correlation_ID">The correlation identity used to track requests and responses.  (Optional)</param>
        /// <param name="x_Idempotent_ID">unique identifier for each tenant attempt for a component  (Optional)</param>
        /// <param name="x_Api_Version">The optional API version to use.</param>
        /// <param name="if_Match">The If-Match request header (see RFC7232 section 3.1).  (Optional)</param>
        /// <param name="legacyPatientId">The identifier of the patient entity to update.</param>
        /// <param name="body">The mutation request.</param>
        /// <returns>The patient was updated.</returns>
        /// <exception cref="global::Noah.Cloud.App.ApiClient.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<global::Velnelin.Cloud.App.Public.Model.Patient> PatientsPutUpdateLegacyAsync(int legacyPatientId, global::Velnelin.Cloud.App.Public.Model.UpdatePatientLegacyRequest body, string tenantid, string x_Correlation_ID = null, string x_Idempotent_ID = null, string if_Match = null, string x_Api_Version = "1.0", System.Threading.CancellationToken cancellationToken = default)
        {
            // Unlike the delete and read by legacy id, the update puts the legacy id in the path,
            // as "patients/42/by-legacy-id", so the two routes must not be confused when editing.
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append("app/v1/t/{tenantid}/patients/");
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            // The id is appended after the tenant replace, so the numeric text never passes
            // through the placeholder replacement.
            urlBuilder_.Append(System.Uri.EscapeDataString(ConvertToString(legacyPatientId, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Append("/by-legacy-id");

            return await SendAsync<global::Velnelin.Cloud.App.Public.Model.Patient>(
                urlBuilder_,
                requestMessage_ => {
                    // The body is sent as JSON with the json-patch media type, though it is a
                    // whole serialized request object and not a list of patch operations.
                    requestMessage_.Content = new VersionedJsonContent(Newtonsoft.Json.JsonConvert.SerializeObject(body), new System.Version(x_Api_Version), "application/json-patch+json");
                    if (!string.IsNullOrWhiteSpace(x_Correlation_ID))
                        requestMessage_.Headers.TryAddWithoutValidation("x_Correlation_ID", ConvertToString(x_Correlation_ID, System.Globalization.CultureInfo.InvariantCulture));

                    if (!string.IsNullOrWhiteSpace(x_Idempotent_ID))
                        requestMessage_.Headers.TryAddWithoutValidation("x_Idempotent_ID", ConvertToString(x_Idempotent_ID, System.Globalization.CultureInfo.InvariantCulture));

                    // If-Match is added only for a non-blank entity tag; without it the update is
                    // sent unconditionally.
                    if (!string.IsNullOrWhiteSpace(if_Match))
                        requestMessage_.Headers.TryAddWithoutValidation("If-Match", ConvertToString(if_Match, System.Globalization.CultureInfo.InvariantCulture));
                },
                requestUrl_ => requestUrl_.Replace("{legacyPatientId}", System.Uri.EscapeDataString(ConvertToString(legacyPatientId, System.Globalization.CultureInfo.InvariantCulture))).Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture))),
                cancellationToken);
        }

        /// <summary>
        /// Gets a paged collection of patients for the given manufacturer code and identification value. 
        /// </summary>
        /// <param name="x_Api_Version">The optional API version to use.</param>
        /// <param name="if_None_Match">The If-None-Match request header (see RFC7233 section 5.3).  (Optional)</param>
        /// <param name="manufacturerCode">The code of the manufacturer of the device the identitiy originates from.</param>
        /// <param name="identification">The value of the identification.</param>
        /// <param name="take">Takes a limited number of items the data source has to offer.</param>
        /// <param name="skip">Skips the number of items the data source has to offer. Lastly deactivated items shall not be recognized.</param>
        /// <returns>Returns a paged collection of <see cref="Patient"/> instances.</returns>
        /// <exception cref="global::Noah.Cloud.App.ApiClient.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<PagedCollectionOfPatient> PatientsGetListByManufacturerCodeAndIdentificationAsync(int manufacturerCode, string identification, int skip, int take, string tenantid, string if_None_Match = null, string x_Api_Version = "1.0", System.Threading.CancellationToken cancellationToken = default)
        {
            // The manufacturer code is numeric and the identification is free text; only the text
            // can be null and then throws during escaping.
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append("app/v1/t/{tenantid}/patients/by-identification?");
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Append(System.Uri.EscapeDataString("ManufacturerCode")).Append('=').Append(System.Uri.EscapeDataString(System.Convert.ToString(manufacturerCode, System.Globalization.CultureInfo.InvariantCulture))).Append('&');
            urlBuilder_.Append(System.Uri.EscapeDataString("Identification")).Append('=').Append(System.Uri.EscapeDataString(identification)).Append('&');
            urlBuilder_.Append(System.Uri.EscapeDataString("Skip")).Append('=').Append(System.Uri.EscapeDataString(System.Convert.ToString(skip, System.Globalization.CultureInfo.InvariantCulture))).Append('&');
            urlBuilder_.Append(System.Uri.EscapeDataString("Take")).Append('=').Append(System.Uri.EscapeDataString(System.Convert.ToString(take, System.Globalization.CultureInfo.InvariantCulture))).Append('&');
            urlBuilder_.Length--;

            return await SendAsync<PagedCollectionOfPatient, object>(
                urlBuilder_,
                requestMessage_ => {
                    if (!string.IsNullOrWhiteSpace(if_None_Match))
                        requestMessage_.Headers.TryAddWithoutValidation("If-None-Match", ConvertToString(if_None_Match, System.Globalization.CultureInfo.InvariantCulture));
                },
                requestUrl_ => requestUrl_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture))),
                cancellationToken);
        }

        /// <summary>
        /// Creates a new session.
        /// If the request is ServerMode it requires the Correlation HTTP Header for relation resolving.
        /// </summary>
        /// <param name="patientId">The identifier of the patient.</param>
        /// <param name="x_Correlation_ID">The correlation identity used to track requests and responses.</param>
        /// <param name="x_Idempotent_ID">unique identifier for each tenant attempt for a component  (Optional)</param>
        /// <param name="x_Api_Version">The optional API version to use.</param>
        /// <param name="body">An instance of <see cref="CreateSessionRequest"/></param>
        /// <returns>The session was created (or marked as duplicate).</returns>
        /// <exception cref="global::Noah.Cloud.App.ApiClient.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<global::Velnelin.Cloud.App.Public.Model.Session> PatientSessionsPostCreateAsync(System.Guid patientId, global::Velnelin.Cloud.App.Public.Model.CreateSessionRequest body, string tenantid, string x_Correlation_ID = "", string x_Idempotent_ID = "", string x_Api_Version = "1.0", System.Threading.CancellationToken cancellationToken = default)
        {
            // The patient placeholder is replaced before the tenant one; since both are escaped,
            // neither value can introduce the other's placeholder text.
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append("app/v1/t/{tenantid}/patients/{patientId}/sessions");
            // A Guid is written in its standard hyphenated form, which needs no escaping, so the
            // path segment is the Guid text as is.
            urlBuilder_.Replace("{patientId}", System.Uri.EscapeDataString(ConvertToString(patientId, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));

            return await SendAsync<global::Velnelin.Cloud.App.Public.Model.Session>(
                urlBuilder_,
                requestMessage_ => {
                    // For server mode the summary asks for the correlation header, yet the header
                    // is still skipped when the value is blank, so the caller must pass it
                    // explicitly.
                    requestMessage_.Content = new VersionedJsonContent(Newtonsoft.Json.JsonConvert.SerializeObject(body), new System.Version(x_Api_Version), "application/json-patch+json");
                    if (!string.IsNullOrWhiteSpace(x_Correlation_ID))
                        requestMessage_.Headers.TryAddWithoutValidation("x_Correlation_ID", ConvertToString(x_Correlation_ID, System.Globalization.CultureInfo.InvariantCulture));

                    if (!string.IsNullOrWhiteSpace(x_Idempotent_ID))
                        requestMessage_.Headers.TryAddWithoutValidation("x_Idempotent_ID", ConvertToString(x_Idempotent_ID, System.Globalization.CultureInfo.InvariantCulture));
                },
                requestUrl_ => requestUrl_.Replace("{patientId}", System.Uri.EscapeDataString(ConvertToString(patientId, System.Globalization.CultureInfo.InvariantCulture))).Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture))),
                cancellationToken);
        }

        /// <summary>
        /// Gets a paged collection of sessions belonging to the given patient.
        /// </summary>
        /// <param name="patientId">The identifier of the patient which holds the sessions.</param>
        /// <param name="x_Api_Version">The optional API version to use.</param>
        /// <param name="if_None_Match">The If-None-Match request header (see RFC7233 section 5.3).  (Optional)</param>
        /// <param name="take">Takes a limited number of items the data source has to offer.</param>
        /// <param name="skip">Skips the number of items the data source has to offer. Lastly deactivated items shall not be recognized.</param>
        /// <returns>Returns a paged collection of <see cref="Session"/>.</returns>
        /// <exception cref="global::Noah.Cloud.App.ApiClient.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<PagedCollectionOfSession> PatientSessionsGetPagedAsync(System.Guid patientId, int skip, int take, string tenantid, string if_None_Match = null, string x_Api_Version = "1.0", System.Threading.CancellationToken cancellationToken = default)
        {
            // The '?' is part of the template before the placeholders are replaced, which works
            // because replacement only touches the braces text.
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append("app/v1/t/{tenantid}/patients/{patientId}/sessions?");
            urlBuilder_.Replace("{patientId}", System.Uri.EscapeDataString(ConvertToString(patientId, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Append(System.Uri.EscapeDataString("Skip")).Append('=').Append(System.Uri.EscapeDataString(System.Convert.ToString(skip, System.Globalization.CultureInfo.InvariantCulture))).Append('&');
            urlBuilder_.Append(System.Uri.EscapeDataString("Take")).Append('=').Append(System.Uri.EscapeDataString(System.Convert.ToString(take, System.Globalization.CultureInfo.InvariantCulture))).Append('&');
            urlBuilder_.Length--;

            return await SendAsync<PagedCollectionOfSession, object>(
                urlBuilder_,
                requestMessage_ => {
                    if (!string.IsNullOrWhiteSpace(if_None_Match))
                        requestMessage_.Headers.TryAddWithoutValidation("If-None-Match", ConvertToString(if_None_Match, System.Globalization.CultureInfo.InvariantCulture));
                },
                requestUrl_ => requestUrl_.Replace("{patientId}", System.Uri.EscapeDataString(ConvertToString(patientId, System.Globalization.CultureInfo.InvariantCulture))).Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture))),
                cancellationToken);
        }

        /// <summary>
        /// Gets an instance of a session of a patient.
        /// </summary>
        /// <param name="patientId">The identifier of the patient.</param>
        /// <param name="x_Api_Version">The optional API version to use.</param>
        /// <param name="sessionId">The identifier of the session.</param>
        /// <param name="if_None_Match">The If-None-Match request header (see RFC7233 section 5.3).  (Optional)</param>
        /// <returns>Returns an instance of <see cref="Session"/>.</returns>
        /// <exception cref="global::Noah.Cloud.App.ApiClient.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<global::Velnelin.Cloud.App.Public.Model.Session> PatientSessionsGetByIdAsync(System.Guid patientId, System.Guid sessionId, string tenantid, string if_None_Match = null, string x_Api_Version = "1.0", System.Threading.CancellationToken cancellationToken = default)
        {
            // The session id is appended as the last path segment rather than through a
            // placeholder, so the trailing '/' in the template must stay.
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append("app/v1/t/{tenantid}/patients/{patientId}/sessions/");
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace("{patientId}", System.Uri.EscapeDataString(ConvertToString(patientId, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Append(System.Uri.EscapeDataString(ConvertToString(sessionId, System.Globalization.CultureInfo.InvariantCulture)));
            // No trailing '&' was added in this path-only URL, so there is no length cut here;
            // adding one would remove the last character of the session id.
            return await SendAsync<global::Velnelin.Cloud.App.Public.Model.Session, object>(
                urlBuilder_,
                requestMessage_ => {
                    if (!string.IsNullOrWhiteSpace(if_None_Match))
                        requestMessage_.Headers.TryAddWithoutValidation("If-None-Match", ConvertToString(if_None_Match, System.Globalization.CultureInfo.InvariantCulture));
                },
                requestUrl_ => requestUrl_.Replace("{patientId}", System.Uri.EscapeDataString(ConvertToString(patientId, System.Globalization.CultureInfo.InvariantCulture))).Replace("{sessionId}", System.Uri.EscapeDataString(ConvertToString(sessionId, System.Globalization.CultureInfo.InvariantCulture))).Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture))),
                cancellationToken);
        }

        /// <summary>
        /// Deletes an instance of a session of a patient. If the instance was not found, it was not existent at all. If so, the status code <see cref="OkResult"/> will be returned as well.
        /// </summary>
        /// <param name="patientId">The identifier of the patient.</param>
        /// <param name="sessionId">The identifier of the session.</param>
        /// <param name="x_Api_Version">The optional API version to use.</param>
        /// <param name="x_Correlation_ID">The correlation identity used to track requests and responses  (Optional)</param>
        /// <param name="x_Idempotent_ID">unique identifier for each tenant attempt for a component  (Optional)</param>
        /// <returns>Returns an instance of <see cref="OkResult"/>.</returns>
        /// <exception cref="global::Noah.Cloud.App.ApiClient.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task PatientSessionsDeleteByIdAsync(System.Guid patientId, System.Guid sessionId, string tenantid, string x_Correlation_ID = "", string x_Idempotent_ID = "", string x_Api_Version = "1.0", System.Threading.CancellationToken cancellationToken = default)
        {
            // Session delete builds the same URL as the session read; the server reports success
            // even when the session did not exist.
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append("app/v1/t/{tenantid}/patients/{patientId}/sessions/");
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace("{patientId}", System.Uri.EscapeDataString(ConvertToString(patientId, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Append(System.Uri.EscapeDataString(ConvertToString(sessionId, System.Globalization.CultureInfo.InvariantCulture)));
            // Without a result type, a successful delete leaves the caller with nothing to
            // inspect; errors surface only as exceptions from SendAsync.
            await SendAsync(
                urlBuilder_,
                requestMessage_ => {
                    if (!string.IsNullOrWhiteSpace(x_Correlation_ID))
                        requestMessage_.Headers.TryAddWithoutValidation("x_Correlation_ID", ConvertToString(x_Correlation_ID, System.Globalization.CultureInfo.InvariantCulture));

                    if (!string.IsNullOrWhiteSpace(x_Idempotent_ID))
                        requestMessage_.Headers.TryAddWithoutValidation("x_Idempotent_ID", ConvertToString(x_Idempotent_ID, System.Globalization.CultureInfo.InvariantCulture));
                },
                requestUrl_ => requestUrl_.Replace("{patientId}", System.Uri.EscapeDataString(ConvertToString(patientId, System.Globalization.CultureInfo.InvariantCulture))).Replace("{sessionId}", System.Uri.EscapeDataString(ConvertToString(sessionId, System.Globalization.CultureInfo.InvariantCulture))).Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture))),
                cancellationToken);
        }

        /// <summary>
        /// Gets an instance of a session. The instance will be selected by session id.
        /// </summary>
        /// <param name="x_Api_Version">The optional API version to use.</param>
        /// <param name="sessionId">The identifier of the session.</param>
        /// <param name="if_None_Match">The If-None-Match request header (see RFC7233 section 5.3).  (Optional)</param>
        /// <returns>Returns an instance of <see cref="Session"/>.</returns>
        /// <exception cref="global::Noah.Cloud.App.ApiClient.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<global::Velnelin.Cloud.App.Public.Model.Session> PatientSessionsGetByIdOnlyAsync(System.Guid sessionId, string tenantid, string if_None_Match = null, string x_Api_Version = "1.0", System.Threading.CancellationToken cancellationToken = default)
        {
            // This route reaches a session by its id alone, without a patient id, under
            // patient-sessions rather than patients.
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append("app/v1/t/{tenantid}/patient-sessions/");
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Append(System.Uri.EscapeDataString(ConvertToString(sessionId, System.Globalization.CultureInfo.InvariantCulture)));
            return await SendAsync<global::Velnelin.Cloud.App.Public.Model.Session, object>(
                urlBuilder_,
                requestMessage_ => {
                    if (!string.IsNullOrWhiteSpace(if_None_Match))
                        requestMessage_.Headers.TryAddWithoutValidation("If-None-Match", ConvertToString(if_None_Match, System.Globalization.CultureInfo.InvariantCulture));
                },
                requestUrl_ => requestUrl_.Replace("{sessionId}", System.Uri.EscapeDataString(ConvertToString(sessionId, System.Globalization.CultureInfo.InvariantCulture))).Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture))),
                cancellationToken);
        }

        /// <summary>
        /// Deletes an instance of a session.
        /// </summary>
        /// <param name="sessionId">The identifier of the session.</param>
        /// <param name="x_Api_Version">The optional API version to use.</param>
        /// <param name="x_Correlation_ID">The correlation identity used to track requests and responses  (Optional)</param>
        /// <param name="x_Idempotent_ID">unique identifier for each tenant attempt for a component  (Optional)</param>
        /// <returns>When the delete succeeds it returns an instance of <see cref="OkResult"/>.</returns>
        /// <exception cref="global::Noah.Cloud.App.ApiClient.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task PatientSessionsDeleteByIdOnlyAsync(System.Guid sessionId, string tenantid, string x_Correlation_ID = "", string x_Idempotent_ID = "", string x_Api_Version = "1.0", System.Threading.CancellationToken cancellationToken = default)
        {
            // This delete also needs only the session id; the patient is not part of the path.
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append("app/v1/t/{tenantid}/patient-sessions/");
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Append(System.Uri.EscapeDataString(ConvertToString(sessionId, System.Globalization.CultureInfo.InvariantCulture)));
            await SendAsync(
                urlBuilder_,
                requestMessage_ => {
                    if (!string.IsNullOrWhiteSpace(x_Correlation_ID))
                        requestMessage_.Headers.TryAddWithoutValidation("x_Correlation_ID", ConvertToString(x_Correlation_ID, System.Globalization.CultureInfo.InvariantCulture));

                    if (!string.IsNullOrWhiteSpace(x_Idempotent_ID))
                        requestMessage_.Headers.TryAddWithoutValidation("x_Idempotent_ID", ConvertToString(x_Idempotent_ID, System.Globalization.CultureInfo.InvariantCulture));
                },
                requestUrl_ => requestUrl_.Replace("{sessionId}", System.Uri.EscapeDataString(ConvertToString(sessionId, System.Globalization.CultureInfo.InvariantCulture))).Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture))),
                cancellationToken);
        }

        /// <summary>
        /// Gets a paged collection of sessions belonging to the given patient.
        /// </summary>
        /// <param name="legacyPatientId">The identifier of the patient which holds the sessions.</param>
        /// <param name="x_Api_Version">The optional API version to use.</param>
        /// <param name="if_None_Match">The If-None-Match request header (see RFC7233 section 5.3).  (Optional)</param>
        /// <param name="take">Takes a limited number of items the data source has to offer.</param>
        /// <param name="skip">Skips the number of items the data source has to offer. Lastly deactivated items shall not be recognized.</param>
        /// <returns>Returns a paged collection of <see cref="Session"/>.</returns>
        /// <exception cref="global::Noah.Cloud.App.ApiClient.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<PagedCollectionOfSession> PatientSessionsLegacyGetPagedAsync(int legacyPatientId, int skip, int take, string tenantid, string if_None_Match = null, string x_Api_Version = "1.0", System.Threading.CancellationToken cancellationToken = default)
        {
            // Sessions for a legacy patient are listed through query parameters, with the legacy
            // id first and paging after it.
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append("app/v1/t/{tenantid}/patient-sessions/by-legacy-patient-id?");
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Append(System.Uri.EscapeDataString("LegacyPatientId")).Append('=').Append(System.Uri.EscapeDataString(System.Convert.ToString(legacyPatientId, System.Globalization.CultureInfo.InvariantCulture))).Append('&');
            urlBuilder_.Append(System.Uri.EscapeDataString("Skip")).Append('=').Append(System.Uri.EscapeDataString(System.Convert.ToString(skip, System.Globalization.CultureInfo.InvariantCulture))).Append('&');
            urlBuilder_.Append(System.Uri.EscapeDataString("Take")).Append('=').Append(System.Uri.EscapeDataString(System.Convert.ToString(take, System.Globalization.CultureInfo.InvariantCulture))).Append('&');
            urlBuilder_.Length--;

            return await SendAsync<PagedCollectionOfSession, object>(
                urlBuilder_,
                requestMessage_ => {
                    if (!string.IsNullOrWhiteSpace(if_None_Match))
                        requestMessage_.Headers.TryAddWithoutValidation("If-None-Match", ConvertToString(if_None_Match, System.Globalization.CultureInfo.InvariantCulture));
                },
                requestUrl_ => requestUrl_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture))),
                cancellationToken);
        }

        /// <summary>
        /// Gets an instance of a session. The instance will be selected by session id.
        /// </summary>
        /// <param name="x_Api_Version">The optional API version to use.</param>
        /// <param name="legacySessionId">The legacy identifier of the session.</param>
        /// <param name="if_None_Match">The If-None-Match request header (see RFC7233 section 5.3).  (Optional)</param>
        /// <returns>Returns an instance of <see cref="Session"/>.</returns>
        /// <exception cref="global::Noah.Cloud.App.ApiClient.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<global::Velnelin.Cloud.App.Public.Model.Session> PatientSessionsGetByLegacySessionIdOnlyAsync(int legacySessionId, string tenantid, string if_None_Match = null, string x_Api_Version = "1.0", System.Threading.CancellationToken cancellationToken = default)
        {
            // A single session is found here by its numeric legacy session id in the query string.
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append("app/v1/t/{tenantid}/patient-sessions/by-legacy-session-id?");
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Append(System.Uri.EscapeDataString("LegacySessionId")).Append('=').Append(System.Uri.EscapeDataString(System.Convert.ToString(legacySessionId, System.Globalization.CultureInfo.InvariantCulture))).Append('&');
            urlBuilder_.Length--;

            return await SendAsync<global::Velnelin.Cloud.App.Public.Model.Session, object>(
                urlBuilder_,
                requestMessage_ => {
                    if (!string.IsNullOrWhiteSpace(if_None_Match))
                        requestMessage_.Headers.TryAddWithoutValidation("If-None-Match", ConvertToString(if_None_Match, System.Globalization.CultureInfo.InvariantCulture));
                },
                requestUrl_ => requestUrl_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture))),
                cancellationToken);
        }

        /// <summary>
        /// Creates a new session.
        /// If the request is ServerMode it requires the Correlation HTTP Header for relation resolving.
        /// </summary>
        /// <param name="legacyPatientId">The legacy identifier of the patient.</param>
        /// <param name="x_Correlation_ID">The correlation identity used to track requests and responses.</param>
        /// <param name="x_Idempotent_ID">unique identifier for each tenant attempt for a component  (Optional)</param>
        /// <param name="x_Api_Version">The optional API version to use.</param>
        /// <param name="body">An instance of <see cref="CreateLegacySessionRequest"/></param>
        /// <returns>The session was created (or marked as duplicate).</returns>
        /// <exception cref="global::Noah.Cloud.App.ApiClient.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<global::Velnelin.Cloud.App.Public.Model.Session> PatientSessionsLegacyPostCreateAsync(int legacyPatientId, global::Velnelin.Cloud.App.Public.Model.CreateSessionLegacyRequest body, string tenantid, string x_Correlation_ID = "", string x_Idempotent_ID = "", string x_Api_Version = "1.0", System.Threading.CancellationToken cancellationToken = default)
        {
            // Create by legacy patient id posts to the same URL as the paged listing; the HTTP
            // method chosen in SendAsync separates the two.
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append("app/v1/t/{tenantid}/patient-sessions/by-legacy-patient-id?");
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Append(System.Uri.EscapeDataString("LegacyPatientId")).Append('=').Append(System.Uri.EscapeDataString(System.Convert.ToString(legacyPatientId, System.Globalization.CultureInfo.InvariantCulture))).Append('&');
            urlBuilder_.Length--;

            return await SendAsync<global::Velnelin.Cloud.App.Public.Model.Session>(
                urlBuilder_,
                requestMessage_ => {
                    // The body is serialized only when the message is built; a null body becomes
                    // the JSON null literal because no guard exists here.
                    requestMessage_.Content = new VersionedJsonContent(Newtonsoft.Json.JsonConvert.SerializeObject(body), new System.Version(x_Api_Version), "application/json-patch+json");
                    if (!string.IsNullOrWhiteSpace(x_Correlation_ID))
                        requestMessage_.Headers.TryAddWithoutValidation("x_Correlation_ID", ConvertToString(x_Correlation_ID, System.Globalization.CultureInfo.InvariantCulture));

                    if (!string.IsNullOrWhiteSpace(x_Idempotent_ID))
                        requestMessage_.Headers.TryAddWithoutValidation("x_Idempotent_ID", ConvertToString(x_Idempotent_ID, System.Globalization.CultureInfo.InvariantCulture));
                },
                requestUrl_ => requestUrl_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture))),
                cancellationToken);
        }

        /// <summary>
        /// Deletes an instance of a session of a patient. If the instance was not found, it was not existent at all. If so, the status code <see cref="OkResult"/> will be returned as well.
        /// </summary>
        /// <param name="legacySessionId">The identifier of the session.</param>
        /// <param name="x_Api_Version">The optional API version to use.</param>
        /// <param name="x_Correlation_ID">The correlation identity used to track requests and responses  (Optional)</param>
        /// <param name="x_Idempotent_ID">unique identifier for each tenant attempt for a component  (Optional)</param>
        /// <returns>Returns an instance of <see cref="OkResult"/>.</returns>
        /// <exception cref="global::Noah.Cloud.App.ApiClient.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task PatientSessionsDeleteByLegacyIdAsync(int legacySessionId, string tenantid, string x_Correlation_ID = "", string x_Idempotent_ID = "", string x_Api_Version = "1.0", System.Threading.CancellationToken cancellationToken = default)
        {
            // Delete by legacy session id shares its URL with the read by legacy session id.
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append("app/v1/t/{tenantid}/patient-sessions/by-legacy-session-id?");
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Append(System.Uri.EscapeDataString("LegacySessionId")).Append('=').Append(System.Uri.EscapeDataString(System.Convert.ToString(legacySessionId, System.Globalization.CultureInfo.InvariantCulture))).Append('&');
            urlBuilder_.Length--;

            await SendAsync(
                urlBuilder_,
                requestMessage_ => {
                    if (!string.IsNullOrWhiteSpace(x_Correlation_ID))
                        requestMessage_.Headers.TryAddWithoutValidation("x_Correlation_ID", ConvertToString(x_Correlation_ID, System.Globalization.CultureInfo.InvariantCulture));

                    if (!string.IsNullOrWhiteSpace(x_Idempotent_ID))
                        requestMessage_.Headers.TryAddWithoutValidation("x_Idempotent_ID", ConvertToString(x_Idempotent_ID, System.Globalization.CultureInfo.InvariantCulture));
                },
                requestUrl_ => requestUrl_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture))),
                cancellationToken);
        }

        /// <summary>
        /// Creates a new patient set-up. If it is in server mode, the x-correlation-id header should be set for relation check.
        /// </summary>
        /// <param name="patientId">The identifier of the patient.</param>
        /// <param name="x_Correlation_ID">The correlation identity used to track requests and responses.  (Optional)</param>
        /// <param name="x_Idempotent_ID">unique identifier for each tenant attempt for a component  (Optional)</param>
        /// <param name="x_Api_Version">The optional API version to use.</param>
        /// <param name="body">An instance of <see cref="PatientSetup"/></param>
        /// <returns>The patient set-up was added.</returns>
        /// <exception cref="global::Noah.Cloud.App.ApiClient.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<global::Velnelin.Cloud.App.Public.Model.PatientSetup> PatientSetupsPostCreateAsync(System.Guid patientId, global::Velnelin.Cloud.App.Public.Model.CreatePatientSetupRequest body, string tenantid, string x_Correlation_ID = "", string x_Idempotent_ID = "", string x_Api_Version = "1.0", System.Threading.CancellationToken cancellationToken = default)
        {
            // Set-ups are created under the patient's path; the patient id must be the Guid of an
            // existing patient for the route to resolve.
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append("app/v1/t/{tenantid}/patients/{patientId}/setups");
            urlBuilder_.Replace("{patientId}", System.Uri.EscapeDataString(ConvertToString(patientId, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));

            return await SendAsync<global::Velnelin.Cloud.App.Public.Model.PatientSetup>(
                urlBuilder_,
                requestMessage_ => {
                    // The correlation header is optional here, but the summary asks for it in
                    // server mode so the server can check the relation.
                    requestMessage_.Content = new VersionedJsonContent(Newtonsoft.Json.JsonConvert.SerializeObject(body), new System.Version(x_Api_Version), "application/json-patch+json");
                    if (!string.IsNullOrWhiteSpace(x_Correlation_ID))
                        requestMessage_.Headers.TryAddWithoutValidation("x_Correlation_ID", ConvertToString(x_Correlation_ID, System.Globalization.CultureInfo.InvariantCulture));

                    if (!string.IsNullOrWhiteSpace(x_Idempotent_ID))
                        requestMessage_.Headers.TryAddWithoutValidation("x_Idempotent_ID", ConvertToString(x_Idempotent_ID, System.Globalization.CultureInfo.InvariantCulture));
                },
                requestUrl_ => requestUrl_.Replace("{patientId}", System.Uri.EscapeDataString(ConvertToString(patientId, System.Globalization.CultureInfo.InvariantCulture))).Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture))),
                cancellationToken);
        }

        /// <summary>
        /// Gets a paged collection of patient set-ups belonging to the given patient.
        /// </summary>
        /// <param name="patientId">The identifier of the patient which holds the set-ups.</param>
        /// <param name="x_Api_Version">The optional API version to use.</param>
        /// <param name="if_None_Match">The If-None-Match request header (see RFC7233 section 5.3).  (Optional)</param>
        /// <param name="take">Takes a limited number of items the data source has to offer.</param>
        /// <param name="skip">Skips the number of items the data source has to offer. Lastly deactivated items shall not be recognized.</param>
        /// <returns>Returns a paged collection of <see cref="PatientSetup"/>.</returns>
        /// <exception cref="global::Noah.Cloud.App.ApiClient.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<PagedCollectionOfPatientSetup> PatientSetupsGetPagedAsync(System.Guid patientId, int skip, int take, string tenantid, string if_None_Match = null, string x_Api_Version = "1.0", System.Threading.CancellationToken cancellationToken = default)
        {
            // Paging for set-ups follows the same scheme as patients and sessions: Skip before
            // Take, trailing '&' trimmed afterwards.
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append("app/v1/t/{tenantid}/patients/{patientId}/setups?");
            urlBuilder_.Replace("{patientId}", System.Uri.EscapeDataString(ConvertToString(patientId, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Append(System.Uri.EscapeDataString("Skip")).Append('=').Append(System.Uri.EscapeDataString(System.Convert.ToString(skip, System.Globalization.CultureInfo.InvariantCulture))).Append('&');
            urlBuilder_.Append(System.Uri.EscapeDataString("Take")).Append('=').Append(System.Uri.EscapeDataString(System.Convert.ToString(take, System.Globalization.CultureInfo.InvariantCulture))).Append('&');
            urlBuilder_.Length--;

            return await SendAsync<PagedCollectionOfPatientSetup, object>(
                urlBuilder_,
                requestMessage_ => {
                    if (!string.IsNullOrWhiteSpace(if_None_Match))
                        requestMessage_.Headers.TryAddWithoutValidation("If-None-Match", ConvertToString(if_None_Match, System.Globalization.CultureInfo.InvariantCulture));
                },
                requestUrl_ => requestUrl_.Replace("{patientId}", System.Uri.EscapeDataString(ConvertToString(patientId, System.Globalization.CultureInfo.InvariantCulture))).Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture))),
                cancellationToken);
        }

        /// <summary>
        /// Updates the patient set-up with the given identity. This method allows partial updates.
        /// </summary>
        /// <param name="patientId">The identifier of the patient of which the set-up shall be updated.</param>
        /// <param name="x_Correlation_ID">The correlation identity used to track requests and responses.  (Optional)</param>
        /// <param name="x_Idempotent_ID">unique identifier for each tenant attempt for a component  (Optional)</param>
        /// <param name="x_Api_Version">The optional API version to use.</param>
        /// <param name="id">The identifier of the patient set-up entity to update.</param>
        /// <param name="if_Match">The If-Match request header (see RFC7232 section 3.1).  (Optional)</param>
        /// <param name="body">An instance of <see cref="UpdatePatientSetupRequest"/> which contains the data to update. Shall be only the difference of what has been changed on the device side.</param>
        /// <returns>Returns an instance of <see cref="PatientSetup"/>.</returns>
        /// <exception cref="global::Noah.Cloud.App.ApiClient.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<global::Velnelin.Cloud.App.Public.Model.PatientSetup> PatientSetupsPutUpdateAsync(System.Guid patientId, System.Guid id, global::Velnelin.Cloud.App.Public.Model.UpdatePatientSetupRequest body, string tenantid, string x_Correlation_ID = null, string x_Idempotent_ID = null, string if_Match = null, string x_Api_Version = "1.0", System.Threading.CancellationToken cancellationToken = default)
        {
            // The set-up id goes in as the last path segment after the template's trailing '/'.
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append("app/v1/t/{tenantid}/patients/{patientId}/setups/");
            urlBuilder_.Replace("{patientId}", System.Uri.EscapeDataString(ConvertToString(patientId, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Append(System.Uri.EscapeDataString(ConvertToString(id, System.Globalization.CultureInfo.InvariantCulture)));

            return await SendAsync<global::Velnelin.Cloud.App.Public.Model.PatientSetup>(
                urlBuilder_,
                requestMessage_ => {
                    // The body should carry only the values changed on the device, since the
                    // method allows partial updates.
                    requestMessage_.Content = new VersionedJsonContent(Newtonsoft.Json.JsonConvert.SerializeObject(body), new System.Version(x_Api_Version), "application/json-patch+json");
                    if (!string.IsNullOrWhiteSpace(x_Correlation_ID))
                        requestMessage_.Headers.TryAddWithoutValidation("x_Correlation_ID", ConvertToString(x_Correlation_ID, System.Globalization.CultureInfo.InvariantCulture));

                    if (!string.IsNullOrWhiteSpace(x_Idempotent_ID))
                        requestMessage_.Headers.TryAddWithoutValidation("x_Idempotent_ID", ConvertToString(x_Idempotent_ID, System.Globalization.CultureInfo.InvariantCulture));

                    // With If-Match set, the update applies only if the stored set-up still
                    // matches the given entity tag.
                    if (!string.IsNullOrWhiteSpace(if_Match))
                        requestMessage_.Headers.TryAddWithoutValidation("If-Match", ConvertToString(if_Match, System.Globalization.CultureInfo.InvariantCulture));
                },
                requestUrl_ => requestUrl_.Replace("{patientId}", System.Uri.EscapeDataString(ConvertToString(patientId, System.Globalization.CultureInfo.InvariantCulture))).Replace("{id}", System.Uri.EscapeDataString(ConvertToString(id, System.Globalization.CultureInfo.InvariantCulture))).Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture))),
                cancellationToken);
        }

        /// <summary>
        /// Gets a patient set-up by identifier.
        /// </summary>
        /// <param name="patientId">The identifier of the patient.</param>
        /// <param name="x_Api_Version">The optional API version to use.</param>
        /// <param name="id">The identifier of the patient set-up.</param>
        /// <param name="if_None_Match">The If-None-Match request header (see RFC7233 section 5.3).  (Optional)</param>
        /// <returns>Returns an instance of <see cref="PatientSetup"/>.</returns>
        /// <exception cref="global::Noah.Cloud.App.ApiClient.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<global::Velnelin.Cloud.App.Public.Model.PatientSetup> PatientSetupsGetByIdAsync(System.Guid patientId, System.Guid id, string tenantid, string if_None_Match = null, string x_Api_Version = "1.0", System.Threading.CancellationToken cancellationToken = default)
        {
            // Read and update of a set-up share this URL; only the HTTP method differs.
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append("app/v1/t/{tenantid}/patients/{patientId}/setups/");
            urlBuilder_.Replace("{patientId}", System.Uri.EscapeDataString(ConvertToString(patientId, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Append(System.Uri.EscapeDataString(ConvertToString(id, System.Globalization.CultureInfo.InvariantCulture)));

            return await SendAsync<global::Velnelin.Cloud.App.Public.Model.PatientSetup, object>(
                urlBuilder_,
                requestMessage_ => {
                    if (!string.IsNullOrWhiteSpace(if_None_Match))
                        requestMessage_.Headers.TryAddWithoutValidation("If-None-Match", ConvertToString(if_None_Match, System.Globalization.CultureInfo.InvariantCulture));
                },
                requestUrl_ => requestUrl_.Replace("{patientId}", System.Uri.EscapeDataString(ConvertToString(patientId, System.Globalization.CultureInfo.InvariantCulture))).Replace("{id}", System.Uri.EscapeDataString(ConvertToString(id, System.Globalization.CultureInfo.InvariantCulture))).Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture))),
                cancellationToken);
        }

        /// <summary>
        /// Deletes a patient set-up (aka setup item) with the given identity.
        /// </summary>
        /// <param name="patientId">The identifier of the patient of which the set-up shall be deleted.</param>
        /// <param name="x_Api_Version">The optional API version to use.</param>
        /// <param name="x_Correlation_ID">The correlation identity used to track requests and responses  (Optional)</param>
        /// <param name="x_Idempotent_ID">unique identifier for each tenant attempt for a component  (Optional)</param>
        /// <param name="id">The identifier of the patient set-up entity to delete. No error will be returned if this identifier does not exist.</param>
        /// <returns>Returns a specific 5xx, 4xx or 200 status code.</returns>
        /// <exception cref="global::Noah.Cloud.App.ApiClient.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task PatientSetupsDeleteByIdAsync(System.Guid patientId, System.Guid id, string tenantid, string x_Correlation_ID = "", string x_Idempotent_ID = "", string x_Api_Version = "1.0", System.Threading.CancellationToken cancellationToken = default)
        {
            // Deleting an unknown set-up id is not an error, so a repeated delete succeeds the
            // same way.
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append("app/v1/t/{tenantid}/patients/{patientId}/setups/");
            urlBuilder_.Replace("{patientId}", System.Uri.EscapeDataString(ConvertToString(patientId, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Append(System.Uri.EscapeDataString(ConvertToString(id, System.Globalization.CultureInfo.InvariantCulture)));
            await SendAsync(
                urlBuilder_,
                requestMessage_ => {
                    if (!string.IsNullOrWhiteSpace(x_Correlation_ID))
                        requestMessage_.Headers.TryAddWithoutValidation("x_Correlation_ID", ConvertToString(x_Correlation_ID, System.Globalization.CultureInfo.InvariantCulture));

                    if (!string.IsNullOrWhiteSpace(x_Idempotent_ID))
                        requestMessage_.Headers.TryAddWithoutValidation("x_Idempotent_ID", ConvertToString(x_Idempotent_ID, System.Globalization.CultureInfo.InvariantCulture));
                },
                requestUrl_ => requestUrl_.Replace("{patientId}", System.Uri.EscapeDataString(ConvertToString(patientId, System.Globalization.CultureInfo.InvariantCulture))).Replace("{id}", System.Uri.EscapeDataString(ConvertToString(id, System.Globalization.CultureInfo.InvariantCulture))).Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture))),
                cancellationToken);
        }

        /// <summary>
        /// Gets a paged collection of patient set-ups belonging to the given patient.
        /// </summary>
        /// <param name="legacyId">The identifier of the patient which holds the set-ups.</param>
        /// <param name="x_Api_Version">The optional API version to use.</param>
        /// <param name="if_None_Match">The If-None-Match request header (see RFC7233 section 5.3).  (Optional)</param>
        /// <param name="take">Takes a limited number of items the data source has to offer.</param>
        /// <param name="skip">Skips the number of items the data source has to offer. Lastly deactivated items shall not be recognized.</param>
        /// <returns>Returns a paged collection of setups.</returns>
        /// <exception cref="global::Noah.Cloud.App.ApiClient.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<PagedCollectionOfPatientSetup> PatientSetupsLegacyGetPagedAsync(int legacyId, int skip, int take, string tenantid, string if_None_Match = null, string x_Api_Version = "1.0", System.Threading.CancellationToken cancellationToken = default)
        {
            // This query parameter is named LegacyId, not LegacyPatientId as in the session
            // routes, and the server expects that exact name.
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append("app/v1/t/{tenantid}/patient-setups/by-legacy-patient-id?");
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Append(System.Uri.EscapeDataString("LegacyId")).Append('=').Append(System.Uri.EscapeDataString(System.Convert.ToString(legacyId, System.Globalization.CultureInfo.InvariantCulture))).Append('&');
            urlBuilder_.Append(System.Uri.EscapeDataString("Skip")).Append('=').Append(System.Uri.EscapeDataString(System.Convert.ToString(skip, System.Globalization.CultureInfo.InvariantCulture))).Append('&');
            urlBuilder_.Append(System.Uri.EscapeDataString("Take")).Append('=').Append(System.Uri.EscapeDataString(System.Convert.ToString(take, System.Globalization.CultureInfo.InvariantCulture))).Append('&');
            urlBuilder_.Length--;

            return await SendAsync<PagedCollectionOfPatientSetup, object>(
                urlBuilder_,
                requestMessage_ => {
                    if (!string.IsNullOrWhiteSpace(if_None_Match))
                        requestMessage_.Headers.TryAddWithoutValidation("If-None-Match", ConvertToString(if_None_Match, System.Globalization.CultureInfo.InvariantCulture));
                },
                requestUrl_ => requestUrl_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture))),
                cancellationToken);
        }

        /// <summary>
        /// Gets a patient set-up by patient identifier and module identifier.
        /// </summary>
        /// <param name="legacyId">The identifier of the patient.</param>
        /// <param name="moduleId">The identifier of the module which will be attached to the patient set-up.</param>
        /// <param name="x_Api_Version">The optional API version to use.</param>
        /// <param name="if_None_Match">The If-None-Match request header (see RFC7233 section 5.3).  (Optional)</param>
        /// <returns>Returns an instance of <see cref="PatientSetup"/>.</returns>
        /// <exception cref="global::Noah.Cloud.App.ApiClient.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<global::Velnelin.Cloud.App.Public.Model.PatientSetup> PatientSetupsGetByLegacyIdAndModuleIdAsync(int legacyId, int moduleId, string tenantid, string if_None_Match = null, string x_Api_Version = "1.0", System.Threading.CancellationToken cancellationToken = default)
        {
            // Both ids are integers in the query string, for example "?LegacyId=42&ModuleId=7"
            // after the trailing '&' is cut.
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append("app/v1/t/{tenantid}/patient-setups/by-legacy-patient-id-and-module-id?");
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Append(System.Uri.EscapeDataString("LegacyId")).Append('=').Append(System.Uri.EscapeDataString(System.Convert.ToString(legacyId, System.Globalization.CultureInfo.InvariantCulture))).Append('&');
            urlBuilder_.Append(System.Uri.EscapeDataString("ModuleId")).Append('=').Append(System.Uri.EscapeDataString(System.Convert.ToString(moduleId, System.Globalization.CultureInfo.InvariantCulture))).Append('&');
            urlBuilder_.Length--;

            return await SendAsync<global::Velnelin.Cloud.App.Public.Model.PatientSetup, object>(
                urlBuilder_,
                requestMessage_ => {
                    if (!string.IsNullOrWhiteSpace(if_None_Match))
                        requestMessage_.Headers.TryAddWithoutValidation("If-None-Match", ConvertToString(if_None_Match, System.Globalization.CultureInfo.InvariantCulture));
                },
                requestUrl_ => requestUrl_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture))),
                cancellationToken);
        }
    }
}
