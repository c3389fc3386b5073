namespace Privevex.Noah.NoahServerRESTClient
{
    using System = global::System;
    using Privevex.Noah.NoahServerRESTModel;
    using Requests = Privevex.Noah.NoahServerRESTModel.Requests;
    using Responses = Privevex.Noah.NoahServerRESTModel.Responses;

    public partial class RESTClient : IRESTClient
    {
        /// <summary>
        /// Smart dispatch of EventType: if EventType is MobileDBChanged then we need Tables + PKs + Changed
        /// </summary>
        /// <param name="eventType">The event type.</param>
        /// <param name="param4">Optional param.</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<bool> ApiServerSendEventAllClientsAsync(EventType eventType, string param4)
        {
            // The overloads without a token pass CancellationToken.None, so calls made through
            // them cannot be cancelled and run until the HTTP client itself finishes or times out.
            return ApiServerSendEventAllClientsAsync(eventType, param4, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Updates the Schema Validation Files.
        /// </summary>
        /// <param name="zipFile">Zip file containing all XML (and any other necessary files) files for the schema validation.</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<bool> ApiServerPutSchemaValidationFilesAsync(string zipFile)
        {
            return ApiServerPutSchemaValidationFilesAsync(zipFile, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Updates the Schema Validation Files.
        /// </summary>
        /// <param name="zipFile">Zip file containing all XML (and any other necessary files) files for the schema validation.</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<bool> ApiServerPutSchemaValidationFilesAsync(string zipFile, System.Threading.CancellationToken cancellationToken)
        {
            // The schema zip file goes to the server's schema validation route as its zipFile value.
            return (await System.Threading.Tasks.Task.Run(() => (bool)PutAsync<bool>(Resources.PutValidationFiles, que => zipFile), cancellationToken));
        }

        /// <summary>
        /// Returns the Database Interface Path string.
        /// </summary>
        /// <returns>System.String.</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<string> ApiServerGetDatabaseInterfacePathAsync()
        {
            return ApiServerGetDatabaseInterfacePathAsync(System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Handles data access requests made without a client logged in.
        /// </summary>
        /// <param name="obj">JSON Object</param>
        /// <returns>System.String.</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<string> ApiServerDataAccessNoLoginAsync(string obj)
        {
            return ApiServerDataAccessNoLoginAsync(obj, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Returns whether or not RESTful Communication is enabled
        /// </summary>
        /// <returns>System.Boolean.</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<bool> ApiServerRESTCommEnabledAsync()
        {
            return ApiServerRESTCommEnabledAsync(System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Returns a Noah client session based on the session Id.
        /// </summary>
        /// <param name="sessionId">Client session Id</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<Session> ApiSessionsGetSessionAsync(int sessionId)
        {
            return ApiSessionsGetSessionAsync(sessionId, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Deletes a Noah client session based on the session Id.
        /// </summary>
        /// <param name="sessionId">Client session Id</param>
        /// <param name="cookie">ksmSessionCookie</param>
        /// <param name="connectionGuid">ksmDatabaseInterfaceID</param>
        /// <returns>System.Boolean.</returns>
        /// <exception cref="API.Data.ApiException">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<bool> ApiSessionsDelSessionAsync(int sessionId, int cookie, System.Guid connectionGuid)
        {
            // The cookie and connectionGuid are passed on to the server unchanged. The
            // connectionGuid given here is separate from the static ConnectionGUID, which is still
            // added to the headers of the same request.
            return ApiSessionsDelSessionAsync(sessionId, cookie, connectionGuid, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Returns all actions recorded for a client session
        /// </summary>
        /// <param name="sessionId">Client session Id</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        /// <exception cref="API.Data.ApiException">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Action>> ApiSessionsGetActionsAsync(int sessionId)
        {
            return ApiSessionsGetActionsAsync(sessionId, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Returns a Global Client Setting by key.
        /// </summary>
        /// <param name="key">ksmKey</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<string> ApiSettingsGetGlobalClientSettingsAsync(string key)
        {
            return ApiSettingsGetGlobalClientSettingsAsync(key, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Sets a Global Client Setting by key.
        /// </summary>
        /// <param name="key">ksmKey</param>
        /// <param name="value">value</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<bool> ApiSettingsPutGlobalClientSettingsAsync(string key, string value)
        {
            return ApiSettingsPutGlobalClientSettingsAsync(key, value, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Deletes a Global Client Setting by key.
        /// </summary>
        /// <param name="key">ksmKey</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<bool> ApiSettingsDelGlobalClientSettingsAsync(string key)
        {
            return ApiSettingsDelGlobalClientSettingsAsync(key, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Returns the Remoting Configuration info.
        /// </summary>
        /// <returns>A task that represents the asynchronous operation.</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<ClientRemotingConfig> ApiSettingsGetClientRemotingCnfAsync()
        {
            return ApiSettingsGetClientRemotingCnfAsync(System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Returns whether or not to edit patients through the mobile app.
        /// </summary>
        /// <returns>A task that represents the asynchronous operation.</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<bool> ApiSettingsGetEnableMobileAppEditPatientsAsync()
        {
            return ApiSettingsGetEnableMobileAppEditPatientsAsync(System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Sets the enable mobile application patient configuration.
        /// </summary>
        /// <param name="updateRequest">JSON Object</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<bool> ApiSettingsPutEnableMobileAppEditPatientsAsync(Requests.UpdateEnableMobileAppEditPatients updateRequest)
        {
            return ApiSettingsPutEnableMobileAppEditPatientsAsync(updateRequest, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Returns whether or not HIPAA logging is enabled
        /// </summary>
        /// <returns>System.Boolean.</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<bool> ApiSettingsGetEnableHIPAALogAsync()
        {
            return ApiSettingsGetEnableHIPAALogAsync(System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Sets whether or not HIPAA logging is enabled
        /// </summary>
        /// <param name="updateRequest">EnableHIPAALog with the field updated to enable/disable</param>
        /// <param name="connectionGuid">ksmDatabaseInterfaceID</param>
        /// <returns>System.Boolean.</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<bool> ApiSettingsPutEnableHIPAALogAsync(Requests.EnableHIPAALog updateRequest, System.Guid connectionGuid)
        {
            // Takes its own connectionGuid, which is passed on unchanged; the static
            // ConnectionGUID is still sent in the request headers as well.
            return ApiSettingsPutEnableHIPAALogAsync(updateRequest, connectionGuid, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Returns the path where archived HIPAA logs are stored
        /// </summary>
        /// <returns>System.String.</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<string> ApiSettingsGetHIPAALogArchivedPathAsync()
        {
            return ApiSettingsGetHIPAALogArchivedPathAsync(System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Sets the path where HIPAA logs are archived
        /// </summary>
        /// <param name="path">Path to archive folder</param>
        /// <returns>System.Boolean.</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<bool> ApiSettingsPutHIPAALogArchivedPathAsync(string path)
        {
            return ApiSettingsPutHIPAALogArchivedPathAsync(path, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Returns the Mobile Configuration info.
        /// </summary>
        /// <returns>A task that represents the asynchronous operation.</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<MobileCnf> ApiSettingsGetMobileCnfAsync()
        {
            return ApiSettingsGetMobileCnfAsync(System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Sets parameters for Mobile Configuration.
        /// </summary>
        /// <param name="config">JSON Object</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<bool> ApiSettingsPutMobileCnfAsync(MobileCnf config)
        {
            return ApiSettingsPutMobileCnfAsync(config, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Sends email to server using current configuration values for Email Serverr, Email Port, Admin email address and Admin email password.
        /// </summary>
        /// <param name="email">Email Address</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<bool> ApiSettingsPutEmailAsync(string email)
        {
            return ApiSettingsPutEmailAsync(email, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Gets a Preference value.
        /// </summary>
        /// <param name="preferenceId">Preference Id (defined by the client)</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<string> ApiSettingsGetPreferenceAsync(int preferenceId)
        {
            return ApiSettingsGetPreferenceAsync(preferenceId, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Sets a Preference.
        /// </summary>
        /// <param name="preferenceId">Preference Id (defined by the client)</param>
        /// <param name="cookie">ksmSessionCookie</param>
        /// <param name="allowUpdate">Indicates whether or not to update the preference if it already exists</param>
        /// <param name="preferenceValue">Preference String</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<bool> ApiSettingsPutPreferenceAsync(int preferenceId, int cookie, bool allowUpdate, string preferenceValue)
        {
            // When allowUpdate is false, the request is not meant to overwrite a preference that
            // already exists.
            return ApiSettingsPutPreferenceAsync(preferenceId, cookie, allowUpdate, preferenceValue, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Returns if SignalR broadcast is enabled.
        /// </summary>
        /// <returns>A task that represents the asynchronous operation.</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<bool> ApiSettingsGetBroadcastEnabledAsync()
        {
            return ApiSettingsGetBroadcastEnabledAsync(System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Sets if SignalR broadcast is enabled.
        /// </summary>
        /// <param name="enabled">enabled</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<bool> ApiSettingsPutBroadcastEnabledAsync(bool enabled)
        {
            return ApiSettingsPutBroadcastEnabledAsync(enabled, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Returns a Noah client user based on the passed in value. 
        /// </summary>
        /// <param name="userId">ksmUserId</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<User> ApiUsersGetUserAsync(int userId)
        {
            return ApiUsersGetUserAsync(userId, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Returns a Noah client user based on the passed in value. 
        /// </summary>
        /// <param name="loginName">ksmLoginName</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        /// <exception cref="API.Data.ApiException">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<User> ApiUsersGetUserByLoginNameAsync(string loginName)
        {
            return ApiUsersGetUserByLoginNameAsync(loginName, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Updates the user's login name in the clients list of logged in users. Called by clients when the user selects the Noah client in Active Session Window. 
        /// </summary>
        /// <param name="userId">ksmUserId</param>
        /// <param name="connectionGuid">ksmDatabaseInterfaceID</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        /// <exception cref="API.Data.ApiException">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<bool> ApiUsersPutSelectUserAsync(int userId, System.Guid connectionGuid)
        {
            return ApiUsersPutSelectUserAsync(userId, connectionGuid, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Returns a User Setup data string based the user Id and module Id.
        /// </summary>
        /// <param name="userId">ksmUserID</param>
        /// <param name="moduleId">ksmModuleID</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<string> ApiUsersGetUserSetupAsync(int userId, int moduleId)
        {
            return ApiUsersGetUserSetupAsync(userId, moduleId, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Sets a User Setup data string based the user Id and module Id.
        /// </summary>
        /// <param name="userId">ksmUserID</param>
        /// <param name="moduleId">ksmModuleID</param>
        /// <param name="userSetup">String data</param>
        /// <param name="connectionGuid">ksmDatabaseInterfaceID</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<bool> ApiUsersPutUserSetupAsync(int userId, int moduleId, Requests.UpdateUserSetup userSetup, System.Guid connectionGuid)
        {
            return ApiUsersPutUserSetupAsync(userId, moduleId, userSetup, connectionGuid, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Deletes a User Setup data string based the user Id and module Id.
        /// </summary>
        /// <param name="userId">ksmUserID</param>
        /// <param name="cookie">ksmSessionCookie</param>
        /// <param name="moduleId">ksmModuleID</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<bool> ApiUsersDeleteUserSetupAsync(int userId, int cookie, int moduleId)
        {
            return ApiUsersDeleteUserSetupAsync(userId, cookie, moduleId, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Posts a UserUpdatedEvent.
        /// </summary>
        /// <param name="userId">ksmUserId</param>
        /// <param name="cookie">ksmSessionCookie</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<bool> ApiUsersPostUserUpdatedEventAsync(int userId, int cookie)
        {
            return ApiUsersPostUserUpdatedEventAsync(userId, cookie, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Validates a uers login.
        /// </summary>
        /// <param name="userName">User name</param>
        /// <param name="passwordObjAsString">JSON Object with encrypted password</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<Responses.ValidateUserResponse> ApiUsersPostValidateLoginAsync(string userName, string passwordObjAsString)
        {
            // The password object is passed on as the string it was given, without any conversion
            // here.
            return ApiUsersPostValidateLoginAsync(userName, passwordObjAsString, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Refeshes a users login.
        /// </summary>
        /// <returns>A task that represents the asynchronous operation.</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<string> ApiUsersPostRefeshTokenAsync()
        {
            // The refreshed token is returned to the caller. This method does not store it in
            // EncodedToken, so later requests keep using the old token until the caller sets it.
            return ApiUsersPostRefeshTokenAsync(System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Turns a value into the text form used in request URLs and headers. Enums use their
        /// EnumMember value when one is declared, byte arrays become Base64, other arrays become a
        /// comma-joined list of their converted elements, and everything else goes through
        /// Convert.ToString with the given culture. A null value is not handled and throws on the
        /// GetType call.
        /// </summary>
        private string ConvertToString(object value, System.Globalization.CultureInfo cultureInfo)
        {
            if (value is System.Enum)
            {
                // GetName returns null when the value is not a named member of the enum, for
                // example a combined flags value or a cast integer; such values skip the attribute
                // lookup and fall through to Convert.ToString below.
                string name = System.Enum.GetName(value.GetType(), value);
                if (name != null)
                {
                    // The attribute sits on the enum's declared field, so the field is looked up
                    // by the member name found above.
                    var field = System.Reflection.IntrospectionExtensions.GetTypeInfo(value.GetType()).GetDeclaredField(name);
                    if (field != null)
                    {
                        var attribute = System.Reflection.CustomAttributeExtensions.GetCustomAttribute(field, typeof(System.Runtime.Serialization.EnumMemberAttribute))
                            as System.Runtime.Serialization.EnumMemberAttribute;
                        // Members without an EnumMember attribute fall through to
                        // Convert.ToString, which also yields the member name for a named value.
                        if (attribute != null)
                        {
                            // An EnumMember attribute without an explicit Value still falls back
                            // to the plain member name, so the result is never null here.
                            return attribute.Value != null ? attribute.Value : name;
                        }
                    }
                }
            }
            else if (value is byte[])
            {
                // Byte arrays are tested before the general array case; otherwise each byte would
                // be written as a number and joined with commas instead of being sent as one
                // Base64 string.
                return System.Convert.ToBase64String((byte[])value);
            }
            else if (value.GetType().IsArray)
            {
                // OfType drops null elements, so an array such as { 1, null, 3 } becomes "1,3" and
                // not "1,,3". An empty array gives an empty string.
                var array = System.Linq.Enumerable.OfType<object>((System.Array)value);
                // Each element is converted recursively with the same culture, so an array of
                // enums is sent as their EnumMember values joined by commas.
                return string.Join(",", System.Linq.Enumerable.Select(array, o => ConvertToString(o, cultureInfo)));
            }

            // The culture passed in decides number and date formatting. Calling this with the
            // invariant culture keeps, for example, 1.5 from becoming "1,5" on machines with a
            // comma decimal separator.
            return System.Convert.ToString(value, cultureInfo);
        }

        /// <summary>
        /// Static, so one connection id is shared by every RESTClient instance in the process and
        /// sent with every request. Until it is assigned it holds Guid.Empty, and that value goes
        /// out in the header.
        /// </summary>
        internal static System.Guid ConnectionGUID { get; set; }
        /// <summary>
        /// Static and shared like ConnectionGUID. Null or empty means not logged in, and requests
        /// are then sent without the X-Token header.
        /// </summary>
        internal static string EncodedToken { get; set; }

        /// <summary>
        /// Every request message is built here, so the headers added below reach every endpoint.
        /// The message is created already complete, which is why it is returned through
        /// Task.FromResult with no awaiting, and the cancellation token is not consulted.
        /// </summary>
        protected System.Threading.Tasks.Task<System.Net.Http.HttpRequestMessage> CreateHttpRequestMessageAsync(System.Threading.CancellationToken cancellationToken)
        {
            // EncodedToken is read twice without a lock. If another thread clears it between this
            // check and the header write, the token header can still go out empty.
            if (EncodedToken != null && EncodedToken.Length > 0)
            {
                var request = new System.Net.Http.HttpRequestMessage();
                // Headers.Add validates the value, so a token containing characters that are not
                // allowed in a header throws at this point instead of being sent.
                request.Headers.Add("X-Token", string.Format("{0}", EncodedToken));
                // The Guid is formatted with its default "D" form, for example
                // 01234567-89ab-cdef-0123-456789abcdef.
                request.Headers.Add("X-ConnectionGUID", string.Format("{0}", RESTClient.ConnectionGUID));
                return System.Threading.Tasks.Task.FromResult(request);
            }
            else
            {
                var request = new System.Net.Http.HttpRequestMessage();
                // Without a token only the connection id is sent, so requests made before login,
                // such as the no-login data access call, still identify the connection.
                request.Headers.Add("X-ConnectionGUID", string.Format("{0}", RESTClient.ConnectionGUID));
                return System.Threading.Tasks.Task.FromResult(request);
            }
        }
    }
}
