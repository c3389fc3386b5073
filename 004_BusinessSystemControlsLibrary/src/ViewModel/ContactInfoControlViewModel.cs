/*
 * Builds a plain-text contact summary for the active patient from a list of field IDs, and lays
 * out the category squares shown above it. GetFieldsValues reads each field by reflection on
 * ActivePatient, formats dates and gender, drops empty values, and joins the rest with newlines
 * into ContactInfo. The clipboard command copies that text. Setting CategoriesSelected recomputes
 * the square size from UserControlSize and chooses the grid row for the details. The collapse and
 * expand actions resize the control through the shared ViewProperties.
 */
using BusinessSystemExternalControlsLibrary;
using BusinessSystemExternalControlsLibrary.Converters;
using BusinessSystemExternalControlsLibrary.Implementation;
using BusinessSystemExternalControlsLibrary.Model;
using log4net;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using CommonControlsLibrary.Model;
using CommonControlsLibrary.Implementation;
using DelegateCommand = BusinessSystemExternalControlsLibrary.DelegateCommand<object>;

namespace BusinessSystemControlsLibrary.ViewModel
{
    public class ContactInfoControlViewModel : ViewModelBase
    {
        #region Fields

        private ViewProperties _viewProperties;
        private BusinessSystemExternalControlsLibrary.Patient _activePatient;
        private ObservableCollection<PatientField> _normalViewFields;
        private string _contactInfo;
        private int _RowToShowContactDetails;
        private ICommand _toClipboardlButtonCommand;
        /// <summary>
        /// Setting this through CategoriesSelected also updates RectSize and
        /// RowToShowContactDetails.
        /// </summary>
        List<PatientCategory> _categoriesSelected;
        private double _rectSize;
        private double _userControlSize;
        #endregion

        #region CommandsImplementation

        public ICommand ToClipboardCommand
        {
            get
            {
                if (_toClipboardlButtonCommand == null)
                {
                    _toClipboardlButtonCommand = new DelegateCommand(OnToClipboardCommand);
                }
                return _toClipboardlButtonCommand;
            }
        }

        /// <summary>
        /// The command is assigned from outside; this class never creates or invokes it.
        /// </summary>
        public ICommand EditPatientCommand { get; set; }
        #endregion

        #region Properties

        public string ContactInfo
        {
            get
            {
                return _contactInfo;
            }
            set
            {
                if (_contactInfo != value)
                {
                    _contactInfo = value;
                    OnPropertyChanged("ContactInfo");
                }
            }
        }


        public ViewProperties ViewProperties
        {
            get { return _viewProperties; }
            set
            {
                if (_viewProperties != value)
                {
                    _viewProperties = value;
                    OnPropertyChanged("ViewProperties");
                }
            }
        }

        public BusinessSystemExternalControlsLibrary.Patient ActivePatient
        {
            get { return _activePatient; }
            set
            {
                if (_activePatient != value)
                {
                    _activePatient = value;
                    OnPropertyChanged("ActivePatient");
                }
            }
        }
        public List<PatientCategory> CategoriesSelected
        {
            get
            {
                return _categoriesSelected;
            }
            // A null list throws NullReferenceException here. UserControlSize must be set before
            // this assignment, because the size is computed only at this point.
            set
            {
                _categoriesSelected = value;
                CalculateRectSize(_categoriesSelected.Count);
                if (_categoriesSelected.Count > 0)
                {
                    // The details move to row 1 when category squares occupy row 0, and take row 0
                    // when there are none.
                    RowToShowContactDetails = 1;
                }
                else
                {
                    RowToShowContactDetails = 0;
                }
                OnPropertyChanged("CategoriesSelected");
            }
        }
        public int RowToShowContactDetails
        {
            get
            {
                return _RowToShowContactDetails;
            }
            set
            {
                _RowToShowContactDetails = value;
                OnPropertyChanged("RowToShowContactDetails");
            }
        }

        public double RectSize
        {
            get
            {
                return _rectSize;
            }
            set
            {
                _rectSize = value;
                OnPropertyChanged("RectSize");
            }
        }

        /// <summary>
        /// The setter raises no change notification; the value is only read when CategoriesSelected
        /// is assigned.
        /// </summary>
        public double UserControlSize
        {
            get
            {
                return _userControlSize;
            }
            set
            {
                _userControlSize = value;
            }
        }

        #endregion

        public ObservableCollection<PatientField> NormalViewFields
        {
            get { return _normalViewFields; }
            set
            {
                if (_normalViewFields != value)
                {
                    _normalViewFields = value;
                    OnPropertyChanged("NormalViewFields");
                }
            }

        }

        public ContactInfoControlViewModel(ViewProperties viewProperties)
        {
            ViewProperties = viewProperties;
        }

