using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows;

namespace BusinessSystemExternalControlsLibrary
{
    /// <summary>
    /// The state of the patient views the windows bind to: which view is checked, panel sizes and
    /// expanders, modes and what the user may do. IsViewChanged tells whether one of the settings
    /// kept per user (expanders, view, show all patients) changed.
    /// </summary>
    public class ViewProperties : ViewModelBase
    {
        private bool _canDeletePatient, _canEditPatient, _canMergePatients, _canOpenDashboard;
        private bool _isAdvancedSearchEnabled, _isBusinessSystemMode, _isPatientManagerMode, _isImportLaunchMode;
        private bool _isImportEnabled, _isExportEnabled, _isProcessing, _isWELVOLIAEnabled, _isViewChanged;
        private bool _isCheckedMixedView, _isCheckedListView, _isCheckedDetailView, _isCheckedNormalListView, _isCheckedCompactListView;
        private bool _isCommentsControlExpanded, _isContactInfoControlExpanded, _isDevicesControlExpanded, _isShowAllPatientsChecked;
        private GridLength _commentBoxControlHeight, _contactInfoControlHeight, _devicesControlHeight, _contentAreaColumnWidth, _patientListColumnWidth;
        private Visibility _isContentAreaVisible, _isGrayOutLayerVisible, _isWelcomeScreenVisible;
        private string _fileNameToImport;
        private double _startPageWidth;
        private Rect _restoreBounds;
        private WindowState _winState;

        public bool CanDeletePatient { get { return _canDeletePatient; } set { SetPropertyValue(ref _canDeletePatient, value, () => CanDeletePatient); } }
        public bool CanEditPatient { get { return _canEditPatient; } set { SetPropertyValue(ref _canEditPatient, value, () => CanEditPatient); } }
        public bool CanMergePatients { get { return _canMergePatients; } set { SetPropertyValue(ref _canMergePatients, value, () => CanMergePatients); } }
        public bool CanOpenDashboard { get { return _canOpenDashboard; } set { SetPropertyValue(ref _canOpenDashboard, value, () => CanOpenDashboard); } }
        public bool IsAdvancedSearchEnabled { get { return _isAdvancedSearchEnabled; } set { SetPropertyValue(ref _isAdvancedSearchEnabled, value, () => IsAdvancedSearchEnabled); } }
        public bool IsBusinessSystemMode { get { return _isBusinessSystemMode; } set { SetPropertyValue(ref _isBusinessSystemMode, value, () => IsBusinessSystemMode); } }
        public bool IsPatientManagerMode { get { return _isPatientManagerMode; } set { SetPropertyValue(ref _isPatientManagerMode, value, () => IsPatientManagerMode); } }
        public bool IsImportLaunchMode { get { return _isImportLaunchMode; } set { SetPropertyValue(ref _isImportLaunchMode, value, () => IsImportLaunchMode); } }
        public bool IsImportEnabled { get { return _isImportEnabled; } set { SetPropertyValue(ref _isImportEnabled, value, () => IsImportEnabled); } }
        public bool IsExportEnabled { get { return _isExportEnabled; } set { SetPropertyValue(ref _isExportEnabled, value, () => IsExportEnabled); } }
        public bool IsProcessing { get { return _isProcessing; } set { SetPropertyValue(ref _isProcessing, value, () => IsProcessing); } }
        public bool IsWELVOLIAEnabled { get { return _isWELVOLIAEnabled; } set { SetPropertyValue(ref _isWELVOLIAEnabled, value, () => IsWELVOLIAEnabled); } }
        public bool IsViewChanged { get { return _isViewChanged; } set { SetPropertyValue(ref _isViewChanged, value, () => IsViewChanged); } }
        public bool IsCheckedMixedView { get { return _isCheckedMixedView; } set { SetPropertyValue(ref _isCheckedMixedView, value, () => IsCheckedMixedView); } }
        public bool IsCheckedNormalListView { get { return _isCheckedNormalListView; } set { SetPropertyValue(ref _isCheckedNormalListView, value, () => IsCheckedNormalListView); } }
        public bool IsCheckedCompactListView { get { return _isCheckedCompactListView; } set { SetPropertyValue(ref _isCheckedCompactListView, value, () => IsCheckedCompactListView); } }
        public bool IsCheckedListView { get { return _isCheckedListView; } set { SetSaved(ref _isCheckedListView, value, () => IsCheckedListView); } }
        public bool IsCheckedDetailView { get { return _isCheckedDetailView; } set { SetSaved(ref _isCheckedDetailView, value, () => IsCheckedDetailView); } }
        public bool IsCommentsControlExpanded { get { return _isCommentsControlExpanded; } set { SetSaved(ref _isCommentsControlExpanded, value, () => IsCommentsControlExpanded); } }
        public bool IsContactInfoControlExpanded { get { return _isContactInfoControlExpanded; } set { SetSaved(ref _isContactInfoControlExpanded, value, () => IsContactInfoControlExpanded); } }
        public bool IsDevicesControlExpanded { get { return _isDevicesControlExpanded; } set { SetSaved(ref _isDevicesControlExpanded, value, () => IsDevicesControlExpanded); } }
        public bool IsShowAllPatientsChecked { get { return _isShowAllPatientsChecked; } set { SetSaved(ref _isShowAllPatientsChecked, value, () => IsShowAllPatientsChecked); } }
        public GridLength CommentBoxControlHeight { get { return _commentBoxControlHeight; } set { SetPropertyValue(ref _commentBoxControlHeight, value, () => CommentBoxControlHeight); } }
        public GridLength ContactInfoControlHeight { get { return _contactInfoControlHeight; } set { SetPropertyValue(ref _contactInfoControlHeight, value, () => ContactInfoControlHeight); } }
        public GridLength DevicesControlHeight { get { return _devicesControlHeight; } set { SetPropertyValue(ref _devicesControlHeight, value, () => DevicesControlHeight); } }
        public GridLength ContentAreaColumnWidth { get { return _contentAreaColumnWidth; } set { SetPropertyValue(ref _contentAreaColumnWidth, value, () => ContentAreaColumnWidth); } }
        public GridLength PatientListColumnWidth { get { return _patientListColumnWidth; } set { SetPropertyValue(ref _patientListColumnWidth, value, () => PatientListColumnWidth); } }
        public Visibility IsContentAreaVisible { get { return _isContentAreaVisible; } set { SetPropertyValue(ref _isContentAreaVisible, value, () => IsContentAreaVisible); } }
        public Visibility IsGrayOutLayerVisible { get { return _isGrayOutLayerVisible; } set { SetPropertyValue(ref _isGrayOutLayerVisible, value, () => IsGrayOutLayerVisible); } }
        public Visibility IsWelcomeScreenVisible { get { return _isWelcomeScreenVisible; } set { SetPropertyValue(ref _isWelcomeScreenVisible, value, () => IsWelcomeScreenVisible); } }
        public string FileNameToImport { get { return _fileNameToImport; } set { SetPropertyValue(ref _fileNameToImport, value, () => FileNameToImport); } }
        public double StartPageWidth { get { return _startPageWidth; } set { SetPropertyValue(ref _startPageWidth, value, () => StartPageWidth); } }
        public Rect RestoreBounds { get { return _restoreBounds; } set { SetPropertyValue(ref _restoreBounds, value, () => RestoreBounds); } }
        public WindowState WinState { get { return _winState; } set { SetPropertyValue(ref _winState, value, () => WinState); } }

        private void SetSaved<T>(ref T field, T value, Expression<Func<T>> property)
        {
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                IsViewChanged = true;
            }
            SetPropertyValue(ref field, value, property);
        }
    }
}
