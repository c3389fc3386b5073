/*
 * Holds the radio-button state for the patient-numbering mode and the edit-old-actions setting,
 * and reads and writes the numbering mode through database commands. updateRadioButton copies the
 * stored values into the properties, getDBValue reads the stored mode (true means automatic), and
 * changepatientNumbering writes it. The control keeps the two numbering flags opposite through
 * updateRadioButton, while the Yes/No edit properties share one field.
 */
using BusinessSystemExternalControlsLibrary;
using Privevex.Noah.BusinessAPI;
using NoahSystemCS_SharedLib;
using System;
using System.Windows.Forms;

namespace NoahServerAdministration.ViewModel
{
    internal class PNViewModel : ViewModelBase
    {
        private BusinessAPI _businessAPI;
        private bool _patientNumberingAutoSelected;
        private bool _patientNumberingManuallySelected;
        private bool _allowEditAction;

        /// <summary>
        /// Unlike the control's version, this throws ApplicationException when no API was supplied
        /// instead of returning null.
        /// </summary>
        private object DatabaseCommandHandler(object cmd)
        {
            if (_businessAPI != null)
            {
                object c = cmd;
                _businessAPI.HandleNoahDataWrapper(ref c);
                return c;
            }

            throw new ApplicationException("BusinessAPI object not set in PatientManager");
        }
        public PNViewModel(BusinessAPI ba)
        {
            _businessAPI = ba;
        }

        public bool PatientNumberingAutoSelected { 
            get 
            { return _patientNumberingAutoSelected; } 
            set 
            { 
                if (_patientNumberingAutoSelected != value)
                {
                    _patientNumberingAutoSelected = value;
                    OnPropertyChanged("PatientNumberingAutoSelected");
                }
            } 
        }

        public bool PatientNumberingManuallySelected
        {
            get 
            { return _patientNumberingManuallySelected; }
            set 
            {
                if (_patientNumberingManuallySelected != value)
                {
                    _patientNumberingManuallySelected = value;
                    OnPropertyChanged("PatientNumberingManuallySelected");
                }
            }
        }

        /// <summary>
        /// AllowEditActionYes and AllowEditActionNo share _allowEditAction. Both change
        /// notifications are raised so that both bound radios refresh together.
        /// </summary>
        public bool AllowEditActionYes
        {
            get
            { 
                return _allowEditAction; 
            }
            set
            {
                if (_allowEditAction != value)
                {
                    _allowEditAction = value;
                    OnPropertyChanged("AllowEditActionYes");
                    OnPropertyChanged("AllowEditActionNo");
                }
            }
        }

        public bool AllowEditActionNo
        {
            get
            {
                return !_allowEditAction;
            }
            // The field is flipped only when No is set to the value the field already holds. For
            // example, with the field true, setting No to true stores false; setting No to false
            // leaves it unchanged.
            set
            {
                if (_allowEditAction == value)
                {
                    _allowEditAction = !value;
                    OnPropertyChanged("AllowEditActionYes");
                    OnPropertyChanged("AllowEditActionNo");
                }
            }
        }

        /// <summary>
        /// Sets Auto when GetPatientNumbering returns true, otherwise Manual, always as an opposite
        /// pair, then mirrors EditOldActionsAllowed into AllowEditActionYes, which also updates
        /// AllowEditActionNo.
        /// </summary>
        public void updateRadioButton()
        {
            if ((bool)DatabaseCommandHandler(new Noah4SystemCommand
                                                   {
                                                       Command = Noah4SystemCommandEnum.GetPatientNumbering
                                                   }))
            {
                PatientNumberingAutoSelected = true;
                PatientNumberingManuallySelected = false;
            }

            else if (!(bool)DatabaseCommandHandler(new Noah4SystemCommand
                                                         {
                                                             Command = Noah4SystemCommandEnum.GetPatientNumbering
                                                         }))
            {
                PatientNumberingManuallySelected = true;
                PatientNumberingAutoSelected = false;
            }
            else
            {
                MessageBox.Show("Error");
            }

            if (_businessAPI.EditOldActionsAllowed)
            {
                AllowEditActionYes = true;
            }
            else
            {
                AllowEditActionYes = false;
            }
        }

        /// <summary>
        /// The result is unboxed straight to bool, so the command must return a boxed bool.
        /// </summary>
        public bool getDBValue()
        {
           return (bool)DatabaseCommandHandler(new Noah4SystemCommand
                                                   {
                                                        Command = Noah4SystemCommandEnum.GetPatientNumbering
                                                   });
        }

        /// <summary>
        /// True stores automatic numbering and false stores manual, matching what getDBValue reads
        /// back.
        /// </summary>
        public void changepatientNumbering(bool value)
        {
            if (value)
            {
                DatabaseCommandHandler(new Noah4SystemCommand
                                           {
                                                Command = Noah4SystemCommandEnum.PutPatientNumbering,
                                                Data = true
                                           });
            }
            else
            {
                DatabaseCommandHandler(new Noah4SystemCommand
                                           {
                                                Command = Noah4SystemCommandEnum.PutPatientNumbering,
                                                Data = false
                                           });
            }
        }

    }
}
