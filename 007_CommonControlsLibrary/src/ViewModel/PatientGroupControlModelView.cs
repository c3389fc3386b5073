/*
 * Drives a multi-select patient group picker that mirrors the category picker. Assigning Group to
 * a new name toggles the matching element of GroupsTot, publishes Groups and a sorted
 * GroupsSelected as fresh lists, and resets Group to null. A pick named like the localized
 * manage-groups text instead turns off edit mode and invokes the owner's GroupFieldsChanged
 * callback. Each GroupsSelected assignment also decides whether the required border and its
 * indicator are shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using BusinessSystemExternalControlsLibrary;
using BusinessSystemExternalControlsLibrary.Implementation;
using CommonControlsLibrary.Implementation;
using NoahDataInterfaces;
using Privevex.Noah.BusinessAPI;
using log4net;

namespace CommonControlsLibrary.ViewModel
{
    public class PatientGroupControlModelView : ViewModelBase
    {
        /// <summary>
        /// None of the group lists is created here; GroupsTot and GroupsSelected need values before
        /// a normal pick reaches UpdateGroups.
        /// </summary>
        private List<PatientGroup> _Groups;
        private List<PatientGroup> _GroupsSelected;
        private List<PatientGroup> _GroupsTot;
        private BusinessAPI _businessApi;
        private int? _PatientId;
        private string _GroupManagertxt;
        /// <summary>
        /// Non-null placeholder with an empty name, so any named first choice passes the name
        /// comparison in the Group setter.
        /// </summary>
        private PatientGroup _Group = new PatientGroup { Name = string.Empty };
        private string _defaultText = DefaultConfigurationData.GetResourceByName("MiscRes:txtManagePatientGroups");
        private PatientFieldsSetupConfiguration.GroupFieldsChanged GroupFieldsChangedEvent;
        private bool _isRead = true;
        private bool _isEdit = true;
        private bool _allowGroupManagement;
        private bool _isRequired;
        private bool _showRequiredBorder;
        private Visibility _isRequiredAndNoOneSelected;
        /// <summary>
        /// With this constructor the manager text and callback stay unset and
        /// DatabaseCommandHandler returns null.
        /// </summary>
        public PatientGroupControlModelView() { }

        public PatientGroupControlModelView(BusinessAPI businessApi, int? patientId, bool isEdit, bool allowGroupManagement, PatientFieldsSetupConfiguration.GroupFieldsChanged onGroupFieldsChangedEvent)
        {
            _allowGroupManagement = allowGroupManagement;
            _businessApi = businessApi;
            _PatientId = patientId;
            _isEdit = isEdit;
            _GroupManagertxt = DefaultConfigurationData.GetResourceByName("MiscRes:txtManagePatientGroups");
            GroupFieldsChangedEvent = onGroupFieldsChangedEvent;
        }

        public List<PatientGroup> GroupsSelected
        {
            get { return _GroupsSelected; }
            set
            {
                _GroupsSelected = value;
                // A null assignment fails on Count; the border reflects IsRequired only as of this
                // assignment.
                ShowRequiredBorder = value.Count == 0 && IsRequired;
                OnPropertyChanged("GroupsSelected");
            }
        }

        public List<PatientGroup> Groups
        {
            get { return _Groups; }
            set
            {
                _Groups = value;
                OnPropertyChanged("Groups");
            }
        }

        public PatientGroup Group
        {
            get { return _Group; }
            set
            {
                if (value != null)
                {
                    // Skips picks equal by name to the current one; the null reset at the end of
                    // UpdateGroups lets the same group be toggled again.
                    if (_Group == null || (value.Name != _Group.Name))
                    {
                        _Group = value;
                        UpdateGroups(value);
                    }
                }
                else
                    _Group = value;
                OnPropertyChanged("Group");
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


        public bool AllowGroupManagement
        {
            get
            {
                return _allowGroupManagement;
            }
            set
            {
                if (value == _allowGroupManagement) return;

                _allowGroupManagement = value;
                OnPropertyChanged("AllowGroupManagement");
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
                // Visible only when the group is required and nothing is selected; otherwise
                // Hidden, which still reserves layout space.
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
        public List<PatientGroup> GroupsTot
        {
            get
            {
                return _GroupsTot;
            }

            set
            {
                // Holds the full set being toggled; nothing is notified when it changes.
                _GroupsTot = value;
            }
        }

        private void UpdateGroups(PatientGroup value)
        {
            if (value == null)
                return;
            // Choosing the manager entry opens the group dialog and resets Group without touching
            // any IsSelected flag.
            if (value.Name == _GroupManagertxt)
            {
                OpenGroupDialog();
                Group = null;
                return;
            }
            var newSelected = new List<PatientGroup>();
            var newTot      = new List<PatientGroup>();
            var pcRemove = default(PatientGroup);
            // Example: Tot [X order 3, Y order 1], none selected; picking X marks it and yields
            // [X], then picking Y yields [X, Y] before ordering.
            foreach (var el in GroupsTot)
            {
                if (value.Name == el.Name)
                {
                    if (el.IsSelected == false)
                    {
                        el.IsSelected = true;
                        GroupsSelected.Add(el);
                    }
                    else
                    {
                        el.IsSelected = false;
                        pcRemove = GroupsSelected.Find(item => item.Name == value.Name);
                    }
                }
                newTot.Add(el);
            }
            if(pcRemove != null)
            {
                GroupsSelected.Remove(pcRemove);
                var index = newTot.FindIndex(item => item.Name == pcRemove.Name);
                newTot[index].IsSelected = false;
            }
            // The deferred query still enumerates the previous list object after the property is
            // replaced, so [X, Y] becomes [Y, X].
            var sortedSelected = GroupsSelected.OrderBy(element => element.Order);
            GroupsSelected = new List<PatientGroup>();
            foreach(var so in sortedSelected)
            {
                newSelected.Add(so);
            }
            GroupsSelected = newSelected;
            // Publishes a new list of the same group objects so bound views pick up the changed
            // selection flags.
            Groups = newTot;
            Group = null;
        }
        private void OpenGroupDialog()
        {
            try
            {
                // Edit mode is left before the owner's callback so it sees the updated flags.
                IsEdit = false;
                IsReadOnly = false;
                GroupFieldsChangedEvent?.Invoke(this);
            }
            catch(Exception ex)
            {
                // Errors raised by the callback are logged under this method's name and rethrown
                // to the caller.
                LogManager.GetLogger(Global.CurrentMethod()).ErrorFormat("PatientGroupControlModelView.OpenGroupDialog: {0}", ex);
                throw;
            }
        }

        private object DatabaseCommandHandler(object cmd)
        {
            // Without a business API the command is not passed on and null is returned; otherwise
            // the object left in the ref argument is returned.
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
