using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using BusinessSystemExternalControlsLibrary;
using BusinessSystemExternalControlsLibrary.Controls;
using BusinessSystemExternalControlsLibrary.Implementation;
using BusinessSystemExternalControlsLibrary.Model;
using CommonControlsLibrary;
using CommonControlsLibrary.Implementation;
using CommonControlsLibrary.Model;
using CommonControlsLibrary.ViewModel;
using NoahSystemCS_SharedLib;
using PatientManagerServer;
using Privevex.Noah.BusinessAPI;
using Patient = BusinessSystemExternalControlsLibrary.Patient;

namespace PatientManagerControlsLibrary.ViewModel
{
    /// <summary>
    /// The add/edit patient dialog: the fields of the patient field setup (normal and advanced view,
    /// built by PatientFieldsSetupConfiguration) bound to a BindablePatient. OK checks the required
    /// fields, then stores the patient, his comment, image and categories and raises
    /// PatientDataChangedEvent; Cancel stores nothing.
    /// </summary>
    public class AddEditPatientViewModel : ViewModelBase
    {
        private readonly PatientManager _patientManager;
        private readonly bool _isEdit;
        private readonly Patient _patient;
        private readonly BusinessAPI _businessApi;
        private readonly BindableUserRights _noahUserRights;
        private PatientFieldsSetupConfiguration _configuration;
        private List<int> _storedCategoryIDs = new List<int>();
        private ICommand _okCommand;
        private ICommand _cancelCommand;

        public event PMPatientDataChanged PatientDataChangedEvent;
        public event PatientFieldsChanged PatientFieldsChangedEvent;
        public event CategoryFieldsChanged CategoryFieldsChangedEvent;
        public event GroupFieldsChanged GroupFieldsChangedEvent;

        /// <summary>
        /// patient is the one edited (isEdit), else null: a new patient.
        /// </summary>
        public AddEditPatientViewModel(PatientManager patientManager, bool isEdit, Patient patient, BusinessAPI businessApi,
            PatientManagerStyleProperties styleProperties, BindableUserRights noahUserRights)
        {
            _patientManager = patientManager;
            _isEdit = isEdit && patient != null;
            _patient = patient;
            _businessApi = businessApi;
            _noahUserRights = noahUserRights;
            StyleProperties = styleProperties;
            BindablePatient = _isEdit ? LoadPatient(patient) : new BindablePatient { IsActive = true, CreateDate = DateTime.Now };
            BindablePatient.IsAutomaticNumbering = patientManager.isAutomaticNumbering;
            BindablePatient.Category = GetCategories(BindablePatient.Category);
            BindablePatient.SetChangedProperties(false);
            BuildFields();
        }

        public PatientManagerStyleProperties StyleProperties { get; private set; }

        public BindablePatient BindablePatient { get; private set; }

        public StackPanel NormalViewGrid { get; private set; }

        public StackPanel AdvancedViewGrid { get; private set; }

        /// <summary>
        /// The parameter is the dialog, closed when the patient is stored.
        /// </summary>
        public ICommand OkCommand
        {
            get { return _okCommand ?? (_okCommand = new DelegateCommand<object>(OnOkCommand)); }
        }

        public ICommand CancelCommand
        {
            get { return _cancelCommand ?? (_cancelCommand = new DelegateCommand<object>(w => ((Window)w).DialogResult = false)); }
        }

        /// <summary>
        /// The dialog closes: the field setup no longer calls back into this view model.
        /// </summary>
        public void OnWindowClosing(object sender)
        {
            _configuration.CategoryFieldsChangedEvent -= OnCategoryFieldsChanged;
            _configuration.GroupFieldsChangedEvent -= OnGroupFieldsChanged;
        }

