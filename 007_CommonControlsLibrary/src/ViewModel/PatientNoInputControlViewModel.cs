/*
 * A dialog view model that lets the user enter a patient number for one patient, asks the business
 * API whether another patient already holds that number, and then either stores the number on the
 * patient and closes the window or raises an error flag. The constructor builds a one-line display
 * text from the patient's fields. The OK and Cancel commands are created once, on first use, and
 * both receive the dialog window as their parameter so they can close it.
 */
using System;
using System.Windows;
using System.Windows.Input;

using BusinessSystemExternalControlsLibrary;

using Privevex.Noah.BusinessAPI;

using log4net;

using NoahSystemCS_SharedLib;
using System.Threading;

namespace CommonControlsLibrary.ViewModel
{
    public class PatientNoInputControlViewModel : ViewModelBase
    {
        string _patientNo;
        BusinessAPI _businessApi;
        bool _isErrorVisible;

        /// <summary>
        /// Patient passed in by the caller; OnOkCommand writes the accepted number straight onto
        /// this object, so the caller sees the change without a return value.
        /// </summary>
        Noah4Patient _patient;
        string _PatientInfo;

        ICommand _okCommand;
        ICommand _cancelButtonCommand;

        public string PatientNo
        {
            get { return _patientNo; }
            set
            {
                if (_patientNo != value)
                {

                    _patientNo = value;

                    OnPropertyChanged("PatientNo");
                }
            }
        }

        public bool IsErrorVisible
        {
            get { return _isErrorVisible; }
            set
            {
                if (_isErrorVisible != value)
                {

                    _isErrorVisible = value;

                    OnPropertyChanged("IsErrorVisible");
                }
            }
        }

        public string PatientInfo
        {
            get { return _PatientInfo; }
            set
            {
                if (_PatientInfo != value)
                {

                    _PatientInfo = value;

                    OnPropertyChanged("PatientInfo");
                }
            }
        }

        #region COMMANDS

        public ICommand OkCommand
        {
            get
            {
                if (_okCommand == null) _okCommand = new DelegateCommand<object>(OnOkCommand);
                return _okCommand;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                if (_cancelButtonCommand == null) _cancelButtonCommand = new DelegateCommand<object>(OnCancelCommand);
                return _cancelButtonCommand;
            }
        }

        #endregion

        public PatientNoInputControlViewModel(BusinessAPI businessApi, Noah4Patient patient)
        {
            _businessApi = businessApi;
            _patient = patient;

            IsErrorVisible = false;

            if (_patient != null)
            {
                // With an empty SSNumber both the separator and the number come out empty, and a
                // birth date of DateTime.MinValue leaves the parentheses as "()".
                PatientInfo = string.Format("{0}, {1} ({2}) - ({3}) {4} {5}",
                    _patient.LastName,
                    _patient.FirstName,
                    _patient.Title,
                    DateOfBirthConverter(_patient.BirthDate),
                    string.IsNullOrWhiteSpace(_patient.SSNumber) ? "" : " - ", _patient.SSNumber);
            }
        }

        private string DateOfBirthConverter(DateTime dob)
        {
            // DateTime.MinValue is treated as an unknown birth date and shown as nothing.
            if (dob == DateTime.MinValue)
            {
                return "";
            }
            else
            {
                // "d" is the short date pattern of the current thread's culture, so the same date
                // prints differently per locale.
                return dob.ToString("d", Thread.CurrentThread.CurrentCulture);
            }
        }

        #region NOAH SYSTEM COMMANDS

        /// <summary>
        /// This method handles the Noah 4 system command
        /// </summary>
        private object DatabaseCommandHandler(object cmd)
        {
            if (_businessApi != null)
            {
                object tempobj = cmd;
                // The command goes in by ref and comes back replaced by the API's result, which is
                // returned to the caller.
                _businessApi.HandleNoahDataWrapper(ref tempobj);

                return tempobj;
            }
            return null;
        }

        #endregion

        private void OnOkCommand(object obj)
        {
            try
            {

                // Blank input is ignored and the dialog stays open without showing the error.
                if (string.IsNullOrWhiteSpace(PatientNo))
                {
                    return;
                }

                object noah4PatientIdObj = DatabaseCommandHandler(new Noah4SystemCommand
                {
                    Command = Noah4SystemCommandEnum.CheckUniquepatientNo,
                    Data = PatientNo
                });

                int noah4PatientId = (int)noah4PatientIdObj;

                // A result of 0, or the ID of this same patient, is accepted; any other ID means
                // the number belongs to someone else.
                if (noah4PatientId == 0 || noah4PatientId == _patient.ID)
                {
                    _patient.PatientNo = PatientNo;

                    CloseWindow(obj);
                }
                else
                {
                    // The dialog stays open so the user can type another number.
                    IsErrorVisible = true;
                }
            }
            catch (Exception e)
            {
                // Any failure, including an unboxing error on the lookup result, is logged and
                // swallowed, leaving the dialog open.
                ILog log = LogManager.GetLogger(this.GetType());
                log.ErrorFormat("CommonControlsLibrary.ViewModel.PatientNoInputControlViewModel.OnOkCommand() " + e);
            }
        }

        private void OnCancelCommand(object obj)
        {
            CloseWindow(obj);
        }

        private void CloseWindow(object obj)
        {
            // Both OK and Cancel set DialogResult to false, which closes the modal window; whether
            // a number was stored shows only on the patient object.
            Window win = obj as Window;
            win.DialogResult = false;
        }
    }
}
