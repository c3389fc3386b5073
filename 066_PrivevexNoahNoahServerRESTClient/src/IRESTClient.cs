using Privevex.Noah.NoahServerRESTModel;
using Privevex.Noah.NoahServerRESTModel.Responses;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.CodeDom.Compiler;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Privevex.Noah.NoahServerRESTClient
{
    [GeneratedCode("NSwag", "11.17.0.0 (NJsonSchema v9.10.42.0 (Newtonsoft.Json v12.0.0.0))")]
    public interface IRESTClient
    {
        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.Action> ApiActionsGetActionAsync(int actionId);
        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.Action> ApiActionsGetActionAsync(int actionId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<string> ApiActionsPutActionAsync(int actionId, Privevex.Noah.NoahServerRESTModel.Requests.PutActionRequest putActionRequest, System.Guid connectionGuid);
        System.Threading.Tasks.Task<string> ApiActionsPutActionAsync(int actionId, Privevex.Noah.NoahServerRESTModel.Requests.PutActionRequest putActionRequest, System.Guid connectionGuid, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiActionsDelActionAsync(int actionId, int cookie, int dataTypeCode, System.Guid connectionGuid);
        System.Threading.Tasks.Task<bool> ApiActionsDelActionAsync(int actionId, int cookie, int dataTypeCode, System.Guid connectionGuid, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiActionsArchiveActionAsync(int actionId);
        System.Threading.Tasks.Task<bool> ApiActionsArchiveActionAsync(int actionId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<int> ApiActionsGetActionsCountByModuleIdAsync(int moduleId);
        System.Threading.Tasks.Task<int> ApiActionsGetActionsCountByModuleIdAsync(int moduleId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Privevex.Noah.NoahServerRESTModel.Action>> ApiActionsGetActionsByModuleIdAsync(int moduleId);
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Privevex.Noah.NoahServerRESTModel.Action>> ApiActionsGetActionsByModuleIdAsync(int moduleId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Privevex.Noah.NoahServerRESTModel.Action>> ApiActionsGetArchivedActionsAsync(int actionId);
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Privevex.Noah.NoahServerRESTModel.Action>> ApiActionsGetArchivedActionsAsync(int actionId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiActionsDelArchivedActionsAsync(int actionId, int cookie);
        System.Threading.Tasks.Task<bool> ApiActionsDelArchivedActionsAsync(int actionId, int cookie, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<int> ApiActionsGetArchivedActionsCountAsync(int actionId, bool selectUnBoundActionArchive);
        System.Threading.Tasks.Task<int> ApiActionsGetArchivedActionsCountAsync(int actionId, bool selectUnBoundActionArchive, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Privevex.Noah.NoahServerRESTModel.UnBoundAction>> ApiActionsGetArchivedUnboundActionsAsync(int actionId);
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Privevex.Noah.NoahServerRESTModel.UnBoundAction>> ApiActionsGetArchivedUnboundActionsAsync(int actionId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiActionsDelArchivedUnboundActionsAsync(int actionId, int cookie);
        System.Threading.Tasks.Task<bool> ApiActionsDelArchivedUnboundActionsAsync(int actionId, int cookie, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.UnBoundAction> ApiActionsGetUnboundActionAsync(int actionId);
        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.UnBoundAction> ApiActionsGetUnboundActionAsync(int actionId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<string> ApiActionsPutUnboundActionAsync(int actionId, int cookie, Privevex.Noah.NoahServerRESTModel.Requests.PutUnboundAction putUnboundActionRequest);
        System.Threading.Tasks.Task<string> ApiActionsPutUnboundActionAsync(int actionId, int cookie, Privevex.Noah.NoahServerRESTModel.Requests.PutUnboundAction putUnboundActionRequest, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiActionsDelUnboundActionAsync(int actionId, int cookie, int dataTypeCode);
        System.Threading.Tasks.Task<bool> ApiActionsDelUnboundActionAsync(int actionId, int cookie, int dataTypeCode, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<int>> ApiActionsGetUnboundActionIdsAsync(System.DateTime startDate, System.DateTime endDate);
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<int>> ApiActionsGetUnboundActionIdsAsync(System.DateTime startDate, System.DateTime endDate, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Privevex.Noah.NoahServerRESTModel.UnBoundAction>> ApiActionsGetUnboundActionsAsync(System.Collections.Generic.IEnumerable<int> actionIds);
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Privevex.Noah.NoahServerRESTModel.UnBoundAction>> ApiActionsGetUnboundActionsAsync(System.Collections.Generic.IEnumerable<int> actionIds, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiActionsArchiveUnboundActionAsync(int actionId);
        System.Threading.Tasks.Task<bool> ApiActionsArchiveUnboundActionAsync(int actionId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.Responses.GetActionDataResult> ApiActionsGetActionDataAsync(int actionId);
        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.Responses.GetActionDataResult> ApiActionsGetActionDataAsync(int actionId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.Responses.GetUnBoundActionDataResult> ApiActionsGetUnboundActionDataAsync(int actionId);
        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.Responses.GetUnBoundActionDataResult> ApiActionsGetUnboundActionDataAsync(int actionId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<int>> ApiActionsGetUnboundActionReferencesAsync(int actionId);
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<int>> ApiActionsGetUnboundActionReferencesAsync(int actionId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiActionsPutUnboundActionReferencesAsync(int actionId, int cookie, System.Collections.Generic.IEnumerable<int> actionReferences);
        System.Threading.Tasks.Task<bool> ApiActionsPutUnboundActionReferencesAsync(int actionId, int cookie, System.Collections.Generic.IEnumerable<int> actionReferences, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiActionsDelUnboundActionReferencesAsync(int actionId, int cookie);
        System.Threading.Tasks.Task<bool> ApiActionsDelUnboundActionReferencesAsync(int actionId, int cookie, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<int>> ApiActionsGetActionReferencesAsync(int actionId);
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<int>> ApiActionsGetActionReferencesAsync(int actionId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiActionsPutActionReferencesAsync(int actionId, int cookie, System.Collections.Generic.IEnumerable<int> actionReferences);
        System.Threading.Tasks.Task<bool> ApiActionsPutActionReferencesAsync(int actionId, int cookie, System.Collections.Generic.IEnumerable<int> actionReferences, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiActionsDelActionReferencesAsync(int actionId, int cookie, System.Guid connectionGuid);
        System.Threading.Tasks.Task<bool> ApiActionsDelActionReferencesAsync(int actionId, int cookie, System.Guid connectionGuid, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.FastView> ApiActionsGetFastViewAsync(int actionId);
        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.FastView> ApiActionsGetFastViewAsync(int actionId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiActionsDelFastViewAsync(int actionId);
        System.Threading.Tasks.Task<bool> ApiActionsDelFastViewAsync(int actionId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.Responses.ValidateXMLFormatResponse> ApiActionsValidateXMLAudiogramFormatAsync(string data);
        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.Responses.ValidateXMLFormatResponse> ApiActionsValidateXMLAudiogramFormatAsync(string data, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.Responses.ValidateXMLFormatResponse> ApiActionsValidateXMLFormatAsync(int dataTypeCode, int dataFmtStd, string data);
        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.Responses.ValidateXMLFormatResponse> ApiActionsValidateXMLFormatAsync(int dataTypeCode, int dataFmtStd, string data, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<string> ApiBaseGetCallContextAsync();
        System.Threading.Tasks.Task<string> ApiBaseGetCallContextAsync(System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiBasePutCallContextAsync(string callContext);
        System.Threading.Tasks.Task<bool> ApiBasePutCallContextAsync(string callContext, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiBasePutStaticCallContextAsync(string staticCallContext);
        System.Threading.Tasks.Task<bool> ApiBasePutStaticCallContextAsync(string staticCallContext, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiDashboardUpdateDashboardAlertAsync(Privevex.Noah.NoahServerRESTModel.DashboardAlert dashboardAlert);
        System.Threading.Tasks.Task<bool> ApiDashboardUpdateDashboardAlertAsync(Privevex.Noah.NoahServerRESTModel.DashboardAlert dashboardAlert, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiDashboardCreateDashboardAlertAsync(Privevex.Noah.NoahServerRESTModel.DashboardAlert dashboardAlert);
        System.Threading.Tasks.Task<bool> ApiDashboardCreateDashboardAlertAsync(Privevex.Noah.NoahServerRESTModel.DashboardAlert dashboardAlert, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiDashboardArchiveDashboardAlertAsync(System.Guid alertguid);
        System.Threading.Tasks.Task<bool> ApiDashboardArchiveDashboardAlertAsync(System.Guid alertguid, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Privevex.Noah.NoahServerRESTModel.DashboardAlert>> ApiDashboardGetDashboardAlertsAsync(Privevex.Noah.NoahServerRESTModel.DashboardAlertSearchOptions searchOptions);
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Privevex.Noah.NoahServerRESTModel.DashboardAlert>> ApiDashboardGetDashboardAlertsAsync(Privevex.Noah.NoahServerRESTModel.DashboardAlertSearchOptions searchOptions, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<int>> ApiDashboardGetActionIDsFromDashboardGroupAsync(System.Guid groupGUID);
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<int>> ApiDashboardGetActionIDsFromDashboardGroupAsync(System.Guid groupGUID, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Guid> ApiFilesGetFileOpenAsync(string path, string mode, string access);
        System.Threading.Tasks.Task<System.Guid> ApiFilesGetFileOpenAsync(string path, string mode, string access, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiFilesPutFileCloseAsync(System.Guid fileHandle);
        System.Threading.Tasks.Task<bool> ApiFilesPutFileCloseAsync(System.Guid fileHandle, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiFilesPutFileWriteAsync(System.Guid fileHandle, byte[] data);
        System.Threading.Tasks.Task<bool> ApiFilesPutFileWriteAsync(System.Guid fileHandle, byte[] data, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<byte[]> ApiFilesGetFileReadAsync(System.Guid fileHandle, int count);
        System.Threading.Tasks.Task<byte[]> ApiFilesGetFileReadAsync(System.Guid fileHandle, int count, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiFilesPutFileDeleteAsync(string path);
        System.Threading.Tasks.Task<bool> ApiFilesPutFileDeleteAsync(string path, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiFilesPutFileCopyAsync(string sourcePath, string destinationPath);
        System.Threading.Tasks.Task<bool> ApiFilesPutFileCopyAsync(string sourcePath, string destinationPath, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiFilesPutFileMoveAsync(string sourcePath, string destinationPath);
        System.Threading.Tasks.Task<bool> ApiFilesPutFileMoveAsync(string sourcePath, string destinationPath, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiHIPAALogPostRecordAsync(Privevex.Noah.NoahServerRESTModel.HIPAALogRecord record);
        System.Threading.Tasks.Task<bool> ApiHIPAALogPostRecordAsync(Privevex.Noah.NoahServerRESTModel.HIPAALogRecord record, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<int> ApiHIPAALogDeleteRecordsAsync(System.DateTime priorToDate);
        System.Threading.Tasks.Task<int> ApiHIPAALogDeleteRecordsAsync(System.DateTime priorToDate, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.Responses.GetHIPAALogsResponse> ApiHIPAALogGetRecordsAsync(Privevex.Noah.NoahServerRESTModel.Requests.GetHIPAALogs request);
        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.Responses.GetHIPAALogsResponse> ApiHIPAALogGetRecordsAsync(Privevex.Noah.NoahServerRESTModel.Requests.GetHIPAALogs request, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<int> ApiHIPAALogGetArchivedCountAsync(System.DateTime priorToDate);
        System.Threading.Tasks.Task<int> ApiHIPAALogGetArchivedCountAsync(System.DateTime priorToDate, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.Responses.GetHIPAALogsResponse> ApiHIPAALogGetArchivedRecordsAsync(Privevex.Noah.NoahServerRESTModel.Requests.GetArchivedHIPAALogs request);
        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.Responses.GetHIPAALogsResponse> ApiHIPAALogGetArchivedRecordsAsync(Privevex.Noah.NoahServerRESTModel.Requests.GetArchivedHIPAALogs request, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<string>> ApiHIPAALogGetArchivedFilesAsync();
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<string>> ApiHIPAALogGetArchivedFilesAsync(System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<string> ApiHIPAALogBackupAsync(string path);
        System.Threading.Tasks.Task<string> ApiHIPAALogBackupAsync(string path, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<string> ApiHIPAALogRestoreFromBackupAsync(string path);
        System.Threading.Tasks.Task<string> ApiHIPAALogRestoreFromBackupAsync(string path, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<int> ApiHIPAALogGetCapabilitiesAsync();
        System.Threading.Tasks.Task<int> ApiHIPAALogGetCapabilitiesAsync(System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiHIPAALogExPostRecordAsync(Privevex.Noah.NoahServerRESTModel.HIPAALogRecord record);
        System.Threading.Tasks.Task<bool> ApiHIPAALogExPostRecordAsync(Privevex.Noah.NoahServerRESTModel.HIPAALogRecord record, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Privevex.Noah.NoahServerRESTModel.Manufacturer>> ApiManufacturersGetManufacturersAsync();
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Privevex.Noah.NoahServerRESTModel.Manufacturer>> ApiManufacturersGetManufacturersAsync(System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiManufacturersPutManufacturerSetupsAsync(System.Collections.Generic.IEnumerable<Privevex.Noah.NoahServerRESTModel.ManufacturerSetup> setups, System.Guid connectionGuid);
        System.Threading.Tasks.Task<bool> ApiManufacturersPutManufacturerSetupsAsync(System.Collections.Generic.IEnumerable<Privevex.Noah.NoahServerRESTModel.ManufacturerSetup> setups, System.Guid connectionGuid, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Privevex.Noah.NoahServerRESTModel.ManufacturerSetup>> ApiManufacturersGetManufacturerSetupAsync(int manufacturerId, System.Collections.Generic.IEnumerable<string> keys);
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Privevex.Noah.NoahServerRESTModel.ManufacturerSetup>> ApiManufacturersGetManufacturerSetupAsync(int manufacturerId, System.Collections.Generic.IEnumerable<string> keys, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<string>> ApiManufacturersGetManufacturerSetupKeysAsync(int manufacturerId);
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<string>> ApiManufacturersGetManufacturerSetupKeysAsync(int manufacturerId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiNoahMobileAcceptAgreementAsync(Privevex.Noah.NoahServerRESTModel.AcceptDataProcessingAgreement agreement);
        System.Threading.Tasks.Task<bool> ApiNoahMobileAcceptAgreementAsync(Privevex.Noah.NoahServerRESTModel.AcceptDataProcessingAgreement agreement, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.DataProcessingAgreement> ApiNoahMobileGetAgreementAsync(Privevex.Noah.NoahServerRESTModel.DataProcessingAgreement agreement);
        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.DataProcessingAgreement> ApiNoahMobileGetAgreementAsync(Privevex.Noah.NoahServerRESTModel.DataProcessingAgreement agreement, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiNoahMobileRevokeAgreementAsync();
        System.Threading.Tasks.Task<bool> ApiNoahMobileRevokeAgreementAsync(System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Privevex.Noah.NoahServerRESTModel.MobileApp>> ApiNoahMobileGetAppsAsync();
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Privevex.Noah.NoahServerRESTModel.MobileApp>> ApiNoahMobileGetAppsAsync(System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Privevex.Noah.NoahServerRESTModel.AppPermission>> ApiNoahMobileGetAppPermissionsAsync();
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Privevex.Noah.NoahServerRESTModel.AppPermission>> ApiNoahMobileGetAppPermissionsAsync(System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiNoahMobilePutAppPermissionsAsync(Privevex.Noah.NoahServerRESTModel.Requests.PutAppPermissionsRequest permissionsRequest);
        System.Threading.Tasks.Task<bool> ApiNoahMobilePutAppPermissionsAsync(Privevex.Noah.NoahServerRESTModel.Requests.PutAppPermissionsRequest permissionsRequest, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiNoahMobileDeleteAppPermissionsAsync(Privevex.Noah.NoahServerRESTModel.Requests.DeleteAppPermissionsRequest permissionsRequest);
        System.Threading.Tasks.Task<bool> ApiNoahMobileDeleteAppPermissionsAsync(Privevex.Noah.NoahServerRESTModel.Requests.DeleteAppPermissionsRequest permissionsRequest, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.Responses.GetMobileAppPermissionsResult> ApiNoahMobileGetMobileAppPermissionsAsync(int moduleId);
        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.Responses.GetMobileAppPermissionsResult> ApiNoahMobileGetMobileAppPermissionsAsync(int moduleId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiNoahMobilePutMobileAppPermissionsAsync(int moduleId, System.Collections.Generic.IEnumerable<int> permissionIds);
        System.Threading.Tasks.Task<bool> ApiNoahMobilePutMobileAppPermissionsAsync(int moduleId, System.Collections.Generic.IEnumerable<int> permissionIds, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiNoahMobileDeleteMobileAppPermissionsAsync(int moduleId, Privevex.Noah.NoahServerRESTModel.Requests.DeleteMobileAppPermissionsRequest request);
        System.Threading.Tasks.Task<bool> ApiNoahMobileDeleteMobileAppPermissionsAsync(int moduleId, Privevex.Noah.NoahServerRESTModel.Requests.DeleteMobileAppPermissionsRequest request, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiNoahMobilePutServiceAppDataRequirementsAsync(int moduleId, Privevex.Noah.NoahServerRESTModel.AppDataRequirements requirements);
        System.Threading.Tasks.Task<bool> ApiNoahMobilePutServiceAppDataRequirementsAsync(int moduleId, Privevex.Noah.NoahServerRESTModel.AppDataRequirements requirements, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiNoahMobileIsHostNameAvailableAsync(string hostname);
        System.Threading.Tasks.Task<bool> ApiNoahMobileIsHostNameAvailableAsync(string hostname, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<string>> ApiNoahMobileGetNamesForRemoteHostAsync();
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<string>> ApiNoahMobileGetNamesForRemoteHostAsync(System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiNoahMobileAddNameToRemoteHostAsync(Privevex.Noah.NoahServerRESTModel.Requests.AddNameToRemoteHostRequest request);
        System.Threading.Tasks.Task<bool> ApiNoahMobileAddNameToRemoteHostAsync(Privevex.Noah.NoahServerRESTModel.Requests.AddNameToRemoteHostRequest request, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiNoahMobileDeleteNameForRemoteHostAsync(Privevex.Noah.NoahServerRESTModel.Requests.DeleteNameForRemoteHostRequest request);
        System.Threading.Tasks.Task<bool> ApiNoahMobileDeleteNameForRemoteHostAsync(Privevex.Noah.NoahServerRESTModel.Requests.DeleteNameForRemoteHostRequest request, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<string>> ApiNoahMobileClaimRemoteHostNamesAsync(string ownershipKey);
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<string>> ApiNoahMobileClaimRemoteHostNamesAsync(string ownershipKey, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiNoahMobilePutAppsAcceptStatesAsync(System.Collections.Generic.IEnumerable<Privevex.Noah.NoahServerRESTModel.AppAcceptState> appsAcceptStates);
        System.Threading.Tasks.Task<bool> ApiNoahMobilePutAppsAcceptStatesAsync(System.Collections.Generic.IEnumerable<Privevex.Noah.NoahServerRESTModel.AppAcceptState> appsAcceptStates, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiNoahMobileRestartMobileServicesAsync(bool internetService, bool localService);
        System.Threading.Tasks.Task<bool> ApiNoahMobileRestartMobileServicesAsync(bool internetService, bool localService, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.Responses.GetMobileServiceStatesResponse> ApiNoahMobileGetServicesStatesAsync();
        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.Responses.GetMobileServiceStatesResponse> ApiNoahMobileGetServicesStatesAsync(System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiNoahMobilePutServicesStatesAsync(bool? runInternetService, bool? runLocalService);
        System.Threading.Tasks.Task<bool> ApiNoahMobilePutServicesStatesAsync(bool? runInternetService, bool? runLocalService, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.Patient> ApiPatientsGetPatientAsync(int patientId);
        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.Patient> ApiPatientsGetPatientAsync(int patientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.Patient> ApiPatientsGetPatientByGuidAsync(System.Guid patientGuid);
        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.Patient> ApiPatientsGetPatientByGuidAsync(System.Guid patientGuid, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<int>> ApiPatientsGetPatientsByIdentificationAsync(string identification, int manufacturerId);
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<int>> ApiPatientsGetPatientsByIdentificationAsync(string identification, int manufacturerId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.Patient> ApiPatientsPostPatientAsync(Privevex.Noah.NoahServerRESTModel.Patient patient);
        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.Patient> ApiPatientsPostPatientAsync(Privevex.Noah.NoahServerRESTModel.Patient patient, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiPatientsPutSelectPatientAsync(int patientId, System.Guid connectionGuid);
        System.Threading.Tasks.Task<bool> ApiPatientsPutSelectPatientAsync(int patientId, System.Guid connectionGuid, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiPatientsPutPatientIdentificationAsync(int patientId, Privevex.Noah.NoahServerRESTModel.Requests.UpdatePatientIdentification patientIdentification);
        System.Threading.Tasks.Task<bool> ApiPatientsPutPatientIdentificationAsync(int patientId, Privevex.Noah.NoahServerRESTModel.Requests.UpdatePatientIdentification patientIdentification, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiPatientsDeletePatientIdentificationAsync(int patientId, Privevex.Noah.NoahServerRESTModel.Requests.DeletePatientIdentification patientIdentification);
        System.Threading.Tasks.Task<bool> ApiPatientsDeletePatientIdentificationAsync(int patientId, Privevex.Noah.NoahServerRESTModel.Requests.DeletePatientIdentification patientIdentification, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Privevex.Noah.NoahServerRESTModel.Session>> ApiPatientsGetPatientSessionsAsync(int patientId);
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Privevex.Noah.NoahServerRESTModel.Session>> ApiPatientsGetPatientSessionsAsync(int patientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<string> ApiPatientsPostSessionAsync(int patientId, string session, System.Guid connectionGuid);
        System.Threading.Tasks.Task<string> ApiPatientsPostSessionAsync(int patientId, string session, System.Guid connectionGuid, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<string> ApiPatientsGetPatientSetupAsync(int patientId, int moduleId);
        System.Threading.Tasks.Task<string> ApiPatientsGetPatientSetupAsync(int patientId, int moduleId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiPatientsPutPatientSetupAsync(int patientId, int moduleId, Privevex.Noah.NoahServerRESTModel.Requests.UpdatePatientSetup setupRequest);
        System.Threading.Tasks.Task<bool> ApiPatientsPutPatientSetupAsync(int patientId, int moduleId, Privevex.Noah.NoahServerRESTModel.Requests.UpdatePatientSetup setupRequest, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Privevex.Noah.NoahServerRESTModel.PatientSetup>> ApiPatientsGetPatientSetupsByModuleIdAsync(int moduleId);
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Privevex.Noah.NoahServerRESTModel.PatientSetup>> ApiPatientsGetPatientSetupsByModuleIdAsync(int moduleId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Privevex.Noah.NoahServerRESTModel.PatientSetup>> ApiPatientsGetPatientSetupsAsync(int patientId, int moduleId);
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Privevex.Noah.NoahServerRESTModel.PatientSetup>> ApiPatientsGetPatientSetupsAsync(int patientId, int moduleId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiPatientsDeletePatientSetupAsync(int patientId, int moduleId);
        System.Threading.Tasks.Task<bool> ApiPatientsDeletePatientSetupAsync(int patientId, int moduleId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.Responses.PutLockPatientResponse> ApiPatientsPutLockAsync(int patientId, int userId, System.Guid connectionGuid);
        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.Responses.PutLockPatientResponse> ApiPatientsPutLockAsync(int patientId, int userId, System.Guid connectionGuid, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiPatientsPutUnlockAsync(int patientId, System.Guid connectionGuid);
        System.Threading.Tasks.Task<bool> ApiPatientsPutUnlockAsync(int patientId, System.Guid connectionGuid, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.Responses.PutLockPatientResponse> ApiPatientsPutUnlockLockAsync(int patientId, System.Guid oldConnectionGuid, int userId, System.Guid connectionGuid);
        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.Responses.PutLockPatientResponse> ApiPatientsPutUnlockLockAsync(int patientId, System.Guid oldConnectionGuid, int userId, System.Guid connectionGuid, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiPatientsUnlockAllAsync();
        System.Threading.Tasks.Task<bool> ApiPatientsUnlockAllAsync(System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiPatientsPostPatientUpdatedEventAsync(int patientId, int cookie);
        System.Threading.Tasks.Task<bool> ApiPatientsPostPatientUpdatedEventAsync(int patientId, int cookie, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<string> ApiServerGetRootCertificatePublicKeyAsync();
        System.Threading.Tasks.Task<string> ApiServerGetRootCertificatePublicKeyAsync(System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<string> ApiServerGetInitializedStateAsync();
        System.Threading.Tasks.Task<string> ApiServerGetInitializedStateAsync(System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<string> ApiServerGetStartupResultAsync();
        System.Threading.Tasks.Task<string> ApiServerGetStartupResultAsync(System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.LicenseInfo> ApiServerGetLicenseInfoAsync();
        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.LicenseInfo> ApiServerGetLicenseInfoAsync(System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiServerPostObtainLicenseAsync();
        System.Threading.Tasks.Task<bool> ApiServerPostObtainLicenseAsync(System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.Responses.GetServerLockResponse> ApiServerGetIsServerLockedAsync();
        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.Responses.GetServerLockResponse> ApiServerGetIsServerLockedAsync(System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiServerPostLockedAsync(bool locked, string lockReason);
        System.Threading.Tasks.Task<bool> ApiServerPostLockedAsync(bool locked, string lockReason, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiServerPutConnectAsync(string clientIP, string computerName, int userId, string userName, bool enableUserLimit, int remoteProcessId, System.Guid connectionGuid, string clientVersion);
        System.Threading.Tasks.Task<bool> ApiServerPutConnectAsync(string clientIP, string computerName, int userId, string userName, bool enableUserLimit, int remoteProcessId, System.Guid connectionGuid, string clientVersion, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiServerPutDisconnectAsync();
        System.Threading.Tasks.Task<bool> ApiServerPutDisconnectAsync(System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.ServerVersion> ApiServerGetServerVersionAsync();
        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.ServerVersion> ApiServerGetServerVersionAsync(System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiServerPutPingAsync(System.Guid connectionGuid);
        System.Threading.Tasks.Task<bool> ApiServerPutPingAsync(System.Guid connectionGuid, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.ServerProperties> ApiServerGetServerPropertiesAsync();
        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.ServerProperties> ApiServerGetServerPropertiesAsync(System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<string> ApiServerHandleNoahEngineDataObjectAsync(string noahEngineDataObject);
        System.Threading.Tasks.Task<string> ApiServerHandleNoahEngineDataObjectAsync(string noahEngineDataObject, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<string> ApiServerHandleNoahDataObjectWrapperAsync(string noahDataObjectWrapper, System.Guid connectionGuid);
        System.Threading.Tasks.Task<string> ApiServerHandleNoahDataObjectWrapperAsync(string noahDataObjectWrapper, System.Guid connectionGuid, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<string> ApiServerHandleNoahDataObjectWrapperInDbAsync(string noahDataObjectWrapper, System.Guid connectionGuid);
        System.Threading.Tasks.Task<string> ApiServerHandleNoahDataObjectWrapperInDbAsync(string noahDataObjectWrapper, System.Guid connectionGuid, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Privevex.Noah.NoahServerRESTModel.ActionCategory>> ApiServerGetActionCategoriesAsync();
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Privevex.Noah.NoahServerRESTModel.ActionCategory>> ApiServerGetActionCategoriesAsync(System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Privevex.Noah.NoahServerRESTModel.ModuleCategory>> ApiServerGetModuleCategoriesAsync();
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Privevex.Noah.NoahServerRESTModel.ModuleCategory>> ApiServerGetModuleCategoriesAsync(System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Privevex.Noah.NoahServerRESTModel.Protocol>> ApiServerGetProtocolsAsync();
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Privevex.Noah.NoahServerRESTModel.Protocol>> ApiServerGetProtocolsAsync(System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Privevex.Noah.NoahServerRESTModel.DataType>> ApiServerGetDataTypesAsync();
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Privevex.Noah.NoahServerRESTModel.DataType>> ApiServerGetDataTypesAsync(System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<int> ApiServerGetGlobobVersionAsync();
        System.Threading.Tasks.Task<int> ApiServerGetGlobobVersionAsync(System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.DateTime> ApiServerGetServerTimeAsync();
        System.Threading.Tasks.Task<System.DateTime> ApiServerGetServerTimeAsync(System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<int> ApiServerGetConnectedClientsCountAsync();
        System.Threading.Tasks.Task<int> ApiServerGetConnectedClientsCountAsync(System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Privevex.Noah.NoahServerRESTModel.ConnectedClientInfo>> ApiServerGetConnectedClientsInfoAsync();
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Privevex.Noah.NoahServerRESTModel.ConnectedClientInfo>> ApiServerGetConnectedClientsInfoAsync(System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiServerPostGlobalObjectsStorageAsync(string file);
        System.Threading.Tasks.Task<bool> ApiServerPostGlobalObjectsStorageAsync(string file, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiServerSendEventAllClientsAsync(Privevex.Noah.NoahServerRESTModel.EventType eventType, string param4);
        System.Threading.Tasks.Task<bool> ApiServerSendEventAllClientsAsync(Privevex.Noah.NoahServerRESTModel.EventType eventType, string param4, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiServerPutSchemaValidationFilesAsync(string zipFile);
        System.Threading.Tasks.Task<bool> ApiServerPutSchemaValidationFilesAsync(string zipFile, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<string> ApiServerGetDatabaseInterfacePathAsync();
        System.Threading.Tasks.Task<string> ApiServerGetDatabaseInterfacePathAsync(System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<string> ApiServerDataAccessNoLoginAsync(string obj);
        System.Threading.Tasks.Task<string> ApiServerDataAccessNoLoginAsync(string obj, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiServerRESTCommEnabledAsync();
        System.Threading.Tasks.Task<bool> ApiServerRESTCommEnabledAsync(System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.Session> ApiSessionsGetSessionAsync(int sessionId);
        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.Session> ApiSessionsGetSessionAsync(int sessionId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiSessionsDelSessionAsync(int sessionId, int cookie, System.Guid connectionGuid);
        System.Threading.Tasks.Task<bool> ApiSessionsDelSessionAsync(int sessionId, int cookie, System.Guid connectionGuid, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Privevex.Noah.NoahServerRESTModel.Action>> ApiSessionsGetActionsAsync(int sessionId);
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Privevex.Noah.NoahServerRESTModel.Action>> ApiSessionsGetActionsAsync(int sessionId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<string> ApiSettingsGetGlobalClientSettingsAsync(string key);
        System.Threading.Tasks.Task<string> ApiSettingsGetGlobalClientSettingsAsync(string key, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiSettingsPutGlobalClientSettingsAsync(string key, string value);
        System.Threading.Tasks.Task<bool> ApiSettingsPutGlobalClientSettingsAsync(string key, string value, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiSettingsDelGlobalClientSettingsAsync(string key);
        System.Threading.Tasks.Task<bool> ApiSettingsDelGlobalClientSettingsAsync(string key, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.ClientRemotingConfig> ApiSettingsGetClientRemotingCnfAsync();
        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.ClientRemotingConfig> ApiSettingsGetClientRemotingCnfAsync(System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiSettingsGetEnableMobileAppEditPatientsAsync();
        System.Threading.Tasks.Task<bool> ApiSettingsGetEnableMobileAppEditPatientsAsync(System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiSettingsPutEnableMobileAppEditPatientsAsync(Privevex.Noah.NoahServerRESTModel.Requests.UpdateEnableMobileAppEditPatients updateRequest);
        System.Threading.Tasks.Task<bool> ApiSettingsPutEnableMobileAppEditPatientsAsync(Privevex.Noah.NoahServerRESTModel.Requests.UpdateEnableMobileAppEditPatients updateRequest, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiSettingsGetEnableHIPAALogAsync();
        System.Threading.Tasks.Task<bool> ApiSettingsGetEnableHIPAALogAsync(System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiSettingsPutEnableHIPAALogAsync(Privevex.Noah.NoahServerRESTModel.Requests.EnableHIPAALog updateRequest, System.Guid connectionGuid);
        System.Threading.Tasks.Task<bool> ApiSettingsPutEnableHIPAALogAsync(Privevex.Noah.NoahServerRESTModel.Requests.EnableHIPAALog updateRequest, System.Guid connectionGuid, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<string> ApiSettingsGetHIPAALogArchivedPathAsync();
        System.Threading.Tasks.Task<string> ApiSettingsGetHIPAALogArchivedPathAsync(System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiSettingsPutHIPAALogArchivedPathAsync(string path);
        System.Threading.Tasks.Task<bool> ApiSettingsPutHIPAALogArchivedPathAsync(string path, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.MobileCnf> ApiSettingsGetMobileCnfAsync();
        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.MobileCnf> ApiSettingsGetMobileCnfAsync(System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiSettingsPutMobileCnfAsync(Privevex.Noah.NoahServerRESTModel.MobileCnf config);
        System.Threading.Tasks.Task<bool> ApiSettingsPutMobileCnfAsync(Privevex.Noah.NoahServerRESTModel.MobileCnf config, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiSettingsPutEmailAsync(string email);
        System.Threading.Tasks.Task<bool> ApiSettingsPutEmailAsync(string email, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<string> ApiSettingsGetPreferenceAsync(int preferenceId);
        System.Threading.Tasks.Task<string> ApiSettingsGetPreferenceAsync(int preferenceId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiSettingsPutPreferenceAsync(int preferenceId, int cookie, bool allowUpdate, string preferenceValue);
        System.Threading.Tasks.Task<bool> ApiSettingsPutPreferenceAsync(int preferenceId, int cookie, bool allowUpdate, string preferenceValue, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiSettingsGetBroadcastEnabledAsync();
        System.Threading.Tasks.Task<bool> ApiSettingsGetBroadcastEnabledAsync(System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiSettingsPutBroadcastEnabledAsync(bool enabled);
        System.Threading.Tasks.Task<bool> ApiSettingsPutBroadcastEnabledAsync(bool enabled, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.User> ApiUsersGetUserAsync(int userId);
        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.User> ApiUsersGetUserAsync(int userId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.User> ApiUsersGetUserByLoginNameAsync(string loginName);
        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.User> ApiUsersGetUserByLoginNameAsync(string loginName, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiUsersPutSelectUserAsync(int userId, System.Guid connectionGuid);
        System.Threading.Tasks.Task<bool> ApiUsersPutSelectUserAsync(int userId, System.Guid connectionGuid, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<string> ApiUsersGetUserSetupAsync(int userId, int moduleId);
        System.Threading.Tasks.Task<string> ApiUsersGetUserSetupAsync(int userId, int moduleId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiUsersPutUserSetupAsync(int userId, int moduleId, Privevex.Noah.NoahServerRESTModel.Requests.UpdateUserSetup userSetup, System.Guid connectionGuid);
        System.Threading.Tasks.Task<bool> ApiUsersPutUserSetupAsync(int userId, int moduleId, Privevex.Noah.NoahServerRESTModel.Requests.UpdateUserSetup userSetup, System.Guid connectionGuid, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiUsersDeleteUserSetupAsync(int userId, int cookie, int moduleId);
        System.Threading.Tasks.Task<bool> ApiUsersDeleteUserSetupAsync(int userId, int cookie, int moduleId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<bool> ApiUsersPostUserUpdatedEventAsync(int userId, int cookie);
        System.Threading.Tasks.Task<bool> ApiUsersPostUserUpdatedEventAsync(int userId, int cookie, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.Responses.ValidateUserResponse> ApiUsersPostValidateLoginAsync(string userName, string passwordObjAsString);
        System.Threading.Tasks.Task<Privevex.Noah.NoahServerRESTModel.Responses.ValidateUserResponse> ApiUsersPostValidateLoginAsync(string userName, string passwordObjAsString, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<string> ApiUsersPostRefeshTokenAsync();
        System.Threading.Tasks.Task<string> ApiUsersPostRefeshTokenAsync(System.Threading.CancellationToken cancellationToken);
    }
}
