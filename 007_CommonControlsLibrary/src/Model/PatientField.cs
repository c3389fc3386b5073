/*
 * Holds the settings of one patient data field for binding: its ID, translated label, and values
 * for activity, requirement, visibility, sorting, customisation and its position in two views.
 * Each setter acts only when the value differs and then notifies with the property name. IsActive
 * also zeroes NormalView and AdvancedView when it turns false.
 */
using BusinessSystemExternalControlsLibrary;
using System;

namespace CommonControlsLibrary.Model
{
    public class PatientField : ViewModelBase
    {
        private string _id;
        public string ID
        {
            get
            {
                return _id;
            }
            set
            {
                if (_id != value)
                {
                    _id = value;
                    OnPropertyChanged("ID");
                }
            }
        }

        private string _translatedName;
        public string TranslatedName
        {
            get
            {
                return _translatedName;
            }
            set
            {
                if (_translatedName != value)
                {
                    _translatedName = value;
                    OnPropertyChanged("TranslatedName");
                }
            }
        }

        private bool _isActive;
        public bool IsActive
        {
            get
            {
                return _isActive;
            }
            set
            {
                // The field is assigned before the check below reads IsActive, so the check sees
                // the new value. For example, with NormalView 3 and AdvancedView 5, setting
                // IsActive to false makes both 0. Setting it back to true leaves them at 0 until
                // they are assigned again.
                if (_isActive != value)
                {
                    _isActive = value;

                    // check if isactive is false
                    if (!IsActive)
                    {
                        // reset both views
                        NormalView = AdvancedView = 0;
                    }

                    // This runs after the views are reset, so their notifications come before the
                    // one for IsActive.
                    OnPropertyChanged("IsActive");
                }
            }
        }

        private bool _isRequired;
        public bool IsRequired
        {
            get
            {
                return _isRequired;
            }
            set
            {
                if (_isRequired != value)
                {
                    _isRequired = value;
                    OnPropertyChanged("IsRequired");
                }
            }
        }

        /// <summary>
        /// No range check is made here. 0 is the value IsActive writes when the field is
        /// deactivated.
        /// </summary>
        private int _normalView;
        public int NormalView
        {
            get
            {
                return _normalView;
            }
            set
            {
                if (_normalView != value)
                {
                    _normalView = value;
                    OnPropertyChanged("NormalView");
                }
            }
        }

        private int _advancedView;
        public int AdvancedView
        {
            get
            {
                return _advancedView;
            }
            set
            {
                if (_advancedView != value)
                {
                    _advancedView = value;
                    OnPropertyChanged("AdvancedView");
                }
            }
        }

        /// <summary>
        /// Independent of IsActive; deactivating a field leaves this flag as it was.
        /// </summary>
        private bool _isVisble;
        public bool IsVisble
        {
            get
            {
                return _isVisble;
            }
            set
            {
                if (_isVisble != value)
                {
                    _isVisble = value;
                    OnPropertyChanged("IsVisble");
                }
            }
        }

        private bool _isSorted;
        public bool IsSorted
        {
            get
            {
                return _isSorted;
            }
            set
            {
                if (_isSorted != value)
                {
                    _isSorted = value;
                    OnPropertyChanged("IsSorted");
                }
            }
        }

        /// <summary>
        /// Stored separately from IsSorted; neither setter changes the other.
        /// </summary>
        private string _sortValue;
        public string SortValue
        {
            get
            {
                return _sortValue;
            }
            set
            {
                if (_sortValue != value)
                {
                    _sortValue = value;
                    OnPropertyChanged("SortValue");
                }
            }
        }

        /// <summary>
        /// Any int is accepted, including negatives and duplicates shared with other fields.
        /// </summary>
        private int _index;
        public int Index
        {
            get
            {
                return _index;
            }
            set
            {
                if (_index != value)
                {
                    _index = value;
                    OnPropertyChanged("Index");
                }
            }
        }        

        private bool _isCustomizable;
        /// <summary>
        /// The field's label may be renamed by the user (the "Customizable" attribute).
        /// </summary>
        public bool IsCustomizable
        {
            get
            {
                return _isCustomizable;
            }
            set
            {
                if (_isCustomizable != value)
                {
                    _isCustomizable = value;
                    OnPropertyChanged("IsCustomizable");
                }
            }
        }
    }
}
