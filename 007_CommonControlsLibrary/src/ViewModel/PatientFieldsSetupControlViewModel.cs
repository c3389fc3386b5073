/*
 * Runs a settings dialog that lets the user arrange patient fields and manage patient categories.
 * Fields come from a PatientFieldsSetupConfiguration helper. The active ones are split into a
 * normal list and an advanced list, each sorted by its stored view position. Categories are loaded
 * from the business server by sending command objects through DatabaseCommandHandler. Button
 * commands move fields between and within the two lists, relabel customizable fields in a modal
 * window, and add, edit, reorder or delete categories in another modal window that uses this
 * object as its DataContext. Apply and OK write list positions back onto the shared field objects,
 * save the configuration, copy it into XmlData and store every category.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Privevex.Noah.BusinessAPI;
using System.Collections.ObjectModel;
using System.Windows.Input;
using BusinessSystemExternalControlsLibrary;
using BusinessSystemExternalControlsLibrary.Model;
using CommonControlsLibrary.Model;
using BusinessSystemExternalControlsLibrary.Implementation;
using System.Windows;
using CommonControlsLibrary.Implementation;
using log4net;
using NoahSystemCS_SharedLib;
using System.Windows.Media;

namespace CommonControlsLibrary.ViewModel
{
    using Controls = BusinessSystemExternalControlsLibrary.Controls;

    /// <summary>
    /// View model for the setup dialog; most setters raise OnPropertyChanged so bound controls
    /// re-read the value, while PatientCategoryId, Order and XmlData are plain auto-properties with
    /// no notification.
    /// </summary>
    public class PatientFieldsSetupControlViewModel : ViewModelBase
    {
        #region properties

        #region Category edit color

        /// <summary>
        /// Starts true; only the first constructor clears it, when its disableDefaultSetting
        /// argument is true.
        /// </summary>
        private bool _enableDefultSettingsButton = true;
        /// <summary>
        /// Color of the category being added or edited, bound to the dialog's color picker and read
        /// back by OnAddOkCategoryButtonCommand.
        /// </summary>
        public Color InitColor
        {
            get
            {
                // An all-zero ARGB value is what an unassigned Color struct holds, so the getter
                // treats it as unset and substitutes the default color. As a result a fully
                // transparent black can never be read back from this property.
                if (_color.A == 0 && _color.B == 0 && _color.G == 0 && _color.R == 0)
                {
                    // Writes the backing field directly, so this substitution raises no
                    // PropertyChanged event.
                    _color = SetDefaultColor();
                }
                return _color;
            }
            set
            {
                _color = value;
                OnPropertyChanged("InitColor");
            }
        }

        /// <summary>
        /// Custom label typed in the field label window; OnEditButtonCommand clears it before
        /// opening the window, and OnAddOkFieldLabelButtonCommand stores it in the configuration
        /// and shows it with a " #" suffix.
        /// </summary>
        private string _labelName;
        public string LabelName
        {
            get { return _labelName; }
            set
            {
                _labelName = value;
                OnPropertyChanged("LabelName");
            }
        }

        /// <summary>
        /// Item selected in the advanced list; its setter recomputes all field button flags before
        /// notifying, so the flags already match the new selection when the view reacts.
        /// </summary>
        private PatientField _advancedPatientSelectedItem;
        public PatientField AdvancedPatientSelectedItem
        {
            get { return _advancedPatientSelectedItem; }
            set
            {
                _advancedPatientSelectedItem = value;
                RefreshPatientFieldButtonStates();
                OnPropertyChanged("AdvancedPatientSelectedItem");
            }
        }

        /// <summary>
        /// Item selected in the normal list; OnEditButtonCommand prefers it over the advanced
        /// selection when both are set.
        /// </summary>
        private PatientField _normalPatientSelectedItem;
        public PatientField NormalPatientSelectedItem
        {
            get { return _normalPatientSelectedItem; }
            set
            {
                _normalPatientSelectedItem = value;
                RefreshPatientFieldButtonStates();
                OnPropertyChanged("NormalPatientSelectedItem");
            }
        }
        /// <summary>
        /// Field name shown read-only in the label window. OnEditButtonCommand fills it from
        /// TranslatedName with every "#" removed, so "Phone #" is shown as "Phone " with a trailing
        /// space.
        /// </summary>
        private string _fieldName;
        public string FieldName
        {
            get { return _fieldName; }
            set
            {
                _fieldName = value;
                OnPropertyChanged("FieldName");
            }
        }

        /// <summary>
        /// Category name bound to the category dialog's text box; cleared for a new category and
        /// filled with the current name for an edit.
        /// </summary>
        private String _nameText;
        /// <summary>
        /// Name the category had when editing began. ValidateName compares against it so that a
        /// category may keep its own name, and OnAddOkCategoryButtonCommand uses it to find the
        /// entry to replace after a rename.
        /// </summary>
        private string _nameTextEdit;
        public string NameText
        {
            get { return _nameText; }

            set
            {
                _nameText = value;
                OnPropertyChanged("NameText");
            }
        }


        /// <summary>
        /// Configuration document as an XML string, refreshed by Apply and OK from the helper; it
        /// raises no change notification, so callers read it after the dialog closes.
        /// </summary>
        public string XmlData { get; private set; } 

        #endregion

        #region ObservableCollectrions


        /// <summary>
        /// Complete field set taken from the configuration helper, inactive fields included. The
        /// normal and advanced lists hold references to these same PatientField objects, so a
        /// property changed on one entry is visible through all three collections.
        /// </summary>
        private ObservableCollection<PatientField> _patientFields;
        public ObservableCollection<PatientField> PatientFields
        {
            get { return _patientFields; }
            set
            {
                // Notifies only when a different collection instance is assigned; adding to or
                // removing from the existing instance is reported by the collection itself, not
                // through this property.
                if (_patientFields != value)
                {
                    _patientFields = value;
                    OnPropertyChanged("PatientFields");
                }
            }
        }

        /// <summary>
        /// Fields shown in the main view, in display order. The move commands build a fresh
        /// collection and assign it here, which raises PropertyChanged for the new reference.
        /// </summary>
        private ObservableCollection<PatientField> _normalPatientFields;
        public ObservableCollection<PatientField> NormalPatientFields
        {
            get { return _normalPatientFields; }
            set
            {
                if (_normalPatientFields != value)
                {
                    _normalPatientFields = value;
                    OnPropertyChanged("NormalPatientFields");
                }

            }
        }

        /// <summary>
        /// Fields shown in the advanced view, in display order. It never holds required fields when
        /// freshly built, and OnCheckBoxCheckedAction moves a field out of it once that field is
        /// required.
        /// </summary>
        private ObservableCollection<PatientField> _advancedPatientFields;
        public ObservableCollection<PatientField> AdvancedPatientFields
        {
            get { return _advancedPatientFields; }
            set
            {
                if (_advancedPatientFields != value)
                {
                    _advancedPatientFields = value;
                    OnPropertyChanged("AdvancedPatientFields");
                }

            }
        }

        /// <summary>
        /// Working copy of the categories. Reordering, adding and editing change only this list
        /// until Apply or OK sends each entry to the server, while deleting goes to the server at
        /// once and reloads the list.
        /// </summary>
        private ObservableCollection<PatientCategory> _normalPatientCategories;
        public ObservableCollection<PatientCategory> NormalPatientCategories
        {
            get { return _normalPatientCategories; }
            set
            {
                if (_normalPatientCategories != value)
                {
                    _normalPatientCategories = value;
                    OnPropertyChanged("NormalPatientCategories");
                }
            }
        }

        #endregion

        #region variables

        /// <summary>
        /// Category dialog currently open, or null. ShowDialog blocks the opening command, so the
        /// OK and Cancel handlers close the window through this reference, and the opener resets it
        /// to null once ShowDialog returns.
        /// </summary>
        private PatientCategoryAddEditWindow patientCategoryAddwindow;
        /// <summary>
        /// Label dialog currently open, or null; handled in the same way as the category dialog,
        /// with OnEditButtonCommand resetting it after ShowDialog returns.
        /// </summary>
        private CustomFieldLabelAddEditWindow customFieldLabelAddEditWindow;
        /// <summary>
        /// Status text shown in the dialog. It is cleared by add, remove, Apply and before a label
        /// edit, and set to a resource string when a field cannot be edited or removed.
        /// </summary>
        private string _message;

        public string Message
        {
            get { return _message; }
            set
            {
                if (_message != value)
                {
                    _message = value;
                    OnPropertyChanged("Message");
                }
            }
        }


        /// <summary>
        /// True only while an existing category is being edited; ValidateName and
        /// OnAddOkCategoryButtonCommand read it to choose between replacing an entry and adding a
        /// new one.
        /// </summary>
        private bool _CategoryEdit;
        private bool CategoryEdit
        {
            get { return _CategoryEdit; }
            set
            {
                // Keeps IsEdit as the inverse of this flag, so IsEdit is false during an edit and
                // true otherwise.
                _CategoryEdit = value;
                if (_CategoryEdit)
                    IsEdit = false;
                else
                    IsEdit = true;
            }
        }

        private bool _isEdit;
        /// <summary>
        /// Public, notifying counterpart of CategoryEdit for the view. OnAddCategoryButtonCommand
        /// sets it true, and the edit command sets it false while its dialog is open.
        /// </summary>
        public bool IsEdit
        {
            get { return _isEdit; }
            set
            {
                _isEdit = value;
                OnPropertyChanged("IsEdit");
            }
        }
        /// <summary>
        /// Enables the Apply button. Any list, checkbox or category change sets it true, and Init,
        /// a successful Apply and the first checkbox load reset it to false.
        /// </summary>
        private bool _isApplyButtonEnabled;

        public bool IsApplyButtonEnabled
        {
            get { return _isApplyButtonEnabled; }
            set
            {
                if (_isApplyButtonEnabled != value)
                {
                    _isApplyButtonEnabled = value;
                    OnPropertyChanged("IsApplyButtonEnabled");
                }
            }
        }

        /// <summary>
        /// Set by Init so that the first checkbox Loaded callback clears the Apply flag once; later
        /// Loaded callbacks leave it alone.
        /// </summary>
        private bool _isFirstTime;

        /// <summary>
        /// Selected positions in the main and advanced lists, with -1 meaning no selection; the two
        /// setters keep at most one of them non-negative.
        /// </summary>
        private int _mainViewSelectedItemsIndex;
        private int _advancedViewSelectedItemsIndex;

        /// <summary>
        /// Selected position in the category list, starting at -1 for no selection.
        /// </summary>
        private int _mainViewSelectedItemsIndex1 = -1;
        public int CatSelectedItemsIndex1
        {
            get { return _mainViewSelectedItemsIndex1; }
            set
            {
                if (_mainViewSelectedItemsIndex1 != value)
                {
                    _mainViewSelectedItemsIndex1 = value;
                    OnPropertyChanged("MainViewSelectedItemsIndex1");
                }
                // Runs on every assignment, including one that does not change the value, so the
                // category buttons are re-evaluated even when the move commands assign the same
                // index.
                RefreshCategoryButtonStates();
            }
        }
        public int MainViewSelectedItemsIndex
        {
            get { return _mainViewSelectedItemsIndex; }
            set
            {
                _mainViewSelectedItemsIndex = value;
                // Selecting in the main list clears the advanced selection. Assigning -1 there
                // does not cascade back, because -1 is not greater than -1. For example, setting 2
                // here sets the advanced index to -1, and the advanced setter then leaves this
                // index at 2.
                if (_mainViewSelectedItemsIndex > -1)
                {
                    AdvancedViewSelectedItemsIndex = -1;
                }
                OnPropertyChanged("MainViewSelectedItemsIndex");
            }
        }

        public int AdvancedViewSelectedItemsIndex
        {
            get { return _advancedViewSelectedItemsIndex; }
            set
            {
                _advancedViewSelectedItemsIndex = value;
                // Mirror of the main-view rule: a real selection here clears the main selection.
                if (_advancedViewSelectedItemsIndex > -1)
                {
                    MainViewSelectedItemsIndex = -1;
                }
                OnPropertyChanged("AdvancedViewSelectedItemsIndex");
            }
        }

        /// <summary>
        /// Server used for every data command; it stays null when a constructor receives null, and
        /// DatabaseCommandHandler then returns null.
        /// </summary>
        private BusinessAPI _businessServer;
        /// <summary>
        /// ID of the category open in the dialog; the add command sets it to 0 and the edit command
        /// copies the selected category's ID.
        /// </summary>
        public int PatientCategoryId { get; set; }


       
        /// <summary>
        /// Position of the category open in the dialog. A new category gets Count + 1, so it sorts
        /// after the current last entry, whose order is Count.
        /// </summary>
        public int Order { get; set; }

        #endregion
        public bool EnableDefultSettingsButton
        {
            get { return _enableDefultSettingsButton; }
            set {
                _enableDefultSettingsButton = value;
                OnPropertyChanged("EnableDefultSettingsButton");
                }
        }

        /// <summary>
        /// Tab shown by the dialog. The first constructor writes the backing field directly from
        /// TabItemToShow, so that initial value raises no notification.
        /// </summary>
        public int TabIndex
        {
            get { return _tabIndex; }
            set
            {
                _tabIndex = value;
                OnPropertyChanged("TabIndex");
            }
        }

       
       

        #endregion

        #region Delegates

        /// <summary>
        /// Callbacks invoked by the view with the PatientField whose checkbox fired; Init attaches
        /// the private handlers to them.
        /// </summary>
        public Action<object> CheckBoxCheckedAction { get; private set; }
        public Action<object> CheckBoxUncheckedAction { get; private set; }
        public Action<object> CheckBoxLoadedAction { get; private set; }



        /// <summary>
        /// Each command is created on its first get and cached in its field. Whether a button is
        /// enabled is exposed through the separate Is...Enabled properties rather than through the
        /// command.
        /// </summary>
        private ICommand _applyButtonCommand;
        public ICommand ApplyButtonCommand
        {
            get { return _applyButtonCommand ?? (_applyButtonCommand = new DelegateCommand<object>(OnApplyButtonCommand)); }
        }

        private ICommand _okButtonCommand;
        public ICommand OkButtonCommand
        {
            get { return _okButtonCommand ?? (_okButtonCommand = new DelegateCommand<object>(OnOkButtonCommand)); }
        }

        private ICommand _cancelButtonCommand;
        public ICommand CancelButtonCommand
        {
            get { return _cancelButtonCommand ?? (_cancelButtonCommand = new DelegateCommand<object>(OnCancelButtonCommand)); }
        }

        private ICommand _mainViewMoveUpButtonCommand;
        public ICommand MainViewMoveUpButtonCommand
        {
            get { return _mainViewMoveUpButtonCommand ?? (_mainViewMoveUpButtonCommand = new DelegateCommand<object>(OnMainViewMoveUpButtonCommand)); }
        }
        private bool _isMainViewMoveUpEnabled;
        public bool IsMainViewMoveUpEnabled
        {
            get { return _isMainViewMoveUpEnabled; }
            set
            {
                _isMainViewMoveUpEnabled = value;
                OnPropertyChanged("IsMainViewMoveUpEnabled");
            }
        }

        private ICommand _mainViewMoveDownButtonCommand;
        public ICommand MainViewMoveDownButtonCommand
        {
            get { return _mainViewMoveDownButtonCommand ?? (_mainViewMoveDownButtonCommand = new DelegateCommand<object>(OnMainViewMoveDownButtonCommand)); }
        }

        private bool _isMainViewMoveDownEnabled;
        public bool IsMainViewMoveDownEnabled
        {
            get { return _isMainViewMoveDownEnabled; }
            set
            {
                _isMainViewMoveDownEnabled = value;
                OnPropertyChanged("IsMainViewMoveDownEnabled");
            }
        }


        /// <summary>
        /// Derives every field button flag from the two selected items and the two selected
        /// indices. For example, with five fields in the normal list and index 4 selected, up is
        /// enabled because 4 &gt; 0 and down is disabled because 4 &lt; 4 is false.
        /// NormalPatientFields and AdvancedPatientFields must already exist, because their Count is
        /// read.
        /// </summary>
        private void RefreshPatientFieldButtonStates()
        {
            IsAddEnabled = AdvancedPatientSelectedItem != null;
            // Required fields can never be moved out of the normal list, so Remove stays disabled
            // for them.
            IsRemoveEnabled = NormalPatientSelectedItem != null && !NormalPatientSelectedItem.IsRequired;
            // Edit is allowed when either selected item is customizable, because
            // OnEditButtonCommand falls back to the advanced selection.
            IsEditEnabled = (NormalPatientSelectedItem != null && NormalPatientSelectedItem.IsCustomizable) ||
                            (AdvancedPatientSelectedItem != null && AdvancedPatientSelectedItem.IsCustomizable);
            IsMainViewMoveUpEnabled = NormalPatientSelectedItem != null && MainViewSelectedItemsIndex > 0;
            IsMainViewMoveDownEnabled = NormalPatientSelectedItem != null && MainViewSelectedItemsIndex < NormalPatientFields.Count - 1;
            IsAdvancedViewMoveUpEnabled = AdvancedPatientSelectedItem != null && AdvancedViewSelectedItemsIndex > 0;
            IsAdvancedViewMoveDownEnabled = AdvancedPatientSelectedItem != null && AdvancedViewSelectedItemsIndex < AdvancedPatientFields.Count - 1;
        }

        private ICommand _advancedViewMoveUpButtonCommand;
        public ICommand AdvancedViewMoveUpButtonCommand
        {
            get { return _advancedViewMoveUpButtonCommand ?? (_advancedViewMoveUpButtonCommand = new DelegateCommand<object>(OnAdvancedViewMoveUpButtonCommand)); }
        }

        private bool _isAdvancedViewMoveUpEnabled;
        public bool IsAdvancedViewMoveUpEnabled
        {
            get { return _isAdvancedViewMoveUpEnabled; }
            set
            {
                _isAdvancedViewMoveUpEnabled = value;
                OnPropertyChanged("IsAdvancedViewMoveUpEnabled");
            }
        }

        private ICommand _advancedViewMoveDownButtonCommand;
        public ICommand AdvancedViewMoveDownButtonCommand
        {
            get { return _advancedViewMoveDownButtonCommand ?? (_advancedViewMoveDownButtonCommand = new DelegateCommand<object>(OnAdvancedViewMoveDownButtonCommand)); }
        }

        private bool _isAdvancedViewMoveDownEnabled;
        public bool IsAdvancedViewMoveDownEnabled
        {
            get { return _isAdvancedViewMoveDownEnabled; }
            set
            {
                _isAdvancedViewMoveDownEnabled = value;
                OnPropertyChanged("IsAdvancedViewMoveDownEnabled");
            }
        }

        private ICommand _addButtonCommand;
        public ICommand AddButtonCommand
        {
            get { return _addButtonCommand ?? (_addButtonCommand = new DelegateCommand<object>(OnAddButtonCommand)); }
        }

        private bool _isAddEnabled;
        public bool IsAddEnabled
        {
            get { return _isAddEnabled; }
            set
            {
                _isAddEnabled = value;
                OnPropertyChanged("IsAddEnabled");
            }
        }

        private ICommand _editButtonCommand;
        public ICommand EditButtonCommand
        {
            get { return _editButtonCommand ?? (_editButtonCommand = new DelegateCommand<object>(OnEditButtonCommand)); }
        }

        private bool _isEditEnabled;
        public bool IsEditEnabled
        {
            get { return _isEditEnabled; }
            set
            {
                _isEditEnabled = value;
                OnPropertyChanged("IsEditEnabled");
            }
        }

        private ICommand _addCategoryButtonCommand;
        public ICommand AddCategoryButtonCommand
        {
            get { return _addCategoryButtonCommand ?? (_addCategoryButtonCommand = new DelegateCommand<object>(OnAddCategoryButtonCommand)); }
        }

        private bool _isAddCategoryEnabled;
        public bool IsAddCategoryEnabled
        {
            get { return _isAddCategoryEnabled; }
            set
            {
                _isAddCategoryEnabled = value;
                OnPropertyChanged("IsAddCategoryEnabled");
            }
        }

        private ICommand _addOkCategoryButtonCommand;
        public ICommand AddOkCategoryButtonCommand
        {
            get { return _addOkCategoryButtonCommand ?? (_addOkCategoryButtonCommand = new DelegateCommand<object>(OnAddOkCategoryButtonCommand)); }
        }

        private ICommand _addCancelFieldLabelButtonCommand;
        /// <summary>
        /// Field being relabelled. OnEditButtonCommand picks it and OnAddOkFieldLabelButtonCommand
        /// writes the new label onto it.
        /// </summary>
        private PatientField _selectedItem;

        public ICommand AddCancelFieldLabelButtonCommand
        {
            get { return _addCancelFieldLabelButtonCommand ?? (_addCancelFieldLabelButtonCommand = new DelegateCommand<object>(OnAddCancelFieldLabelButtonCommand)); }
        }

        private ICommand _addOkFieldLabelButtonCommand;
        public ICommand AddOkFieldLabelButtonCommand
        {
            get { return _addOkFieldLabelButtonCommand ?? (_addOkFieldLabelButtonCommand = new DelegateCommand<object>(OnAddOkFieldLabelButtonCommand)); }
        }

        private ICommand _addCancelCategoryButtonCommand;
        public ICommand AddCancelCategoryButtonCommand
        {
            get { return _addCancelCategoryButtonCommand ?? (_addCancelCategoryButtonCommand = new DelegateCommand<object>(OnAddCancelCategoryButtonCommand)); }
        }

        private ICommand _removeButtonCommand;
        public ICommand RemoveButtonCommand
        {
            get { return _removeButtonCommand ?? (_removeButtonCommand = new DelegateCommand<object>(OnRemoveButtonCommand)); }
        }

        private bool _isRemoveEnabled;
        public bool IsRemoveEnabled
        {
            get { return _isRemoveEnabled; }
            set
            {
                _isRemoveEnabled = value;
                OnPropertyChanged("IsRemoveEnabled");
            }
        }

        private ICommand _defaultSettingsButtonCommand;
        public ICommand DefaultSettingsButtonCommand
        {
            get { return _defaultSettingsButtonCommand ?? (_defaultSettingsButtonCommand = new DelegateCommand<object>(OnDefaultSettingsButtonCommand)); }
        }


        private ICommand _editCategoryButtonCommand;
        public ICommand EditCategoryButtonCommand
        {
            get { return _editCategoryButtonCommand ?? (_editCategoryButtonCommand = new DelegateCommand<object>(OnEditCategoryButtonCommand)); }
        }

        private bool _isEditCategoryEnabled;
        public bool IsEditCategoryEnabled
        {
            get { return _isEditCategoryEnabled; }
            set
            {
                _isEditCategoryEnabled = value;
                OnPropertyChanged("IsEditCategoryEnabled");
            }
        }

        private ICommand _deleteCategoryButtonCommand;
        public ICommand DeleteCategoryButtonCommand
        {
            get { return _deleteCategoryButtonCommand ?? (_deleteCategoryButtonCommand = new DelegateCommand<object>(OnDeleteCategoryButtonCommand)); }
        }

        private bool _isDeleteCategoryEnabled;
        public bool IsDeleteCategoryEnabled
        {
            get { return _isDeleteCategoryEnabled; }
            set
            {
                _isDeleteCategoryEnabled = value;
                OnPropertyChanged("IsDeleteCategoryEnabled");
            }
        }

        private ICommand _upCategoryButtonCommand;
        public ICommand UpCategoryButtonCommand
        {
            get { return _upCategoryButtonCommand ?? (_upCategoryButtonCommand = new DelegateCommand<object>(OnUpCategoryButtonCommand)); }
        }

        private bool _isUpCategoryEnabled;
        public bool IsUpCategoryEnabled
        {
            get { return _isUpCategoryEnabled; }
            set
            {
                _isUpCategoryEnabled = value;
                OnPropertyChanged("IsUpCategoryEnabled");
            }
        }

        private ICommand _downCategoryButtonCommand;
        public ICommand DownCategoryButtonCommand
        {
            get { return _downCategoryButtonCommand ?? (_downCategoryButtonCommand = new DelegateCommand<object>(OnDownCategoryButtonCommand)); }
        }

        private bool _isDownCategoryEnabled;
        public bool IsDownCategoryEnabled
        {
            get { return _isDownCategoryEnabled; }
            set
            {
                _isDownCategoryEnabled = value;
                OnPropertyChanged("IsDownCategoryEnabled");
            }
        }
        private int _tabIndex;

        /// <summary>
        /// Derives category button flags from the category selection. With three categories: index
        /// 0 enables down only, index 2 enables up only, and index -1 disables up, down, edit and
        /// delete. Add is always enabled.
        /// </summary>
        private void RefreshCategoryButtonStates()
        {
            IsUpCategoryEnabled = NormalPatientCategories != null && CatSelectedItemsIndex1 > 0;
            IsDownCategoryEnabled = NormalPatientCategories != null && CatSelectedItemsIndex1 < NormalPatientCategories.Count - 1 && CatSelectedItemsIndex1 != -1;
            IsAddCategoryEnabled = true;
            IsEditCategoryEnabled = CatSelectedItemsIndex1 != -1;
            IsDeleteCategoryEnabled = CatSelectedItemsIndex1 != -1;
        }

        #endregion

        /// <summary>
        /// Loads and saves the field configuration; PatientFields is taken from it, and Apply and
        /// OK ask it to store the edited fields and produce XML.
        /// </summary>
        private PatientFieldsSetupConfiguration _configHelper;
        /// <summary>
        /// Backing store for InitColor; its all-zero default makes the getter supply the default
        /// color.
        /// </summary>
        private Color _color;
        #region Constructor
        /// <summary>
        /// Builds the view model from raw configuration bytes, choosing the initial tab and
        /// optionally disabling the default-settings button.
        /// </summary>
        public PatientFieldsSetupControlViewModel(BusinessAPI businessServer, byte[] bytes, int TabItemToShow, bool disableDefaultSetting,
            BindableUserRights noahUserRights)
        {
            try
            {
                // With no server the constructor returns before Init, leaving every collection
                // null and all button flags false.
                if (businessServer == null) return;
                if (disableDefaultSetting)
                {
                    EnableDefultSettingsButton = false;
                }
                _businessServer = businessServer;
                // The helper must exist before Init, because Init reads its PatientFields.
                _configHelper = new PatientFieldsSetupConfiguration(businessServer, bytes, noahUserRights);

                _tabIndex = TabItemToShow;
                Init();
            }
            catch (Exception ex)
            {
                // Construction failures are logged and swallowed, so the object can come back only
                // partly initialized.
                log4net.l.log.Error(" PatientManagerControlsLibrary.ViewModelPatientFieldsSetupControlViewModel.ctor() " + ex);
            }
        }

        /// <summary>
        /// Variant without stored bytes: the helper receives null bytes, TabIndex stays 0 and the
        /// default-settings button stays enabled.
        /// </summary>
        public PatientFieldsSetupControlViewModel(BusinessAPI businessServer, BindableUserRights noahUserRights)
        {
            try
            {
                if (businessServer == null) return;
                _businessServer = businessServer;
                _configHelper = new PatientFieldsSetupConfiguration(businessServer, null, noahUserRights);
                Init();
            }
            catch (Exception ex)
            {
                log4net.l.log.Error(" PatientManagerControlsLibrary.ViewModelPatientFieldsSetupControlViewModel.ctor() " + ex);
            }
        }

        #endregion

        /// <summary>
        /// Returns only the categories linked to the patient, in the order GetCategories returns
        /// them, each with IsSelected set to true. If the reference lookup returns null, the result
        /// is an empty list.
        /// </summary>
        public List<PatientCategory>GetCategoriesForPatient(int patientId)
        {
            // Filled with one entry per category that has a reference for this patient.
            List< PatientCategory> tempList= new List<PatientCategory>();
            
            //get all the categories
            Noah4Category[] categories = DatabaseCommandHandler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetCategories, Data = null, SkipSendEvent = true}) as Noah4Category[];
            // Every category reference held for this patient; a null result leaves
            // listCategoriesReference null, so no category is selected.
            Noah4CategoryReference[] categoriesReference = DatabaseCommandHandler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetCategoryReferenceBypatientId , Data = patientId, SkipSendEvent = true}) as Noah4CategoryReference[];
           List<Noah4CategoryReference> listCategoriesReference = null;
            if (categoriesReference!=null)
            {
                // Copied into a List so that Exists can search it with a predicate.
                listCategoriesReference = new List<Noah4CategoryReference>(categoriesReference.Length);
                foreach(var catRef in categoriesReference)
                {
                    listCategoriesReference.Add(catRef);
                }
            }
            int i = 0;
            foreach(var cat in categories)
            {
                bool isSelected = false;
                if (listCategoriesReference!=null)
                {
                    // Linear search per category; the cost is categories times references, which
                    // stays small for a category list.
                    isSelected =  listCategoriesReference.Exists(item => item.CategoryId == cat.id);
                }
                if (isSelected == true)
                {
                    PatientCategory patCat = new PatientCategory
                        {
                            Color = cat.Color,
                            TextColor = PatientCategory.GetTextColor(cat.Color),
                            Name = cat.Name,
                            Order = cat.Order,
                            ID = cat.id,
                            IsSelected = isSelected
                        };
                    tempList.Add(patCat);
                }
                i++;
            }

            return tempList;
        }

        #region private methods

        /// <summary>
        /// Must run after the helper is set. PatientFields is assigned first because
        /// InitCollectionsForViews iterates its backing field, and the lists must exist before the
        /// refresh reads their Count. Running it again through the default-settings command
        /// discards every unapplied list change and reloads categories from the server.
        /// </summary>
        private void Init()
        {
             PatientFields = _configHelper.PatientFields;

             InitCollectionsForViews();

            CheckBoxCheckedAction += OnCheckBoxCheckedAction;
            CheckBoxUncheckedAction += OnCheckBoxUncheckedAction;
            CheckBoxLoadedAction += OnCheckBoxLoadedAction;

            IsApplyButtonEnabled = false;
            // Re-armed on every Init so that the next checkbox Loaded callback clears the Apply
            // flag once.
            _isFirstTime = true;

            RefreshPatientFieldButtonStates();
           
            RefreshCategoryButtonStates();
        }

        /// <summary>
        /// Sends one PutCategory command per category with its current name, color, ID and order.
        /// It then reloads the list from the server, so the local entries are replaced by what the
        /// server returns.
        /// </summary>
        private void PutPatientCategories()
        {
            foreach (var cat in NormalPatientCategories)
            {
                Noah4Category data = new Noah4Category();
                data.Color = cat.Color;
                data.Name = cat.Name;
                data.id = cat.ID;
                data.Order = cat.Order;
                DatabaseCommandHandler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.PutCategory, Data = data, SkipSendEvent = true });
            }
           SetPatientCategories();
        }

        /// <summary>
        /// Passes the command by ref; the server replaces it with its result, and callers cast that
        /// result with "as", so an unexpected result type becomes null instead of an exception.
        /// </summary>
        private object DatabaseCommandHandler(object cmd)
        {
            if (_businessServer != null)
            {
                object temp = cmd;
                _businessServer.HandleNoahDataWrapper(ref temp);
                return temp;
            }

            return null;
        }


        /// <summary>
        /// Returns the default initial color of the color picker
        /// </summary>
        /// <returns></returns>
        private Color SetDefaultColor()
        {
            // Slate blue-gray, 107/121/148, which becomes "#6B7994" when
            // OnAddOkCategoryButtonCommand converts it to HTML form.
            return Color.FromRgb(107, 121, 148);
        }

        /// <summary>
        /// Every failing rule shows its own message box, so one name can produce several dialogs. A
        /// name of 31 or more characters is rejected, and 30 is allowed. The duplicate check
        /// compares names case-insensitively through ToUpper; when editing, it skips the category
        /// being edited.
        /// </summary>
        private bool ValidateName(string value)
        {
            // Starts valid and is cleared by any failing rule; the checks are not short-circuited,
            // so later rules still run after an earlier one fails.
            bool temp = true;
            if (String.IsNullOrEmpty(value))
            {
                string message = DefaultConfigurationData.GetResourceByName("MiscRes:tbPatientCategoryNameNotValid");
                string caption = "Noah 4 - " + DefaultConfigurationData.GetResourceByName("MiscRes:txtNameNotValid");
                Controls.CustomMessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Question);
                temp = false;
            }

            // The length rule counts UTF-16 characters of the raw value, with no trimming.
            if (value.Length > 30)
            {
                string message = DefaultConfigurationData.GetResourceByName("MiscRes:tbPatientCategoryNameToLong");
                string caption = "Noah 4 - " + DefaultConfigurationData.GetResourceByName("MiscRes:txtNameToLong");
                Controls.CustomMessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Question);
                temp = false;
            }

            foreach (var cat in NormalPatientCategories)
            {
                // The edit exemption needs an exact, case-sensitive match with _nameTextEdit. For
                // example, while editing "Blue", the value "BLUE" matches "Blue" and is exempt, so
                // it passes. Renaming "Blue" to "Red" fails if a "red" already exists.
                if (cat.Name.ToUpper() == value.ToUpper() && !(CategoryEdit && cat.Name == _nameTextEdit))
                {
                    string message = DefaultConfigurationData.GetResourceByName("MiscRes:tbPatientCategoryNameAlreadyExsist");
                    string caption = "Noah 4 - " + DefaultConfigurationData.GetResourceByName("MiscRes:txtNameAlreadyExsist");
                    Controls.CustomMessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Question);
                    temp = false;
                    // Stops at the first duplicate, so at most one duplicate-name dialog is shown.
                    break;
                }

            }

            return temp;
        }

        /// <summary>
        /// Returns null for a negative index; an index past the end makes the ObservableCollection
        /// indexer throw ArgumentOutOfRangeException, which is logged and rethrown.
        /// </summary>
        private PatientCategory GetSelectedPatientCategory(int index)
        {
            try
            {
                if (index >= 0)
                {
                    return NormalPatientCategories[index];
                }
                return null;
            }
            catch (Exception error)
            {
                log4net.l.log.ErrorFormat("PatientFieldsSetupControlViewModel.GetSelectedPatientCategory: {0}", error);
                throw;
            }
        }

        #region commands



        /// <summary>
        /// Swaps the selected category with the one above it in the local list, renumbers every
        /// category and keeps the moved category selected.
        /// </summary>
        private void OnUpCategoryButtonCommand(object obj)
        {
            try
            {
                int oldSelectedItemsIndex = CatSelectedItemsIndex1;
                //-1 if selected index is no selection or the first
                if (CatSelectedItemsIndex1 == -1) return;
                //not able to move if index is 0
                if (CatSelectedItemsIndex1 == 0) return;
                //not able to move if order is 1
                if (GetSelectedPatientCategory(CatSelectedItemsIndex1).Order == 1) return;
               
                // After the move, orders are reassigned from 1 in list order, so position and
                // Order stay equal. For example, selecting index 2 of [A,B,C] gives [A,C,B] with
                // orders 1, 2, 3, and the selection becomes 1.
                NormalPatientCategories.Move(CatSelectedItemsIndex1, CatSelectedItemsIndex1 - 1);
                IsApplyButtonEnabled = true;

                //recalculate order
                int i = 1;
                foreach (PatientCategory tmp in NormalPatientCategories)
                {
                    tmp.Order = i;
                    i++;
                }
                // Reselects the moved category; the setter also refreshes the buttons, and the
                // explicit refresh that follows repeats it.
                CatSelectedItemsIndex1 = oldSelectedItemsIndex - 1;
                RefreshCategoryButtonStates();
            }
            catch (Exception error)
            {
                log4net.l.log.ErrorFormat("PatientFieldsSetupControlViewModel.OnUpCategoryButtonCommand: {0}", error);
                throw;
            }
        }

        /// <summary>
        /// Moves the selected category down by one place, with the same renumbering and reselection
        /// as the move up.
        /// </summary>
        private void OnDownCategoryButtonCommand(object obj)
        {
            try
            {
                int oldSelectedItemsIndex = CatSelectedItemsIndex1;
                //-1 if selected index is no selection or the last
                if (CatSelectedItemsIndex1 == -1) return;
                //not able to move if index is count
                if (CatSelectedItemsIndex1 == NormalPatientCategories.Count - 1) return;
                //not able to move if order is count
                if (GetSelectedPatientCategory(CatSelectedItemsIndex1).Order == NormalPatientCategories.Count) return;
               

                // For example, selecting index 0 of [A,B,C] gives [B,A,C], orders 1, 2, 3, and
                // selection index 1.
                NormalPatientCategories.Move(CatSelectedItemsIndex1, CatSelectedItemsIndex1 + 1);
                IsApplyButtonEnabled = true;

                //recalculate order
                int i = 1;
                foreach (PatientCategory tmp in NormalPatientCategories)
                {
                    tmp.Order = i;
                    i++;
                }
                CatSelectedItemsIndex1 = oldSelectedItemsIndex + 1;
                RefreshCategoryButtonStates();
            }
            catch (Exception error)
            {
                log4net.l.log.ErrorFormat("PatientFieldsSetupControlViewModel.OnUpCategoryButtonCommand: {0}", error);
                throw;
            }
        }

        /// <summary>
        /// Deletes the selected category on the server right away after the user confirms, so it
        /// takes effect without Apply.
        /// </summary>
        private void OnDeleteCategoryButtonCommand(object obj)
        {
            if (CatSelectedItemsIndex1 == -1)
                return;

            string message = DefaultConfigurationData.GetResourceByName("MiscRes:tbConfirmDeletePatientCategory");
            string caption = "Noah 4 - " + DefaultConfigurationData.GetResourceByName("MiscRes:txtDeleteData");
            string messageError = DefaultConfigurationData.GetResourceByName("MiscRes:tbErrorDeletePatientCategory");
            string captionError = "Noah 4 - " + DefaultConfigurationData.GetResourceByName("MiscRes:txtDeleteCategory");
            PatientCategory patCat = GetSelectedPatientCategory(CatSelectedItemsIndex1);
            if (patCat == null)
            {
                Controls.CustomMessageBox.Show(messageError, captionError, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            //find how many pateints are using the category
            Noah4CategoryReference[] categoriesReferences = DatabaseCommandHandler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetCategoryReferenceByCategoryId, Data = patCat.ID, SkipSendEvent = true }) as Noah4CategoryReference[];
            if (categoriesReferences != null)
            {
                // The localized template is formatted with the category name and the reference
                // count as its two arguments; with no result the count passed is 0.
                message = String.Format(message, patCat.Name, categoriesReferences.Length);
            }
            else
            {
                message = String.Format(message, patCat.Name, 0);
            }
            if (Controls.CustomMessageBox.Show(message, caption, MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
            {
                //delete
                if (categoriesReferences != null)
                {
                    // Every patient reference is removed before the category itself.
                    foreach (Noah4CategoryReference delref in categoriesReferences)
                    {
                        DatabaseCommandHandler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.DeleteCategoryReference, Data = delref, SkipSendEvent = true });
                    }
                }
                Noah4Category cat = new Noah4Category();
                cat.Color = patCat.Color;
                cat.Name = patCat.Name;
                cat.id = patCat.ID;
                cat.Order = patCat.Order;
                DatabaseCommandHandler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.DeleteCategory, Data = cat, SkipSendEvent = true });
                // Reloads categories from the server, which also drops any unapplied local
                // reordering, additions or edits.
                SetPatientCategories();
            }
            // Runs whether the user confirmed or cancelled; the selection index itself is not
            // changed here.
            RefreshCategoryButtonStates();
        }

        /// <summary>
        /// Fills the bound dialog properties from the selected category and opens the category
        /// window as a modal dialog in edit mode.
        /// </summary>
        private void OnEditCategoryButtonCommand(object obj)
        {
            try
            {
                CategoryEdit = true;
                IsEdit = false;
                if (CatSelectedItemsIndex1 == -1)
                    return;
                PatientCategory cat = GetSelectedPatientCategory(CatSelectedItemsIndex1);
                _nameTextEdit = cat.Name;
                NameText = cat.Name;
                // Category colors are stored as HTML color strings; they are parsed with
                // System.Drawing and copied channel by channel into a WPF Color.
                System.Drawing.Color color = System.Drawing.ColorTranslator.FromHtml(cat.Color);
                InitColor = new Color { A = color.A, B = color.B, G = color.G, R = color.R };
                PatientCategoryId = cat.ID;
                Order = cat.Order;
                // Opens the window only if none is open. ShowDialog blocks until the OK or Cancel
                // handler closes it, and the code after it then resets the window reference and
                // leaves edit mode.
                if (patientCategoryAddwindow == null)
                {

                    patientCategoryAddwindow = new PatientCategoryAddEditWindow();
                    patientCategoryAddwindow.DataContext = this;
                    patientCategoryAddwindow.Activate();
                    patientCategoryAddwindow.Topmost = true;
                    patientCategoryAddwindow.ShowDialog();
                }
                patientCategoryAddwindow = null;
                CategoryEdit = false;
                IsEdit = true;
            }
            catch (Exception ex)
            {
                log4net.ILog l = log4net.l.log;
                string message = "PatientManagerControlsLibrary.ViewModel.PatientFieldsSetupControlViewModel.OnEditCategoryButtonCommand() " + ex;
                l.Error(message);
                throw;
            }
        }


        /// <summary>
        /// Validates the dialog input and then updates, replaces or appends the category in the
        /// local list. Nothing reaches the server until Apply or OK.
        /// </summary>
        private void OnAddOkCategoryButtonCommand(object obj)
        {
            try
            {
               
                // Converts the picker color to an HTML string; ToHtml emits "#RRGGBB" for a
                // FromArgb color, so alpha is dropped. For example, the default 107/121/148
                // becomes "#6B7994".
                string color = System.Drawing.ColorTranslator.ToHtml(System.Drawing.Color.FromArgb(InitColor.A, InitColor.R, InitColor.G, InitColor.B));
                if( ValidateName(NameText))
                {
                    
                    PatientCategory cat = new PatientCategory
                        {
                            Color = color,
                            TextColor = PatientCategory.GetTextColor(color),
                            Name = NameText,
                            Order = Order,
                            ID = PatientCategoryId
                        };
                    //if existing cartegory update
                    bool isFound = false;
                    int i = 0;
                    foreach (var item in NormalPatientCategories)
                    {
                        // Matching is exact and case-sensitive. Since ValidateName has already
                        // rejected other case-insensitive duplicates, a match here means an edit
                        // that kept the category's own name.
                        if (cat.Name == item.Name)
                        {
                            cat.Color = color;
                            cat.TextColor = PatientCategory.GetTextColor(color);
                            isFound = true;
                            break;
                        }
                        i++;
                    }
                    if (isFound == false)
                    {

                       
                        //if not then create a new one
                        //add and item if we are not editing a prev one
                        //add the item by index  if we are editeing a prev one
                        if (!CategoryEdit)
                            NormalPatientCategories.Add(cat);
                        else
                        {
                            // When editing under a new name, the entry is found by its old name in
                            // a copy of the list. If it cannot be found, Order - 1 is used as the
                            // position, and an out-of-range position leads to an append instead.
                            List<PatientCategory> t = NormalPatientCategories.ToList();
                            PatientCategory s = t.Find(item => item.Name == _nameTextEdit);
                            int j = -1;
                            if (s == null)
                            {
                                j = Order - 1;
                            }
                            else
                            {
                                j = t.FindIndex(item => item.Name == _nameTextEdit);
                            }

                            if (j >= 0 && j < t.Count)
                            {
                                t[j] = cat;
                                // The copy is rebuilt into a new collection and assigned, so the
                                // setter raises PropertyChanged for the new instance.
                                NormalPatientCategories = new ObservableCollection<PatientCategory>();
                                foreach (PatientCategory tmp in t)
                                {
                                    NormalPatientCategories.Add(tmp);
                                }
                            }
                            else
                            {
                                NormalPatientCategories.Add(cat);
                            }


                        }
                    }
                    else
                    {
                        // Replaces the entry found by name with the new object carrying the
                        // dialog's color, order and ID.
                        NormalPatientCategories[i] = cat;
                    }

                    

                    //close category windown
                    if (patientCategoryAddwindow != null)
                    {
                        // The dialog is closed only on success; after a validation failure it
                        // stays open with its message boxes shown.
                        patientCategoryAddwindow.Close();
                        patientCategoryAddwindow = null;
                    }
                   
                    IsApplyButtonEnabled = true;
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.ErrorFormat("PatientFieldsSetupControlViewModel.OnAddOkCategoryButtonCommand: {0} ", ex);
                throw;
            }
        }

        /// <summary>
        /// Closes the category window without changing the list; the command that opened it resets
        /// the reference once ShowDialog returns.
        /// </summary>
        private void OnAddCancelCategoryButtonCommand(object obj)
        {
            try
            {

                if (patientCategoryAddwindow != null)
                {
                    patientCategoryAddwindow.Close();
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.Error(" PatientManagerControlsLibrary.OnAddCancelCategoryButtonCommand() " + ex);
                throw;
            }
        }

        /// <summary>
        /// Has the helper load its default settings and then rebuilds everything through Init,
        /// which leaves Apply disabled and reloads categories from the server.
        /// </summary>
        private void OnDefaultSettingsButtonCommand(object obj)
        {
            try
            {
                _configHelper.GetDefaultSettings();
                Init();
            }
            catch (Exception error)
            {
                log4net.ILog l = log4net.l.log;
                string message = "PatientManagerControlsLibrary.ViewModel.PatientFieldsSetupControlViewModel.OnDefaultSettingsButtonCommand() " + error;
                l.Error(message);
                throw;
            }
        }

        /// <summary>
        /// Prepares empty dialog values for a new category and opens the category window modally.
        /// Order is set to Count + 1, so the category lands at the end.
        /// </summary>
        private void OnAddCategoryButtonCommand(object obj)
        {
            try
            {
                if (patientCategoryAddwindow == null)
                {
                    IsEdit = true;
                    InitColor = SetDefaultColor();
                    NameText = string.Empty;
                    PatientCategoryId = 0;
                    Order = NormalPatientCategories.Count + 1;
                    patientCategoryAddwindow = new PatientCategoryAddEditWindow();
                    patientCategoryAddwindow.DataContext = this;
                    patientCategoryAddwindow.Activate();
                    patientCategoryAddwindow.Topmost = true;
                    patientCategoryAddwindow.ShowDialog();
                    // Runs after the dialog closes, so the category buttons reflect any category
                    // added by the OK handler.
                    RefreshCategoryButtonStates();
                }
                patientCategoryAddwindow = null;
            }
            catch (Exception error)
            {
                log4net.ILog l = log4net.l.log;
                string message = "PatientManagerControlsLibrary.ViewModel.PatientFieldsSetupControlViewModel.OnAddCategoryButtonCommand() " + error;
                l.Error(message);
                throw;
            }
        }

        /// <summary>
        /// Opens the label window for the selected customizable field, preferring the normal-list
        /// selection; a non-customizable field only gets a status message.
        /// </summary>
        private void OnEditButtonCommand(object obj)
        {
            try
            {
                if (customFieldLabelAddEditWindow == null)
                {
                    _selectedItem = null;
                    if (NormalPatientSelectedItem != null)
                    {
                        _selectedItem = NormalPatientSelectedItem;
                        if (_selectedItem == null)
                        {
                            return;
                        }
                    }
                    else if (AdvancedPatientSelectedItem != null)
                    {
                        _selectedItem = AdvancedPatientSelectedItem;
                        if (_selectedItem == null)
                        {
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }

                    if (_selectedItem.IsCustomizable)
                    {
                        Message = string.Empty;
                        // Removes every "#", including the " #" marker added for customizable
                        // fields, before showing the name.
                        FieldName = _selectedItem.TranslatedName.Replace("#", string.Empty);
                        LabelName = string.Empty;

                        customFieldLabelAddEditWindow = new CustomFieldLabelAddEditWindow();
                        customFieldLabelAddEditWindow.DataContext = this;
                        customFieldLabelAddEditWindow.Activate();
                        customFieldLabelAddEditWindow.Topmost = true;
                        customFieldLabelAddEditWindow.ShowDialog();
                    }
                    else
                    {
                        Message = DefaultConfigurationData.GetResourceByName("MiscRes:tbFieldNotEditable");
                    }
                }
                // Runs after ShowDialog returns, or when no dialog was opened, so the next edit
                // can open a new window.
                customFieldLabelAddEditWindow = null;
            }
            catch (Exception error)
            {
                log4net.l.log.ErrorFormat("PatientFieldsSetupControlViewModel.OnEditButtonCommand: {0}", error);
                throw;
            }
            
        }

        private void OnAddCancelFieldLabelButtonCommand(object obj)
        {
            try
            {
                if (customFieldLabelAddEditWindow != null)
                {
                    customFieldLabelAddEditWindow.Close();
                }
            }
            catch (Exception error)
            {
                log4net.l.log.ErrorFormat("PatientFieldsSetupControlViewModel.OnAddCancelFieldLabelButtonCommand: {0}", error);
                throw;
            }
        }

        /// <summary>
        /// Stores the new label for the selected field in the configuration table and shows it at
        /// once. Apply is only enabled, not run, by this handler.
        /// </summary>
        private void OnAddOkFieldLabelButtonCommand(object obj)
        {
            try
            {
                if (_selectedItem != null)
                {
                    Noah4SystemCommand customNameCommand = new Noah4SystemCommand();
                    customNameCommand.Command = Noah4SystemCommandEnum.DeleteConfigurationDatabyScope;
                    Noah4ConfigurationDataByPropertyValue deleteCustomNameInfo = new Noah4ConfigurationDataByPropertyValue();
                    // Labels are kept under one scope per field, built from "CustomLabels_" and
                    // the field ID. The old entries in that scope are deleted first so that only
                    // one label remains.
                    deleteCustomNameInfo.Scope = "CustomLabels_" + _selectedItem.ID;
                    customNameCommand.Data = deleteCustomNameInfo;
                    DatabaseCommandHandler(customNameCommand);

                    // The same command object is reused, with its Command and Data replaced, to
                    // write the new label with the field ID as property and the label text as
                    // value.
                    customNameCommand.Command = Noah4SystemCommandEnum.PutConfigurationDataByPropertyValue;
                    Noah4ConfigurationDataByPropertyValue createCustomNameInfo = new Noah4ConfigurationDataByPropertyValue();
                    createCustomNameInfo.Scope = "CustomLabels_"  + _selectedItem.ID;
                    createCustomNameInfo.Property = _selectedItem.ID;
                    createCustomNameInfo.Value = LabelName;
                    customNameCommand.Data = createCustomNameInfo;
                    DatabaseCommandHandler(customNameCommand);
                   
                    // The " #" marker is appended here, so InitCollectionsForViews, which adds it
                    // only when the name lacks "#", will not add a second one.
                    _selectedItem.TranslatedName = LabelName + " #";
                    AddToPatientList();
                    // The list to update is chosen by which view holds the selection; the helper
                    // loops match entries by ID and copy the new name onto the matching one.
                    if (MainViewSelectedItemsIndex > -1)
                    {
                        AddToNormalFieldList();
                    }
                    else
                    {
                        AddToAdvancedFieldList();
                    }
                    IsApplyButtonEnabled = true;
                }

                if (customFieldLabelAddEditWindow != null)
                {
                    customFieldLabelAddEditWindow.Close();
                }

            }
            catch (Exception error)
            {
                log4net.l.log.ErrorFormat("PatientFieldsSetupControlViewModel.OnAddOkFieldLabelButtonCommand: {0}", error);
                throw;
            }
        }

        /// <summary>
        /// Writes the backing field directly, so no PatientFields change notification is raised.
        /// </summary>
        private void AddToPatientList()
        {
            var temp = _patientFields;
            foreach (var x in temp)
            {
                if (x.ID == _selectedItem.ID)
                {
                    x.TranslatedName = _selectedItem.TranslatedName;
                    break;
                }
            }
            _patientFields = temp;
        }
        private void AddToAdvancedFieldList()
        {
            var advFields = AdvancedPatientFields;
            foreach (var x in advFields)
            {
                if (x.ID == _selectedItem.ID)
                {
                    x.TranslatedName = _selectedItem.TranslatedName;
                    break;
                }
            }
            // Assigns back the same instance, so the reference check in the setter raises no
            // PropertyChanged here.
            AdvancedPatientFields = advFields;
        }
        private void AddToNormalFieldList()
        {
            var normFields = NormalPatientFields;
            foreach (var x in normFields)
            {
                if (x.ID == _selectedItem.ID)
                {
                    x.TranslatedName = _selectedItem.TranslatedName;
                    break;
                }
            }
            NormalPatientFields = normFields;
        }

        /// <summary>
        /// Moves the selected advanced field to the end of the normal list. Its view numbers are
        /// not changed here; SetFieldsOrder assigns them on Apply or OK.
        /// </summary>
        private void OnAddButtonCommand(object obj)
        {
            try
            {
                Message = string.Empty;
                if (AdvancedPatientSelectedItem == null) return;
                NormalPatientFields.Add(AdvancedPatientSelectedItem);
                AdvancedPatientFields.Remove(AdvancedPatientSelectedItem);
                IsApplyButtonEnabled = true;
            }
            catch (Exception error)
            {
                log4net.ILog l = log4net.l.log;
                string message = "PatientManagerControlsLibrary.ViewModel.PatientFieldsSetupControlViewModel.OnAddButtonCommand() " + error;
                l.Error(message);
                throw;
            }
        }

        /// <summary>
        /// Moves the selected normal field to the end of the advanced list unless it is required,
        /// in which case only a status message is set.
        /// </summary>
        private void OnRemoveButtonCommand(object obj)
        {
            try
            {
                Message = string.Empty;
                if (NormalPatientSelectedItem == null)
                    return;

                if (NormalPatientSelectedItem.IsRequired)
                {
                    Message = DefaultConfigurationData.GetResourceByName("MiscRes:tbRequiredFieldCannotBeRemoved");
                    return;
                }
                AdvancedPatientFields.Add(NormalPatientSelectedItem);
                NormalPatientFields.Remove(NormalPatientSelectedItem);
                IsApplyButtonEnabled = true;
            }
            catch (Exception error)
            {

                log4net.ILog l = log4net.l.log;
                string message = "PatientManagerControlsLibrary.ViewModel.PatientFieldsSetupControlViewModel.OnRemoveButtonCommand() " + error;
                l.Error(message);
                throw;
            }
        }

        /// <summary>
        /// The command parameter must be the selected index boxed as an int; any other type makes
        /// the cast throw, and the exception is logged and rethrown.
        /// </summary>
        private void OnMainViewMoveUpButtonCommand(object obj)
        {
            try
            {
                int index = (int)obj;
                if (index <= 0)
                    return;

                PatientField item;
                // Works on a copy and assigns a new collection, so the list property raises
                // PropertyChanged for the new instance.
                var temp = new ObservableCollection<PatientField>();
                foreach (var x in NormalPatientFields)
                {
                    temp.Add(x);
                }
                item = temp[index];
                temp.RemoveAt(index);
                temp.Insert(index - 1, item);
                // Records the zero-based position on the moved field only; SetFieldsOrder later
                // rewrites all positions one-based. For example, index 3 moves the item to 2, and
                // the selection becomes 2.
                item.NormalView = index - 1;
                NormalPatientFields = temp;
                MainViewSelectedItemsIndex = index - 1;
                RefreshPatientFieldButtonStates();
            }
            catch (Exception error)
            {
                log4net.ILog l = log4net.l.log;
                string message = "PatientManagerControlsLibrary.ViewModel.PatientFieldsSetupControlViewModel.OnMainViewMoveUpButtonCommand() " + error;
                l.Error(message);
                throw;
            }
        }

        private void OnMainViewMoveDownButtonCommand(object obj)
        {
            try
            {
                int index = (int)obj;
                // The last item cannot move down. For example, with a count of 4, index 3 returns
                // without changes.
                if (index < 0 || index >= NormalPatientFields.Count - 1)
                    return;
                PatientField item;
                var temp = new ObservableCollection<PatientField>();
                foreach (var x in NormalPatientFields)
                {
                    temp.Add(x);
                }
                item = temp[index];
                temp.RemoveAt(index);
                temp.Insert(index + 1, item);
                item.NormalView = index + 1;
                NormalPatientFields = temp;
                MainViewSelectedItemsIndex = index + 1;
                RefreshPatientFieldButtonStates();
            }
            catch (Exception error)
            {

              log4net.ILog l = log4net.l.log;
                string message = "PatientManagerControlsLibrary.ViewModel.PatientFieldsSetupControlViewModel.OnMainViewMoveDownButtonCommand() " + error;
                l.Error(message);
                throw;
            }
        }

        /// <summary>
        /// Same copy, move and reselect as the main-view move up, applied to the advanced list and
        /// its AdvancedView number.
        /// </summary>
        private void OnAdvancedViewMoveUpButtonCommand(object obj)
        {
            try
            {
                int index = (int)obj;
                if (index <= 0)
                    return;
                PatientField item;
                var temp = new ObservableCollection<PatientField>();
                foreach (var x in AdvancedPatientFields)
                {
                    temp.Add(x);
                }
                item = temp[index];
                temp.RemoveAt(index);
                temp.Insert(index - 1, item);
                item.AdvancedView = index - 1;
                AdvancedPatientFields = temp;
                AdvancedViewSelectedItemsIndex = index - 1;
                RefreshPatientFieldButtonStates();
            }
            catch (Exception error)
            {
                log4net.ILog l = log4net.l.log;
                string message = "PatientManagerControlsLibrary.ViewModel.PatientFieldsSetupControlViewModel.OnAdvancedViewMoveUpButtonCommand() " + error;
                l.Error(message);
                throw;
            }
        }

        /// <summary>
        /// Same as the main-view move down, applied to the advanced list; the last index is
        /// rejected.
        /// </summary>
        private void OnAdvancedViewMoveDownButtonCommand(object obj)
        {
            try
            {
                int index = (int)obj;
                if (index < 0 || index >= AdvancedPatientFields.Count - 1)
                    return;
                PatientField item;
                var temp = new ObservableCollection<PatientField>();
                foreach (var x in AdvancedPatientFields)
                {
                    temp.Add(x);
                }
                item = temp[index];
                temp.RemoveAt(index);
                temp.Insert(index + 1, item);
                item.AdvancedView = index + 1;
                AdvancedPatientFields = temp;
                AdvancedViewSelectedItemsIndex = index + 1;
                RefreshPatientFieldButtonStates();
            }
            catch (Exception error)
            {
                log4net.ILog l = log4net.l.log;
                string message = "PatientManagerControlsLibrary.ViewModel.PatientFieldsSetupControlViewModel.OnAdvancedViewMoveDownButtonCommand() " + error;
                l.Error(message);
                throw;
            }

        }
        /// <summary>
        /// Clears the Apply flag on the first Loaded callback after Init only, so loading
        /// checkboxes while the dialog opens does not leave Apply enabled.
        /// </summary>
        private void OnCheckBoxLoadedAction(object obj)
        {
            try
            {
                if (_isFirstTime)
                {
                    IsApplyButtonEnabled = false;
                    _isFirstTime = false;
                }
            }
            catch (Exception error)
            {
                log4net.ILog l = log4net.l.log;
                string message = "PatientManagerControlsLibrary.ViewModel.PatientFieldsSetupControlViewModel.OnCheckBoxLoadedAction() " + error;
                l.Error(message);
                throw;
            }
        }

        /// <summary>
        /// Reacts to a field checkbox being checked: a required field is forced active and pulled
        /// into the normal list, and Apply is enabled for any checked field.
        /// </summary>
        private void OnCheckBoxCheckedAction(object obj)
        {
            try
            {
                PatientField item = obj as PatientField;
                if (item == null) return;

                if (item.IsRequired && !item.IsActive)
                {
                    item.IsActive = true;
                }

                if (item.IsRequired && AdvancedPatientFields.Contains(item))
                {
                    NormalPatientFields.Add(item);
                    AdvancedPatientFields.Remove(item);
                    item.AdvancedView = 0;
                    // Set after the Add, so the count already includes the item. For example, a
                    // normal list of 3 becomes 4 and the field gets NormalView 5; SetFieldsOrder
                    // renumbers it on save.
                    item.NormalView = NormalPatientFields.Count + 1;
                }
                IsApplyButtonEnabled = true;
            }
            catch (Exception error)
            {
                log4net.ILog l = log4net.l.log;
                string message = "PatientManagerControlsLibrary.ViewModel.PatientFieldsSetupControlViewModel.OnCheckBoxCheckedAction() " + error;
                l.Error(message);
                throw;
            }
        }

        /// <summary>
        /// Reacts to a checkbox being cleared. A required field that is now inactive loses its
        /// required flag, but it stays in whichever list it was in, and Apply is enabled.
        /// </summary>
        private void OnCheckBoxUncheckedAction(object obj)
        {
            try
            {
                PatientField item = obj as PatientField;
                if (item == null) return;

                if (item.IsRequired && !item.IsActive)
                {
                    item.IsRequired = false;
                }

                IsApplyButtonEnabled = true;
            }
            catch (Exception error)
            {
                log4net.ILog l = log4net.l.log;
                string message = "PatientManagerControlsLibrary.ViewModel.PatientFieldsSetupControlViewModel.OnCheckBoxUncheckedAction() " + error;
                l.Error(message);
                throw;
            }
        }

        /// <summary>
        /// Rebuilds both lists from the full field set and then reloads categories. Inactive fields
        /// go into neither list. A field that is active, not required and has both view numbers
        /// non-zero goes into both. Customizable names get a " #" marker once.
        /// </summary>
        private void InitCollectionsForViews()
        {
            NormalPatientFields = new ObservableCollection<PatientField>();
            AdvancedPatientFields = new ObservableCollection<PatientField>();

            List<PatientField> tmpNormal = new List<PatientField>();
            List<PatientField> tmpAdvanced = new List<PatientField>();

            foreach (var x in _patientFields)
            {
                if ((x.NormalView != 0 && x.IsActive) ||
                    //in this case required is checked to true due to custom profiles
                    (x.IsActive && x.IsRequired))
                {
                    if (x.IsCustomizable & !x.TranslatedName.Contains("#"))
                    {
                        x.TranslatedName = x.TranslatedName + " #";
                    }
                    tmpNormal.Add(x);
                }
                if (x.AdvancedView != 0 && x.IsActive && !x.IsRequired)
                {
                    if (x.IsCustomizable & !x.TranslatedName.Contains("#"))
                    {
                        x.TranslatedName = x.TranslatedName + " #";
                    }
                    tmpAdvanced.Add(x);
                }
            }

            // OrderBy is a stable sort, so fields with equal view numbers keep their order from
            // PatientFields.
            var tmp2Normal = tmpNormal.OrderBy(item => item.NormalView);
            foreach (var x in tmp2Normal.ToList())
            {
                NormalPatientFields.Add(x);
            }

            var tmp2Advanced = tmpAdvanced.OrderBy(item => item.AdvancedView);
            foreach (var x in tmp2Advanced.ToList())
            {
                AdvancedPatientFields.Add(x);
            }

            // Reloading from the server replaces the working category list, so unapplied category
            // edits are lost whenever this method runs.
            SetPatientCategories();
        }

        /// <summary>
        /// Replaces the category list with a fresh collection built from the server's GetCategories
        /// result, taking the server's order values as they are.
        /// </summary>
        private void SetPatientCategories()
        {
            NormalPatientCategories = new ObservableCollection<PatientCategory>();
            Noah4SystemCommand cmd = new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetCategories, Data = null, SkipSendEvent = true };
            Noah4Category[] result = DatabaseCommandHandler(cmd) as Noah4Category[];
            foreach (var noah4Category in result)
            {
                PatientCategory tempCategory = new PatientCategory
                    {
                        ID = noah4Category.id,
                        Order = noah4Category.Order,
                        Color = noah4Category.Color,
                        TextColor = PatientCategory.GetTextColor(noah4Category.Color),
                        Name = noah4Category.Name
                    };
                NormalPatientCategories.Add(tempCategory);
            }
        }

        /// <summary>
        /// Writes one-based list positions back onto the shared field objects: a field in the
        /// normal list gets NormalView set to its position and AdvancedView 0, and the advanced
        /// pass does the reverse. For example, normal [A,B] and advanced [C] give A 1, B 2 and C
        /// AdvancedView 1 with NormalView 0. Fields in neither list keep their old numbers, and a
        /// field in both ends up advanced-only, because that pass runs second.
        /// </summary>
        private void SetFieldsOrder()
        {
            foreach (var x in _patientFields)
            {
                int index = 1;
                foreach (var y in NormalPatientFields)
                {
                    if (y.ID == x.ID)
                    {
                        x.NormalView = index;
                        x.AdvancedView = 0;
                    }
                    index++;
                }
            }

            foreach (var x in _patientFields)
            {
                int index = 1;
                foreach (var y in AdvancedPatientFields)
                {
                    if (y.ID == x.ID)
                    {
                        x.AdvancedView = index;
                        x.NormalView = 0;
                    }
                    index++;
                }
            }
        }

        /// <summary>
        /// Saves without closing: positions are written onto the fields before the helper stores
        /// them, so the saved configuration and the XML reflect the current lists.
        /// </summary>
        private void OnApplyButtonCommand(object obj)
        {
            try
            {
                SetFieldsOrder();
                _configHelper.AddEditConfigData();
                XmlData = _configHelper.GetDocAsXmlString();
                // Stores categories and reloads them; the rebuild that follows reloads them again
                // and re-sorts the field lists by their new view numbers.
                PutPatientCategories();
                InitCollectionsForViews();


                IsApplyButtonEnabled = false;
                Message = string.Empty;
            }
            catch (Exception error)
            {
                log4net.ILog l = log4net.l.log;
                string message = "PatientManagerControlsLibrary.ViewModel.PatientFieldsSetupControlViewModel.OnApplyButtonCommand() " + error;
                l.Error(message);
                throw;
            }
        }

        /// <summary>
        /// The command parameter is the dialog window; setting DialogResult closes a window shown
        /// with ShowDialog.
        /// </summary>
        private void OnCancelButtonCommand(object sender)
        {
            var window = sender as Window;
            window.DialogResult = false;
        }

        /// <summary>
        /// Runs the same save steps as Apply, exposes the XML through XmlData and closes the dialog
        /// with DialogResult set to false.
        /// </summary>
        private void OnOkButtonCommand(object sender)
        {
            try
            {
                SetFieldsOrder();
                _configHelper.AddEditConfigData();
                XmlData = _configHelper.GetDocAsXmlString();
                var window = sender as Window;
                window.DialogResult = false;

                // PutPatientCategories already reloads the list from the server, so the following
                // call loads it a second time.
                PutPatientCategories();
                SetPatientCategories();
            }
            catch (Exception error)
            {
                log4net.ILog l = log4net.l.log;
                string message = "PatientManagerControlsLibrary.ViewModel.PatientFieldsSetupControlViewModel.OnOkButtonCommand() " + error;
                l.Error(message);
                throw;
            }
        }

        #endregion
        #endregion
    }
}