        private BindablePatient LoadPatient(Patient patient)
        {
            var bindable = new BindablePatient
            {
                PatientID = patient.ID,
                PatientGUID = patient.PatientGUID,
                CreateDate = patient.CreateDate,
                LastModifiedDate = patient.LastModifiedDate,
                IsActive = patient.ActivePatient != 0,
                IsNotActive = patient.ActivePatient == 0,
                IsMale = patient.Gender == PatientGenderCode.GN_MALE,
                IsFemale = patient.Gender == PatientGenderCode.GN_FEMALE,
                BirthDate = patient.BirthDate == DateTime.MinValue ? (DateTime?)null : patient.BirthDate
            };
            // The text fields carry the same names on both classes.
            foreach (PropertyInfo field in typeof(Patient).GetProperties().Where(p => p.PropertyType == typeof(string)))
                typeof(BindablePatient).GetProperty(field.Name).SetValue(bindable, field.GetValue(patient, null), null);

            object comments = null;
            _patientManager.GetPatientComments(patient.ID, (int)ClinicalCommentFormatEnum.Text, ref comments);
            if (comments != null)
                bindable.Comments = ((SimpleTextComment)comments).Comments;
            Noah4PatientData image = _patientManager.GetPatientData(patient.ID, PatientDataTypesEnum.Image);
            if (image != null)
                bindable.Image = ImageUtility.GetThumbnail(image.Data);

            Noah4CategoryReference[] references = DatabaseCommandHandler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetCategoryReferenceBypatientId, Data = patient.ID, SkipSendEvent = true }) as Noah4CategoryReference[];
            if (references != null)
                _storedCategoryIDs = references.Select(r => r.CategoryId).ToList();
            return bindable;
        }

        /// <summary>
        /// Every category, those of the patient (or chosen before, by ID) selected.
        /// </summary>
        private PatientCategory[] GetCategories(PatientCategory[] chosen)
        {
            Noah4Category[] categories = DatabaseCommandHandler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetCategories, SkipSendEvent = true }) as Noah4Category[];
            List<int> selected = chosen == null ? _storedCategoryIDs : chosen.Where(c => c.IsSelected).Select(c => c.ID).ToList();
            return (categories ?? new Noah4Category[0]).OrderBy(c => c.Order).Select(c => new PatientCategory
            {
                ID = c.id,
                Name = c.Name,
                Color = c.Color,
                TextColor = PatientCategory.GetTextColor(c.Color),
                Order = c.Order,
                IsSelected = selected.Contains(c.id)
            }).ToArray();
        }

        /// <summary>
        /// (Re)builds both views from the stored field setup.
        /// </summary>
        private void BuildFields()
        {
            if (_configuration != null)
                OnWindowClosing(null);
            _configuration = new PatientFieldsSetupConfiguration(_businessApi, null, _noahUserRights)
            {
                PatientId = _isEdit ? _patient.ID : (int?)null,
                IsEdit = _isEdit,
                ObjButtonBackground = new ButtonBackground()
            };
            // The category and group pickers take the handlers as they are when the views are built.
            _configuration.CategoryFieldsChangedEvent += OnCategoryFieldsChanged;
            _configuration.GroupFieldsChangedEvent += OnGroupFieldsChanged;
            NormalViewGrid = _configuration.GetNormalViewFieldsUI(BindablePatient);
            AdvancedViewGrid = _configuration.GetAdvancedViewFieldsUI(BindablePatient);
        }

        /// <summary>
        /// "Manage categories" was picked: the field setup opens on its categories page; then the
        /// categories and the views are read again.
        /// </summary>
        private void OnCategoryFieldsChanged(object sender)
        {
            var window = new PatientFieldsSetupWindow
            {
                DataContext = new PatientFieldsSetupControlViewModel(_businessApi, null, 1, true, _noahUserRights),
                Owner = Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive)
            };
            window.ShowDialog();
            BindablePatient.Category = GetCategories(BindablePatient.Category);
            BuildFields();
            if (CategoryFieldsChangedEvent != null)
                CategoryFieldsChangedEvent(this);
        }

        private void OnGroupFieldsChanged(object sender)
        {
            BuildFields();
            if (GroupFieldsChangedEvent != null)
                GroupFieldsChangedEvent(this);
        }

        /// <summary>
        /// The IDs of the required fields left empty.
        /// </summary>
        private List<string> GetMissingRequiredFields()
        {
            var missing = new List<string>();
            foreach (PatientField field in _configuration.GetRequiredFields().Where(f => f.IsActive))
            {
                bool isSet;
                switch (field.ID)
                {
                    case "Gender": isSet = BindablePatient.IsMale == true || BindablePatient.IsFemale == true; break;
                    case "ActivePatient": isSet = true; break;
                    case "BirthDate": isSet = BindablePatient.BirthDate != null; break;
                    case "Category": isSet = BindablePatient.Category.Any(c => c.IsSelected); break;
                    case "PatientGroup": isSet = BindablePatient.PatientGroup != null && BindablePatient.PatientGroup.Any(g => g.IsSelected); break;
                    case "Image": isSet = _configuration.IsImageChanged || BindablePatient.Image != null; break;
                    default:
                        PropertyInfo property = typeof(BindablePatient).GetProperty(field.ID);
                        isSet = property == null || !string.IsNullOrWhiteSpace(Convert.ToString(property.GetValue(BindablePatient, null)));
                        break;
                }
                if (!isSet)
                    missing.Add(field.TranslatedName ?? field.ID);
            }
            return missing;
        }

        private void OnOkCommand(object window)
        {
            List<string> missing = GetMissingRequiredFields();
            if (missing.Count > 0)
            {
                CustomMessageBox.Show(DefaultConfigurationData.GetResourceByName("ErrorMessagesRes:tbRequiredFieldsMissing") + "\r\n" + string.Join("\r\n", missing));
                return;
            }

            Patient patient = _isEdit ? _patient : new Patient { UserID = _businessApi.CurrentUser == null ? 0 : _businessApi.CurrentUser.UserID };
            foreach (PropertyInfo field in typeof(Patient).GetProperties().Where(p => p.PropertyType == typeof(string)))
                field.SetValue(patient, typeof(BindablePatient).GetProperty(field.Name).GetValue(BindablePatient, null), null);
            patient.CreateDate = BindablePatient.CreateDate;
            patient.ActivePatient = (short)(BindablePatient.IsActive ? 1 : 0);
            patient.Gender = BindablePatient.IsMale == true ? PatientGenderCode.GN_MALE : BindablePatient.IsFemale == true ? PatientGenderCode.GN_FEMALE : (short)0;
            patient.BirthDate = BindablePatient.BirthDate ?? DateTime.MinValue;
            _patientManager.PutPatient(ref patient, null);

            int commentID;
            if (BindablePatient.CommentsChanged)
                _patientManager.PutPatientComments(patient.ID, (int)ClinicalCommentFormatEnum.Text, Encoding.Unicode.GetBytes(BindablePatient.Comments ?? ""), out commentID);
            var image = _configuration.ImageToSave.Source as BitmapImage;
            if (_configuration.IsImageChanged && image != null)
                _patientManager.PutPatientData(patient.ID, PatientDataTypesEnum.Image, ((MemoryStream)image.StreamSource).ToArray());
            foreach (PatientCategory category in BindablePatient.Category)
            {
                bool stored = _storedCategoryIDs.Contains(category.ID);
                if (category.IsSelected != stored)
                    DatabaseCommandHandler(new Noah4SystemCommand
                    {
                        Command = category.IsSelected ? Noah4SystemCommandEnum.PutCategoryRefeence : Noah4SystemCommandEnum.DeleteCategoryReference,
                        Data = new Noah4CategoryReference { PatientId = patient.ID, CategoryId = category.ID }
                    });
            }

            BindablePatient.SetChangedProperties(false);
            if (PatientDataChangedEvent != null)
                PatientDataChangedEvent(this, new PatientManagerEventArgs(patient));
            ((Window)window).DialogResult = true;
        }

        private object DatabaseCommandHandler(object cmd)
        {
            object result = cmd;
            _businessApi.HandleNoahDataWrapper(ref result);
            return result;
        }
    }
}
