/*
 * Copies the current patient's number, full name and birth date from a business API object once,
 * at construction. It exposes them, with an export-button enabled flag, as change-notifying
 * properties for binding. Later changes to the current patient show only if the properties are set
 * again. Database commands can be routed through the same API object.
 */
using BusinessSystemExternalControlsLibrary;
using Privevex.Noah.Common;
using NoahSystemCS_SharedLib;
using System;

namespace PatientManagerControlsLibrary.ViewModel
{
    public class ManuelWebExportCustomDataViewModel : ViewModelBase
    {
        internal Privevex.Noah.BusinessAPI.BusinessAPI _businessServer;

        private string _PatientNo;
        private string _PatientName;
        private string _DateOfBirth;
        private bool _IsSignAndExportButtonEnabled;

        /// <summary>
        /// Boxes the command into an object so it can be passed by reference. The API call may
        /// replace it, and the possibly replaced object is returned. With no API object the result
        /// is null.
        /// </summary>
        internal Object DatabaseCommandHandler(Noah4SystemCommand cmd)
        {
            if(_businessServer != null)
            {
                Object obj = cmd;

                _businessServer.HandleNoahDataWrapper(ref obj);
                return obj;
            }
            return null;
        }

        public ManuelWebExportCustomDataViewModel(Privevex.Noah.BusinessAPI.BusinessAPI businessServer)
        {
            _businessServer = businessServer;
            _PatientNo = _businessServer.CurrentPatient.PatientNo;
            // Null name parts become empty, so a patient with only a last name yields a leading
            // space, e.g. " Smith".
            _PatientName = $"{_businessServer.CurrentPatient.FirstName ?? ""} {_businessServer.CurrentPatient.LastName ?? ""}";
            // DateTime.MinValue marks an unknown birth date and is shown as an empty string
            // instead of a formatted date.
            _DateOfBirth = _businessServer.CurrentPatient.BirthDate == DateTime.MinValue ? "" : _businessServer.CurrentPatient.BirthDate.ToShortDateString();
            _IsSignAndExportButtonEnabled = true;
        }

        public string PatientNo
        {
            get { return _PatientNo; }
            set
            {
                if(_PatientNo != value)
                {
                    _PatientNo = value;
                    OnPropertyChanged("PatientNo");
                }
            }
        }

        public string PatientName
        {
            get { return _PatientName; }
            set
            {
                if(_PatientName != value)
                {
                    _PatientName = value;
                    OnPropertyChanged("PatientName");
                }
            }
        }

        public string DateOfBirth
        {
            get { return _DateOfBirth; }
            set
            {
                if(_DateOfBirth != value)
                {
                    _DateOfBirth = value;
                    OnPropertyChanged("DateOfBirth");
                }
            }
        }

        public bool IsSignAndExportButtonEnabled
        {
            get { return _IsSignAndExportButtonEnabled; }
            set
            {
                if(_IsSignAndExportButtonEnabled != value)
                {
                    _IsSignAndExportButtonEnabled = value;
                    OnPropertyChanged("IsSignAndExportButtonEnabled");
                }
            }
        }
    }
}