        /// <summary>
        /// Splits the control width minus a 30-unit margin evenly across the categories and rounds
        /// to the nearest whole unit. For example, a width of 330 with 7 categories gives 300 / 7 ≈
        /// 42.86, which rounds to 43. With zero categories this double division yields an infinity,
        /// or NaN when the width is exactly 30, instead of throwing.
        /// </summary>
        private void CalculateRectSize(int count)
        {
            var divideParam = UserControlSize - 30;
            RectSize = Math.Round(divideParam / (double)count);
        }

        /// <summary>
        /// These names are never shown in the summary, even if the field list asks for them.
        /// </summary>
        private bool IgnoreProperty(string propName)
        {
            return (propName == "ActivePatient" || propName == "PatientNo" || propName == "CreateDate" || propName == "UserID" || propName == "CreatedBy" || propName == "Comments");
        }
        #region Methods

        /// <summary>
        /// Returns the display value of the named Patient property, or null when the property is
        /// ignored, absent, null, blank, or a DateTime.MinValue date. A null src makes GetType
        /// throw; the caller catches and logs that.
        /// </summary>
        private object GetPropValue(BusinessSystemExternalControlsLibrary.Patient src, string propName)
        {

            if (IgnoreProperty(propName))
            {
                return null;
            }

            Type cl = src.GetType();
            if (cl == null)
            {
                return null;
            }

            PropertyInfo pInfo = cl.GetProperty(propName);
            if (pInfo == null)
            {
                return null;
            }

            object obj = pInfo.GetValue(src, null);
            if (obj == null)
            {
                return null;
            }

            // The type is matched by its full name, so only non-nullable DateTime values reach
            // this branch. MinValue is treated as "no date entered".
            if (obj.GetType().FullName == "System.DateTime")
            {
                DateTime value = (DateTime)obj;
                if (value.Equals(DateTime.MinValue))
                {
                    return null;
                }

                // The converter is called with null target type, parameter and culture, so its
                // output must not depend on them.
                BirthDateConverter cv = new BirthDateConverter();
                return cv.Convert(obj, null, null, null);

            }
            else if (propName == "Gender")
            {
                // The value is parsed from its string form, so a non-numeric gender throws
                // FormatException, which aborts the whole summary in GetFieldsValues. Only 1 and 2
                // map to text; any other code is omitted.
                int gender = int.Parse(obj.ToString());
                if (gender == 1)
                {
                    return DefaultConfigurationData.GetResourceByName("PatientDataRes:fieldMale");
                }
                else if (gender == 2)
                {
                    return DefaultConfigurationData.GetResourceByName("PatientDataRes:fieldFemale");
                }
                return null;
            }
            else if (string.IsNullOrWhiteSpace(obj.ToString()))
            {
                return null;
            }

            return obj;
        }

        private void OnToClipboardCommand(object obj)
        {
            // Nothing is copied when there is no patient, even if ContactInfo still holds text
            // from earlier.
            if (ActivePatient != null)
            {
                System.Windows.Clipboard.SetText(ContactInfo);
            }
        }

        /// <summary>
        /// ActivePatient must be set before the call. Each non-null value gets its own line,
        /// including a trailing newline; for example, FirstName "Ann" and Gender 2 give "Ann\n"
        /// followed by the localized female text and "\n". Any exception stops the loop and leaves
        /// ContactInfo at its previous value.
        /// </summary>
        public void GetFieldsValues(ObservableCollection<PatientField> fields)
        {
            try
            {
                string value = "";
                foreach (PatientField pField in fields)
                {
                    object result = GetPropValue(_activePatient, pField.ID);
                    if (result != null)
                    {
                        value = value + result?.ToString() + "\n";
                    }
                }
                ContactInfo = value;
            }
            catch (Exception ex)
            {
                log4net.l.log.Error("BusinessSystemControlsLibrary.ViewModel.ContactInfoControlViewModel.GetFieldsValues(): " + ex);
            }

        }
        #endregion

        /// <summary>
        /// Collapsing leaves a fixed 35-pixel strip; expanding gives the control one star share of
        /// the remaining grid space. A null ViewProperties is logged rather than thrown.
        /// </summary>
        public void OnCollapsedAction(object obj)
        {
            try
            {
                ViewProperties.ContactInfoControlHeight = new GridLength(35, GridUnitType.Pixel);
            }
            catch (Exception ex)
            {
                log4net.l.log.Error("BusinessSystemControlsLibrary.ViewModel.ContactInfoControlViewModel.OnCollapsedAction(): " + ex);
            }
        }

        public void OnExpandedAction(object obj)
        {
            try
            {
                ViewProperties.ContactInfoControlHeight = new GridLength(1, GridUnitType.Star);
            }
            catch (Exception ex)
            {
                log4net.l.log.Error("BusinessSystemControlsLibrary.ViewModel.ContactInfoControlViewModel.OnExpandedAction(): " + ex);
            }
        }
    }
}
