/*
 * Backs a multi-select category picker for a patient. Choosing an entry through the Category
 * setter toggles that entry's IsSelected flag within CategoriesTot, then republishes
 * CategoriesSelected (sorted by Order) and Categories as new lists and clears Category so the same
 * entry can be chosen again. One entry, whose name matches the localized manage-categories text,
 * works as a command instead: it switches the view model out of edit mode and hands itself to the
 * owner's callback. Assigning CategoriesSelected also recomputes the required-field border and its
 * visibility flag.
 */
using BusinessSystemExternalControlsLibrary;
using BusinessSystemExternalControlsLibrary.Implementation;
using CommonControlsLibrary.Implementation;
using Privevex.Noah.BusinessAPI;
using log4net;
using NoahDataInterfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace CommonControlsLibrary.ViewModel
{
    public class CategoryControlModelView : ViewModelBase
    {
        /// <summary>
        /// Every list field starts out null, so the owner must fill CategoriesTot and
        /// CategoriesSelected before the first non-manager pick, or UpdateCategories throws.
        /// </summary>
        private List<PatientCategory> _Categories;
        private List<PatientCategory> _CategoriesSelected;
        private List<PatientCategory> _CategoriesTot;
        private BusinessAPI _businessApi;
        private int? _PatientId;
        private string _CatagoryManagertxt;
        /// <summary>
        /// Starts as an empty-named entry rather than null, so the first real pick always differs
        /// by name and reaches UpdateCategories.
        /// </summary>
        private PatientCategory _Category = new PatientCategory { Name = string.Empty };
        private string _defaultText = DefaultConfigurationData.GetResourceByName("MiscRes:txtManageCategories");
        private PatientFieldsSetupConfiguration.CategoryFieldsChanged CategoryFieldsChangedEvent;
        private bool _isRead = true;
        private bool _isEdit = true;
        private bool _allowCategoryManagement;
        private bool _isRequired;
        private bool _showRequiredBorder;
        private Visibility _isRequiredAndNoOneSelected;

        /// <summary>
        /// Leaves the manager text, API and callback unset, so a manager pick only resets edit
        /// flags and DatabaseCommandHandler returns null.
        /// </summary>
        public CategoryControlModelView() { }

        public CategoryControlModelView(BusinessAPI businessApi, int? patientId, bool isEdit, bool allowCategoryManagement, PatientFieldsSetupConfiguration.CategoryFieldsChanged onCategoryFieldsChangedEvent)
        {
            _allowCategoryManagement = allowCategoryManagement;
            _businessApi = businessApi;
            _PatientId = patientId;
            _isEdit = isEdit;
            _CatagoryManagertxt = DefaultConfigurationData.GetResourceByName("MiscRes:txtManageCategories");
            CategoryFieldsChangedEvent = onCategoryFieldsChangedEvent;
        }

        public List<PatientCategory> CategoriesSelected
        {
            get { return _CategoriesSelected; }
            set
            {
                _CategoriesSelected = value;
                // Runs on every assignment, so a null list throws here; changing IsRequired alone
                // does not refresh the border until the next assignment.
                ShowRequiredBorder = value.Count == 0 && IsRequired;
                OnPropertyChanged("CategoriesSelected");
            }
        }

        public List<PatientCategory> Categories
        {
            get { return _Categories; }
            set
            {
                _Categories = value;
                OnPropertyChanged("Categories");
            }
        }

        public PatientCategory Category
        {
            get { return _Category; }
            set
            {
                if (value != null)
                {
                    // A pick is processed only when its name differs from the current one; since
                    // UpdateCategories ends by nulling Category, reselecting the same entry later
                    // still toggles it.
                    if (_Category == null || (value.Name != _Category.Name))
                    {
                        _Category = value;
                        UpdateCategories(value);
                    }
                }
                else
                    _Category = value;
                OnPropertyChanged("Category");
            }
        }

        public string DefaultText
        {
            get
            {
                return _defaultText;
            }
            set
            {
                _defaultText = value;
                OnPropertyChanged("DefaultText");
            }
        }


        public bool AllowCategoryManagement
        {
            get
            {
                return _allowCategoryManagement;
            }
            set
            {
                if (value == _allowCategoryManagement) return;

                _allowCategoryManagement = value;
                OnPropertyChanged("AllowCategoryManagement");
            }
        }

        public bool IsEdit
        {
            get
            {
                return _isEdit;
            }
            set
            {
                _isEdit = value;
                OnPropertyChanged("IsEdit");
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return _isRead;
            }
            set
            {
                _isRead = value;
                OnPropertyChanged("IsReadOnly");
            }
        }

        public bool IsRequired
        {
            get { return _isRequired; }
            set
            {
                _isRequired = value;
                OnPropertyChanged("IsRequired");
            }
        }
        public bool ShowRequiredBorder
        {
            get { return _showRequiredBorder; }
            set
            {
                _showRequiredBorder = value;
                // Hidden rather than Collapsed keeps the indicator's layout space in WPF when no
                // border is shown.
                IsRequiredAndNoOneSelected = _showRequiredBorder ? Visibility.Visible : Visibility.Hidden;
                OnPropertyChanged("ShowRequiredBorder");
            }
        }
        public Visibility IsRequiredAndNoOneSelected
        {
            get
            {
                return _isRequiredAndNoOneSelected;
            }
            set
            {
                _isRequiredAndNoOneSelected = value;
                OnPropertyChanged("IsRequiredAndNoOneSelected");
            }
        }

        public List<PatientCategory> CategoriesTot
        {
            get
            {
                return _CategoriesTot;
            }

            // Raises no change notification; UpdateCategories reads this list and puts its own
            // element objects into Categories.
            set
            {
                _CategoriesTot = value;
            }
        }

        private void UpdateCategories(PatientCategory value)
        {
            if (value == null)
                return;
            // The manager entry never changes the selection; it opens the dialog and clears the
            // pick.
            if(value.Name == _CatagoryManagertxt)
            {
                OpenCategoryDialog();
                Category = null;
                return;
            }
            var newSelected = new List<PatientCategory>();
            var newTot      = new List<PatientCategory>();
            var pcRemove = default(PatientCategory);
            // Example: Tot [A order 2, B order 1], selected [A]; picking B sets B.IsSelected and
            // appends it, giving [A, B] before sorting.
            foreach(var el in CategoriesTot)
            {
                if(value.Name == el.Name)
                {
                    if(el.IsSelected == false)
                    {
                        el.IsSelected = true;
                        CategoriesSelected.Add(el);
                    }
                    else
                    {
                        el.IsSelected = false;
                        pcRemove = CategoriesSelected.Find(item => item.Name == value.Name);
                    }
                }
                newTot.Add(el);
            }
            if (pcRemove != null)
            {
                CategoriesSelected.Remove(pcRemove);
                var index = newTot.FindIndex(item => item.Name == pcRemove.Name);
                newTot[index].IsSelected = false;
            }
            // OrderBy is deferred but bound to the old list instance, so replacing the property on
            // the next line does not empty it; the example ends as [B, A].
            var sortedSelected = CategoriesSelected.OrderBy(element => element.Order);
            CategoriesSelected = new List<PatientCategory>();
            foreach(var so in sortedSelected)
            {
                newSelected.Add(so);
            }
            CategoriesSelected = newSelected;
            // A fresh list instance holding the same element objects is published so listeners see
            // the toggled flags.
            Categories = newTot;
            Category = null;
        }

        private void OpenCategoryDialog()
        {
            try
            {
                // Both flags drop before the callback runs, so the owner's handler observes the
                // non-edit state.
                IsEdit = false;
                IsReadOnly = false;
                CategoryFieldsChangedEvent?.Invoke(this);
            }
            catch(Exception ex)
            {
                // Failures from the owner's callback are logged with the method name and rethrown
                // unchanged.
                LogManager.GetLogger(Global.CurrentMethod()).ErrorFormat("CategoryControlModelView.OpenCategoryDialog: {0}", ex);
                throw;
            }
        }

        private object DatabaseCommandHandler(object cmd)
        {
            if (_businessApi != null)
            {
                var tempCmd = cmd;
                _businessApi.HandleNoahDataWrapper(ref tempCmd);
                return tempCmd;
            }
            return null;
        }

    }
}
