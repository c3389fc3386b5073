/*
 * Builds and runs an advanced patient search from a paged panel of seven criteria sections:
 * personal data, address data with categories, other data (user), sessions (patient activity),
 * devices, journals, and AC/BC hearing-loss ranges. Every criterion setter calls that section's
 * Set...ButtonBackground method. That method picks one of four shared styles from whether the
 * section holds any criterion and whether it is on the visible page, and switches IsSearchEnabled
 * on. The Next, Previous and top-navigation commands move between four pages by toggling section
 * visibility, Grid.Column values and the page indices _nextIndex and _previousIndex. Search first
 * runs IsSearchDataValid, which also computes the session date range. A worker thread then packs
 * every field into AdvancedSearchData, runs a job through the business API, polls it and raises
 * AdvancedSearch with the matching patient IDs. Clear commands reset one section or all of them; a
 * full clear raises AdvancedSearch with a null list.
 */
using BusinessSystemExternalControlsLibrary;
using BusinessSystemExternalControlsLibrary.Implementation;
using CommonControlsLibrary.Implementation;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.Common;
using PRIVEVEX.Noah.CommonUtil;
using log4net;
using NoahSystemCS_SharedLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace CommonControlsLibrary.ViewModel
{
    /// <summary>
    /// Derives from ViewModelBase, whose OnPropertyChanged every setter here calls with the
    /// property name written as a string literal. Renaming a property without also changing that
    /// string leaves bindings to it without change notices. Most setters compare old and new values
    /// first, so assigning an unchanged value raises nothing. The exceptions are CategoryList,
    /// MakeupCategoryList, IsAND and MakeupSelectedCategory, which notify on every assignment.
    /// </summary>
    public class AdvancedSearchControlViewModel : ViewModelBase
    {
        /// <summary>
        /// The two values ControlHeight switches between. DEFAULT_CONTROL_HEIGHT applies while the
        /// BC check box is unchecked or hearing loss is hidden. BC_CONTROL_HEIGHT applies while BC
        /// is checked and the hearing-loss page is showing.
        /// </summary>
        private const int DEFAULT_CONTROL_HEIGHT = 256;
        private const int BC_CONTROL_HEIGHT = 312;

        /// <summary>
        /// Inclusive lower limits that GetBounds hands to IsValidData for AC and BC entries. For
        /// example, -10 passes and -11 fails for both.
        /// </summary>
        private const int AC_LOWER_BOUND = -10;
        private const int BC_LOWER_BOUND = -10;

        /// <summary>
        /// Inclusive upper limits: an AC bound of 130 passes and 131 fails, while a BC bound above
        /// 90 already fails. The BC range is therefore narrower on the high side only.
        /// </summary>
        private const int AC_UPPER_BOUND = 130;
        private const int BC_UPPER_BOUND = 90;

        /// <summary>
        /// Inclusive limits for MinAge and MaxAge, applied through GetBounds with PersonalDataAge.
        /// Ages 0 and 130 pass, -1 and 131 fail.
        /// </summary>
        private const int AGE_LOWER_BOUND = 0;
        private const int AGE_UPPER_BOUND = 130;

        #region Member variables

        /// <summary>
        /// Supplies the day, month and interval lists and their default and initial entries, and
        /// computes the interval end date. Created in the constructor before anything reads the
        /// lazy list properties.
        /// </summary>
        AdvancedSearchDateHelper _advancedSearchDateHelper;
        /// <summary>
        /// The gateway for every job, manufacturer and category command. GPDPHandler, GPDPHandler2
        /// and DatabaseCommandHandler check it for null before use. MonthList, IntervalList and
        /// GetManufacturers read members of it directly.
        /// </summary>
        private BusinessAPI _businessAPI;

        /// <summary>
        /// The four section-button styles are looked up by resource key once, when the instance is
        /// created, so Application.Current must already hold these keys. A missing key leaves the
        /// field null through the as cast. IsAnySearchButtonActive compares each section background
        /// against these exact instances by reference.
        /// </summary>
        private Style _visibleButtonSyle = Application.Current.Resources["VisibleStyle"] as Style;
        private Style _invisibleButtonSyle = Application.Current.Resources["InvisibleStyle"] as Style;
        private Style _visibleAndActiveButtonSyle = Application.Current.Resources["VisibleAndActiveStyle"] as Style;
        private Style _invisibleAndActiveButtonSyle = Application.Current.Resources["InvisibleAndActiveStyle"] as Style;

        /// <summary>
        /// Which sections the current page shows. Each visibility setter also re-runs its section's
        /// background method, so the button switches between the visible and invisible style
        /// variants when the page changes.
        /// </summary>
        private bool _isPersonalDataVisible;
        private bool _isAddressDataVisible;
        private bool _isDevicesVisible;
        private bool _isSessionsVisible;
        private bool _isOtherDataVisible;
        private bool _isHearingLossVisible;
        private bool _isJournalsVisible;
        /// <summary>
        /// Mirrors the BC check box. Changing it alone does not resize anything. The BC check box
        /// actions change the row heights and ControlHeight, and the IsHearingLossVisible setter
        /// only reads this flag.
        /// </summary>
        private bool _isBCChecked;

        /// <summary>
        /// Navigation and activity-date state. These flags back the Next and Previous arrows, and
        /// show whether the activity date picker is enabled and which of its two modes, predefined
        /// offset or user-picked date, is in use.
        /// </summary>
        private bool _isNextButtonVisible = false;
        private bool _isPreviousButtonVisible = false;
        private bool _isActivityDateEnabled;
        private bool _isPredefinedDateSelected;
        private bool _isUserdefinedDateSelected;

        /// <summary>
        /// Decide which field of the search data receives the selected user name.
        /// IsUserNameForAction takes priority when both are true. ClearOtherData restores
        /// IsUserNameForAction as the default.
        /// </summary>
        private bool _isUserNameForAction;
        private bool _isUserNameWhoCreatedPatient;

        private bool _isSeparaterVisible;

        /// <summary>
        /// Marks the birth-date selection as in use. While true it alone makes the Personal Data
        /// section count as active, even before a day or month is chosen.
        /// </summary>
        private bool _isEnabled;

        /// <summary>
        /// Encode the current page as a pair: 1/0 on page one, 2/1 on page two and 3/2 on page
        /// three. The hearing-loss page is 3/3 after Next or 4/3 after top navigation.
        /// OnNextButtonCommand and OnPreviousButtonCommand branch on these values.
        /// </summary>
        private int _nextIndex;
        private int _previousIndex;

        /// <summary>
        /// Grid.Column values for each section. A page places its left section in column 2 and its
        /// right section in column 4, and the hearing-loss section sits alone in column 2.
        /// </summary>
        private int _personalDataColumn;
        private int _addressDataColumn;
        private int _devicesColumn;
        private int _sessionsColumn;
        private int _otherDataColumn;
        private int _hearingLossColumn;
        private int _JournalsColumn;

        /// <summary>
        /// The current style of each section's button, always one of the four shared styles above
        /// once its background method has run.
        /// </summary>
        private Style _personalDataButtonBackground;
        private Style _addressDataButtonBackground;
        private Style _otherDataButtonBackground;
        private Style _sessionsButtonBackground;
        private Style _devicesButtonBackground;
        private Style _hearingLossButtonBackground;
        private Style _journalsButtonBackground;

        //personal data
        private string _patientName;
        /// <summary>
        /// Nullable so that null means "no filter". GetGender turns the two flags into 1, 2 or
        /// null, and the button logic counts any non-null value, including false, as a criterion.
        /// </summary>
        private bool? _isMale;
        private bool? _isFemale;
        /// <summary>
        /// Built from the selected day and month in the current year by SetBirthDay and
        /// SetBirthDayFromMonth. It is cleared to null when the day text is not a number or the
        /// section is cleared.
        /// </summary>
        private DateTime? _birthDate;
        private int? _minAge;
        private int? _maxAge;
        private string _physician;

        /// <summary>
        /// Backing fields for the day and month drop-downs. The string getters fill in helper
        /// defaults lazily. The index fields decide whether a new selection rebuilds BirthDate:
        /// index 0 changes nothing.
        /// </summary>
        private ThreadSafeObservableCollection<string> _DayList;
        private string _SelectedDay;
        private int _SelectedDayIndex;

        private ThreadSafeObservableCollection<string> _MonthList;
        private string _SelectedMonth;
        private int _SelectedMonthIndex;

        /// <summary>
        /// Backing fields for the interval drop-down, whose text IntervalEndDate passes to the
        /// helper together with the day, month and birth date.
        /// </summary>
        private ThreadSafeObservableCollection<string> _IntervalList;
        private string _SelectedInterval;

        //address data
        private string _address;
        private string _city;
        private string _province;
        private string _zipCode;
        private string _country;

        // device data
        private string _makeupSelectedCategory;
        private string _serialNumber;
        private string _aidName;
        private DateTime? _fittingStartDate;
        private DateTime? _fittingEndDate;

        //session data
        private List<SessionDateType> _sessionDateTypes;
        /// <summary>
        /// The chosen entry of SessionDateTypes. Its ID drives the activity date options, the
        /// session range in IsSessionDataValid and the LastActionType in SetSelectedSessionData: 0
        /// means none, 1 to 5 are recent types and 6 to 10 are prior-to types.
        /// </summary>
        private SessionDateType _selectedSessionDateType;

        /// <summary>
        /// Switched between the recent and prior-to option lists by
        /// OnPatientActivitySelectionChangedAction. The selected entry's ID, 1 to 4, picks the
        /// offset in GetRecentDate or GetPriorToDate.
        /// </summary>
        private List<SessionDateType>  _activityDateValues;
        private SessionDateType _selectedActivityDateValues;

        /// <summary>
        /// The computed session range sent with the search. IsSessionDataValid writes these from
        /// the activity selection rather than from direct user input.
        /// </summary>
        private DateTime? _sessionStartDate;
        private DateTime? _sessionEndDate;

        //journal data
        private DateTime? _startDate;
        private DateTime? _endDate;

        /// <summary>
        /// A user-picked date. It replaces the predefined offset as the start of a recent range or
        /// as the end of a prior-to range.
        /// </summary>
        private DateTime? _patientActivityUserDefinedDate;
        /// <summary>
        /// Manufacturer choices. Index 0 is always the placeholder with Code -1, which
        /// GetAdvancedSearchData turns into "no manufacturer filter".
        /// </summary>
        private ThreadSafeObservableCollection<DevicesManufacturer> _manufacturerList;
        private DevicesManufacturer _selectedManufacturer;

        /// <summary>
        /// Label texts placed before and after the activity date drop-down. The recent types fill
        /// them from resources and the prior-to types blank them.
        /// </summary>
        private string _patientActivityEndDatePrefix;
        private string _patientActivityEndDateSuffix;

        /// <summary>
        /// Patient state filters. GetActivePatient gives true when IsActive is true, false when
        /// IsNotActive is true, and null otherwise.
        /// </summary>
        private bool? _isActive;
        private bool? _isNotActive;

        /// <summary>
        /// Users for the Other Data section. Index 0 is the placeholder with ID -1, which means "no
        /// user filter".
        /// </summary>
        private List<NoahUser> _users;
        private NoahUser _selectedUser;

        /// <summary>
        /// Heights of the BC row. Zero pixels collapses it and one star shows it; the BC check box
        /// actions set both.
        /// </summary>
        private GridLength _bCRowMinHeight;
        private GridLength _bCRowMaxHeight;

        /// <summary>
        /// Error banner text, kept alongside _isErrorMessageVisible by ShowErrorMessage and
        /// HideErrorMessage.
        /// </summary>
        private string _errorMessage;
        private int _controlHeight;

        /// <summary>
        /// Switched on by any section background method that finds a criterion. Only ClearAllData
        /// switches it off again.
        /// </summary>
        private bool _isSearchEnabled;
        private bool _isErrorMessageVisible;

        /// <summary>
        /// Raised around the worker threads that run a search or announce a full clear.
        /// </summary>
        private bool _isWaiting;
        private bool _isClearAllEnabled;

        private string _subject;
        private string _contents;

        /// <summary>
        /// Null until the category drop-down is first opened or ClearAddressData runs. The Address
        /// Data button check and GetAdvancedSearchData guard against null; UpdateMakeupCategoryList
        /// and IsOperatorEnabled do not.
        /// </summary>
        private ThreadSafeObservableCollection<Category> _categoryList;

        //hearing loss - AC data
        private int? _aCMin125;
        /// <summary>
        /// Min and max bounds for each AC frequency from 125 to 20k, where null means unbounded on
        /// that side. GetACData pairs them into one entry per frequency that has at least one
        /// bound.
        /// </summary>
        private int? _aCMax125;
        private int? _aCMin250;
        private int? _aCMax250;
        private int? _aCMin500;
        private int? _aCMax500;
        private int? _aCMin750;
        private int? _aCMax750;
        private int? _aCMin1k;
        private int? _aCMax1k;
        private int? _aCMin1500;
        private int? _aCMax1500;
        private int? _aCMin2k;
        private int? _aCMax2k;
        private int? _aCMin3k;
        private int? _aCMax3k;
        private int? _aCMin4k;
        private int? _aCMax4k;
        private int? _aCMin6k;
        private int? _aCMax6k;
        private int? _aCMin8k;
        private int? _aCMax8k;
        private int? _aCMin12k;
        private int? _aCMax12k;
        private int? _aCMin16k;
        private int? _aCMax16k;
        private int? _aCMin20k;
        private int? _aCMax20k;

        //hearing loss - BC data
        private int? _bCMin125;
        /// <summary>
        /// The same fourteen frequencies for BC. IsHearingLossDataValid checks them against the BC
        /// limits, and GetBCData packs them.
        /// </summary>
        private int? _bCMax125;
        private int? _bCMin250;
        private int? _bCMax250;
        private int? _bCMin500;
        private int? _bCMax500;
        private int? _bCMin750;
        private int? _bCMax750;
        private int? _bCMin1k;
        private int? _bCMax1k;
        private int? _bCMin1500;
        private int? _bCMax1500;
        private int? _bCMin2k;
        private int? _bCMax2k;
        private int? _bCMin3k;
        private int? _bCMax3k;
        private int? _bCMin4k;
        private int? _bCMax4k;
        private int? _bCMin6k;
        private int? _bCMax6k;
        private int? _bCMin8k;
        private int? _bCMax8k;
        private int? _bCMin12k;
        private int? _bCMax12k;
        private int? _bCMin16k;
        private int? _bCMax16k;
        private int? _bCMin20k;
        private int? _bCMax20k;

        /// <summary>
        /// Created lazily by their property getters and cached, so the view always receives the
        /// same command instance.
        /// </summary>
        private ICommand _nextButtonCommand;
        private ICommand _previousButtonCommand;
        private ICommand _clearButtonCommand;
        private ICommand _searchButtonCommand;

        #endregion

        /// <summary>
        /// Raised with the patient IDs of a finished search, or with a null list after everything
        /// is cleared. Both come from worker threads, so handlers do not run on the UI thread.
        /// </summary>
        public event PMAdvancedSearch AdvancedSearch;

        #region Properties
        /// <summary>
        /// Element to represent PersonalDataButton status.
        /// </summary>
        public Style PersonalDataButtonBackground
        {
            get { return _personalDataButtonBackground; }
            set
            {
                // Reference comparison of Style objects: assigning the same shared style again
                // raises nothing. Only a switch between the four styles notifies the view.
                if (_personalDataButtonBackground != value)
                {
                    _personalDataButtonBackground = value;
                    OnPropertyChanged("PersonalDataButtonBackground");
                }
            }
        }

        /// <summary>
        /// Element to represent AddressDataButton status.
        /// </summary>
        public Style AddressDataButtonBackground
        {
            get { return _addressDataButtonBackground; }
            set
            {
                if (_addressDataButtonBackground != value)
                {
                    _addressDataButtonBackground = value;
                    OnPropertyChanged("AddressDataButtonBackground");
                }
            }
        }

        /// <summary>
        /// Element to represent OtherDataButton status.
        /// </summary>
        public Style OtherDataButtonBackground
        {
            get { return _otherDataButtonBackground; }
            set
            {
                if (_otherDataButtonBackground != value)
                {
                    _otherDataButtonBackground = value;
                    OnPropertyChanged("OtherDataButtonBackground");
                }
            }
        }

        /// <summary>
        /// Element to represent SessionsButton status.
        /// </summary>
        public Style SessionsButtonBackground
        {
            get { return _sessionsButtonBackground; }
            set
            {
                if (_sessionsButtonBackground != value)
                {
                    _sessionsButtonBackground = value;
                    OnPropertyChanged("SessionsButtonBackground");
                }
            }
        }

        /// <summary>
        /// Element to represent DevicesButton status.
        /// </summary>
        public Style DevicesButtonBackground
        {
            get { return _devicesButtonBackground; }
            set
            {
                if (_devicesButtonBackground != value)
                {
                    _devicesButtonBackground = value;
                    OnPropertyChanged("DevicesButtonBackground");
                }
            }
        }

        /// <summary>
        /// Element to represent HearingLossButton status.
        /// </summary>
        public Style HearingLossButtonBackground
        {
            get { return _hearingLossButtonBackground; }
            set
            {
                if (_hearingLossButtonBackground != value)
                {
                    _hearingLossButtonBackground = value;
                    OnPropertyChanged("HearingLossButtonBackground");
                }
            }
        }

        /// <summary>
        /// Element to represent JournalsButton status.
        /// </summary>
        public Style JournalsButtonBackground
        {
            get { return _journalsButtonBackground; }
            set
            {
                if (_journalsButtonBackground != value)
                {
                    _journalsButtonBackground = value;
                    OnPropertyChanged("JournalsButtonBackground");
                }
            }
        }

        /// <summary>
        /// Element to represent the visibility of PersonalData Control.
        /// </summary>
        public bool IsPersonalDataVisible
        {
            get
            {
                return _isPersonalDataVisible;
            }
            set
            {
                if (_isPersonalDataVisible != value)
                {
                    _isPersonalDataVisible = value;
                    OnPropertyChanged("IsPersonalDataVisible");
                }
                // The background refresh sits outside the change check, so even assigning the
                // current value recomputes the button style. This is how the constructor's false
                // assignments give those buttons their first style.
                SetPersonalDataButtonBackground();
            }
        }

        /// <summary>
        /// Element to represent the visibility of AddressData Control.
        /// </summary>
        public bool IsAddressDataVisible
        {
            get
            {
                return _isAddressDataVisible;
            }
            set
            {
                if (_isAddressDataVisible != value)
                {
                    _isAddressDataVisible = value;
                    OnPropertyChanged("IsAddressDataVisible");
                }
                SetAddressDataButtonBackground();
            }
        }

        /// <summary>
        /// Element to represent the visibility of Devices Control.
        /// </summary>
        public bool IsDevicesVisible
        {
            get
            {
                return _isDevicesVisible;
            }
            set
            {
                if (_isDevicesVisible != value)
                {
                    _isDevicesVisible = value;
                    OnPropertyChanged("IsDevicesVisible");
                }
                SetDevicesButtonBackground();
            }
        }

        /// <summary>
        /// Element to represent the visibility of Sessions Control.
        /// </summary>
        public bool IsSessionsVisible
        {
            get
            {
                return _isSessionsVisible;
            }
            set
            {
                if (_isSessionsVisible != value)
                {
                    _isSessionsVisible = value;
                    OnPropertyChanged("IsSessionsVisible");
                }
                SetSessionsButtonBackground();
            }
        }

        /// <summary>
        /// Element to represent the visibility of OtherData Control.
        /// </summary>
        public bool IsOtherDataVisible
        {
            get
            {
                return _isOtherDataVisible;
            }
            set
            {
                if (_isOtherDataVisible != value)
                {
                    _isOtherDataVisible = value;
                    OnPropertyChanged("IsOtherDataVisible");
                }
                SetOtherDataButtonBackground();
            }
        }

        /// <summary>
        /// Element to represent the visibility of HearingLoss Control.
        /// </summary>
        public bool IsHearingLossVisible
        {
            get
            {
                return _isHearingLossVisible;
            }
            set
            {
                if (_isHearingLossVisible != value)
                {
                    _isHearingLossVisible = value;

                    // Hiding hearing loss always restores DEFAULT_CONTROL_HEIGHT. Showing it sets
                    // BC_CONTROL_HEIGHT only when BC is checked; otherwise the height stays as it
                    // was, which is DEFAULT_CONTROL_HEIGHT after the unchecked action.
                    if (!_isHearingLossVisible)
                    {
                        ControlHeight = DEFAULT_CONTROL_HEIGHT;
                    }
                    else if (IsBCChecked)
                    {
                        ControlHeight = BC_CONTROL_HEIGHT;
                    }

                    OnPropertyChanged("IsHearingLossVisible");
                }

                SetHearingLossButtonBackground();
            }
        }

        /// <summary>
        /// Element to represent the visibility of Journals Control.
        /// </summary>
        public bool IsJournalsVisible
        {
            get
            {
                return _isJournalsVisible;
            }
            set
            {
                if (_isJournalsVisible != value)
                {
                    _isJournalsVisible = value;
                    OnPropertyChanged("IsJournalsVisible");
                }

                // Recomputes the Journals button so it matches the new page visibility.
                SetJournalsButtonBackground();
            }
        }

        /// <summary>
        /// Element to represent the visibility of next arrow.
        /// </summary>
        public bool IsNextButtonVisible
        {
            get
            {
                return _isNextButtonVisible;
            }
            set
            {
                if (_isNextButtonVisible != value)
                {
                    _isNextButtonVisible = value;
                    OnPropertyChanged("IsNextButtonVisible");
                }
            }
        }

        /// <summary>
        /// Element to represent the visibility of separater arrow.
        /// </summary>
        public bool IsSeparaterVisible
        {
            get
            {
                return _isSeparaterVisible;
            }
            set
            {
                if (_isSeparaterVisible != value)
                {
                    _isSeparaterVisible = value;
                    OnPropertyChanged("IsSeparaterVisible");
                }
            }
        }

        /// <summary>
        /// Element to represent the visibility of previous arrow.
        /// </summary>
        public bool IsPreviousButtonVisible
        {
            get
            {
                return _isPreviousButtonVisible;
            }
            set
            {
                if (_isPreviousButtonVisible != value)
                {
                    _isPreviousButtonVisible = value;
                    OnPropertyChanged("IsPreviousButtonVisible");
                }
            }
        }

        /// <summary>
        /// Element to represent the visibility of BC data.
        /// </summary>
        public bool IsBCChecked
        {
            get
            {
                return _isBCChecked;
            }
            set
            {
                // Only stores the flag; the BC rows and ControlHeight are resized by
                // OnBCCheckBoxCheckedAction and OnBCCheckBoxUncheckedAction.
                if (_isBCChecked != value)
                {
                    _isBCChecked = value;
                    OnPropertyChanged("IsBCChecked");
                }
            }
        }

        /// <summary>
        /// Element to represent the visibility of user selection for item added or edited.
        /// </summary>
        public bool IsUserNameForAction
        {
            get
            {
                return _isUserNameForAction;
            }
            set
            {
                if (_isUserNameForAction != value)
                {
                    _isUserNameForAction = value;
                    // Switching between the two user modes refreshes the Other Data button. Its
                    // active state depends only on SelectedUser, so the style changes only when
                    // visibility has changed meanwhile.
                    SetOtherDataButtonBackground();
                    OnPropertyChanged("IsUserNameForAction");
                }
            }
        }

        /// <summary>
        /// Element to represent the visibility of user selection for client that created patient.
        /// </summary>
        public bool IsUserNameWhoCreatedPatient
        {
            get
            {
                return _isUserNameWhoCreatedPatient;
            }
            set
            {
                if (_isUserNameWhoCreatedPatient != value)
                {
                    _isUserNameWhoCreatedPatient = value;
                    SetOtherDataButtonBackground();
                    OnPropertyChanged("IsUserNameWhoCreatedPatient");
                }
            }
        }

        /// <summary>
        /// Element to manipulate the Grid.Column property in XAML for PersonalData.
        /// </summary>
        public int PersonalDataColumn
        {
            get
            {
                return _personalDataColumn;
            }
            set
            {
                if (_personalDataColumn != value)
                {
                    _personalDataColumn = value;
                    OnPropertyChanged("PersonalDataColumn");
                }
            }
        }

        /// <summary>
        /// Element to manipulate the Grid.Column property in XAML for AddressData.
        /// </summary>
        public int AddressDataColumn
        {
            get
            {
                return _addressDataColumn;
            }
            set
            {
                if (_addressDataColumn != value)
                {
                    _addressDataColumn = value;
                    OnPropertyChanged("AddressDataColumn");
                }
            }
        }

        /// <summary>
        /// Element to manipulate the Grid.Column property in XAML for Devices.
        /// </summary>
        public int DevicesColumn
        {
            get
            {
                return _devicesColumn;
            }
            set
            {
                if (_devicesColumn != value)
                {
                    _devicesColumn = value;
                    OnPropertyChanged("DevicesColumn");
                }
            }
        }

        /// <summary>
        /// Element to manipulate the Grid.Column property in XAML for Sessions.
        /// </summary>
        public int SessionsColumn
        {
            get
            {
                return _sessionsColumn;
            }
            set
            {
                if (_sessionsColumn != value)
                {
                    _sessionsColumn = value;
                    OnPropertyChanged("SessionsColumn");
                }
            }
        }

        /// <summary>
        /// Element to manipulate the Grid.Column property in XAML for OtherData.
        /// </summary>
        public int OtherDataColumn
        {
            get
            {
                return _otherDataColumn;
            }
            set
            {
                if (_otherDataColumn != value)
                {
                    _otherDataColumn = value;
                    OnPropertyChanged("OtherDataColumn");
                }
            }
        }

        /// <summary>
        /// Element to manipulate the Grid.Column property in XAML for HearingLoss.
        /// </summary>
        public int HearingLossColumn
        {
            get
            {
                return _hearingLossColumn;
            }
            set
            {
                if (_hearingLossColumn != value)
                {
                    _hearingLossColumn = value;
                    OnPropertyChanged("HearingLossColumn");
                }
            }
        }

        /// <summary>
        /// Element to manipulate the Grid.Column property in XAML for Journals.
        /// </summary>
        public int JournalsColumn
        {
            get
            {
                return _JournalsColumn;
            }
            set
            {
                if (_JournalsColumn != value)
                {
                    _JournalsColumn = value;
                    OnPropertyChanged("JournalsColumn");
                }
            }
        }

        /// <summary>
        /// Property to enable or disable SearchButton.
        /// </summary>
        public bool IsSearchEnabled
        {
            get
            {
                return _isSearchEnabled;
            }
            set
            {
                // No background method sets this back to false. After every criterion is removed
                // it stays true until ClearAllData runs.
                if (_isSearchEnabled != value)
                {
                    _isSearchEnabled = value;
                    OnPropertyChanged("IsSearchEnabled");
                }
            }
        }

        /// <summary>
        /// Property to enable or disable date picker.
        /// </summary>
        public bool IsActivityDateEnabled
        {
            get
            {
                return _isActivityDateEnabled;
            }
            set
            {
                if (_isActivityDateEnabled != value)
                {
                    _isActivityDateEnabled = value;
                    OnPropertyChanged("IsActivityDateEnabled");
                }
            }
        }

        /// <summary>
        /// Property to enable or disable date drop down menu.
        /// </summary>
        public bool IsPredefinedDateSelected
        {
            get
            {
                return _isPredefinedDateSelected;
            }
            set
            {
                if (_isPredefinedDateSelected != value)
                {
                    _isPredefinedDateSelected = value;
                    OnPropertyChanged("IsPredefinedDateSelected");
                }
            }
        }

        /// <summary>
        /// Property to enable or disable date type.
        /// </summary>
        public bool IsUserdefinedDateSelected
        {
            get
            {
                return _isUserdefinedDateSelected;
            }
            set
            {
                if (_isUserdefinedDateSelected != value)
                {
                    _isUserdefinedDateSelected = value;
                    OnPropertyChanged("IsUserdefinedDateSelected");
                }
            }
        }

        /// <summary>
        /// Name of the patient to search.
        /// Property used for Personal Data section.
        /// </summary>
        public string PatientName
        {
            get
            {
                return _patientName;
            }
            set
            {
                // The field is stored before SetPersonalDataButtonBackground runs because that
                // method reads the backing fields. A name made only of whitespace does not count
                // as a criterion there.
                if (_patientName != value)
                {
                    _patientName = value;
                    SetPersonalDataButtonBackground();
                    OnPropertyChanged("PatientName");
                }
            }
        }

        /// <summary>
        /// Gender - Male.
        /// Property used for Personal Data section.
        /// </summary>
        public bool? IsMale
        {
            get
            {
                return _isMale;
            }
            set
            {
                // IsMale and IsFemale are independent nullable flags. The button logic tests
                // HasValue, so an explicit false still marks the section active until the section
                // is cleared back to null.
                if (_isMale != value)
                {
                    _isMale = value;
                    SetPersonalDataButtonBackground();
                    OnPropertyChanged("IsMale");
                }
            }
        }

        /// <summary>
        /// Gender - Female.
        /// Property used for Personal Data section.
        /// </summary>
        public bool? IsFemale
        {
            get
            {
                return _isFemale;
            }
            set
            {
                if (_isFemale != value)
                {
                    _isFemale = value;
                    SetPersonalDataButtonBackground();
                    OnPropertyChanged("IsFemale");
                }
            }
        }

        /// <summary>
        /// Min age of patient.
        /// Property used for Personal Data section.
        /// </summary>
        public int? MinAge
        {
            get
            {
                return _minAge;
            }
            set
            {
                // Age ranges are checked only at search time by IsPersonalDataValid. An
                // out-of-range age still marks the section active here.
                if (_minAge != value)
                {
                    _minAge = value;
                    SetPersonalDataButtonBackground();
                    OnPropertyChanged("MinAge");
                }
            }
        }

        /// <summary>
        /// Max age of patient.
        /// Property used for Personal Data section.
        /// </summary>
        public int? MaxAge
        {
            get
            {
                return _maxAge;
            }
            set
            {
                if (_maxAge != value)
                {
                    _maxAge = value;
                    SetPersonalDataButtonBackground();
                    OnPropertyChanged("MaxAge");
                }
            }
        }

        /// <summary>
        /// Date drop down menu(Personal Data).
        /// </summary>
        public DateTime? BirthDate
        {
            get
            {
                return _birthDate;
            }
            set
            {
                // Also written by SetBirthDay and SetBirthDayFromMonth whenever a day or month is
                // chosen, so the button refreshes through this setter too.
                if (_birthDate != value)
                {
                    _birthDate = value;
                    SetPersonalDataButtonBackground();
                    OnPropertyChanged("BirthDate");
                }
            }
        }

        /// <summary>
        /// Property to contain list of days to be displayed on drop down menu.
        /// </summary>
        public ThreadSafeObservableCollection<string> DayList
        {
            get
            {
                // Lazily filled with the helper's general day list on first read. A month
                // selection later replaces it with the days for that month.
                if (_DayList == null)
                {
                    _DayList = _advancedSearchDateHelper.GetListOfDays();
                }

                return _DayList;
            }
            set
            {
                if (_DayList != value)
                {
                    _DayList = value;
                    OnPropertyChanged("DayList");
                }
            }
        }

        /// <summary>
        /// Property to contain the selected item in the day list of Personal Data date drop down menu.
        /// </summary>
        public string SelectedDay
        {
            get
            {
                // Reading an empty or null selection falls back to the helper's default day and
                // keeps it. After a clear, the next read shows the default again.
                if (string.IsNullOrEmpty(_SelectedDay))
                {
                    _SelectedDay = _advancedSearchDateHelper.GetDefaultDay();
                }
                return _SelectedDay;
            }
            set
            {
                if (_SelectedDay != value)
                {
                    _SelectedDay = value;
                    OnPropertyChanged("SelectedDay");

                    // At index 0 the text is only stored and BirthDate is left alone. Any other
                    // index enables the birth-date filter and rebuilds BirthDate through
                    // SetBirthDay.
                    if (SelectedDayIndex != 0)
                    {
                        IsEnabled = true;
                        SetBirthDay();
                        SetPersonalDataButtonBackground();
                    }
                }
            }
        }

        /// <summary>
        /// Property to contain the index of the selected item in the day list of Personal Data date drop down menu.
        /// </summary>
        public int SelectedDayIndex
        {
            get
            {
                return _SelectedDayIndex;
            }
            set
            {
                if (_SelectedDayIndex != value)
                {
                    _SelectedDayIndex = value;
                    OnPropertyChanged("SelectedDayIndex");
                }
            }
        }

        /// <summary>
        /// Property to contain list of month or day to be displayed on Personal Data date drop down menu.
        /// If the drop down is displayed for first time under "select a month" selection the months will
        /// be displayed. Afterwards days will be selected to be displayed according to the selected month.
        /// </summary>
        public ThreadSafeObservableCollection<string> MonthList
        {
            get
            {
                if (_MonthList == null)
                {
                    // Lazily built in the business API's current language on first read.
                    // SetBirthDay separately requests the list for language 0 to match month
                    // names.
                    _MonthList = _advancedSearchDateHelper.GetListOfMonths(_businessAPI.LanguageID);
                }

                return _MonthList;
            }
            set
            {
                if (_MonthList != value)
                {
                    _MonthList = value;
                    OnPropertyChanged("MonthList");
                }
            }
        }

        /// <summary>
        /// Property to contain the selected item in the month list of Personal Data date drop down menu.
        /// </summary>
        public string SelectedMonth
        {
            get
            {
                // Same lazy default as SelectedDay, using the helper's default month.
                if (string.IsNullOrEmpty(_SelectedMonth))
                {
                    _SelectedMonth = _advancedSearchDateHelper.GetDefaultMonth();
                }
                return _SelectedMonth;
            }
            set
            {
                if (_SelectedMonth != value)
                {
                    _SelectedMonth = value;
                    // Only a real month (index other than 0) enables the filter, rebuilds
                    // BirthDate from the month index and narrows DayList to that month. The
                    // SelectedMonth notice is raised after all of that, whether or not the index
                    // was 0.
                    if (SelectedMonthIndex != 0)
                    {
                        IsEnabled = true;
                        SetBirthDayFromMonth();
                        SetPersonalDataButtonBackground();
                        // Replacing the list goes through the DayList setter, which raises its own
                        // change notice.
                        DayList = _advancedSearchDateHelper.GetListOfDays(value);
                    }

                    OnPropertyChanged("SelectedMonth");
                }
            }
        }

        /// <summary>
        /// Property to contain the index of the selected item in the month list of Personal Data date drop down menu.
        /// </summary>
        public int SelectedMonthIndex
        {
            get
            {
                return _SelectedMonthIndex;
            }
            set
            {
                if (_SelectedMonthIndex != value)
                {
                    _SelectedMonthIndex = value;
                    OnPropertyChanged("SelectedMonthIndex");
                }
            }
        }

        /// <summary>
        /// Property to contain list of The interval to be displayed in drop down menu.
        /// </summary>
        public ThreadSafeObservableCollection<string> IntervalList
        {
            get
            {
                if (_IntervalList == null)
                {
                    // Lazily built in the business API's current language, like MonthList.
                    _IntervalList = _advancedSearchDateHelper.GetListOfIntervals(_businessAPI.LanguageID);
                }

                return _IntervalList;
            }
            set
            {
                if (_IntervalList != value)
                {
                    _IntervalList = value;
                    OnPropertyChanged("IntervalList");
                    // Re-evaluates the Personal Data button when the list is replaced, although
                    // the list itself is not part of that button's criteria.
                    SetPersonalDataButtonBackground();
                }
            }
        }

        /// <summary>
        /// Property to contain The selected item in the drop down menu.
        /// </summary>
        public string SelectedInterval
        {
            get
            {
                if (string.IsNullOrEmpty(_SelectedInterval))
                {
                    // An empty selection falls back to the helper's default interval. The setter
                    // compares against this same default.
                    _SelectedInterval = _advancedSearchDateHelper.GetDefaultInterval();
                }
                return _SelectedInterval;
            }
            set
            {
                if (_SelectedInterval != value)
                {
                    _SelectedInterval = value;
                    OnPropertyChanged("SelectedInterval");

                    // Only a non-default interval while the birth-date filter is on refreshes the
                    // button. Choosing the default interval leaves the style as it was.
                    if ((_SelectedInterval != _advancedSearchDateHelper.GetDefaultInterval()) && IsEnabled)
                    {
                        SetPersonalDataButtonBackground();
                    }
                }
            }
        }

        /// <summary>
        /// Name of the physician to search.
        /// Property used for Personal Data section.
        /// </summary>
        public string Physician
        {
            get
            {
                return _physician;
            }
            set
            {
                if (_physician != value)
                {
                    _physician = value;
                    SetPersonalDataButtonBackground();
                    OnPropertyChanged("Physician");
                }
            }
        }

        /// <summary>
        /// Address to search.
        /// Property used for Address Data section.
        /// </summary>
        public string Address
        {
            get
            {
                return _address;
            }
            set
            {
                if (_address != value)
                {
                    // Address fields refresh the Address Data button, where whitespace-only text
                    // counts as empty.
                    _address = value;
                    SetAddressDataButtonBackground();
                    OnPropertyChanged("Address");
                }
            }
        }

        /// <summary>
        /// Province to search.
        /// Property used for Address Data section.
        /// </summary>
        public string Province
        {
            get
            {
                return _province;
            }
            set
            {
                if (_province != value)
                {
                    _province = value;
                    SetAddressDataButtonBackground();
                    OnPropertyChanged("Province");
                }
            }
        }

        /// <summary>
        /// Zip code to search.
        /// Property used for Address Data section.
        /// </summary>
        public string ZipCode
        {
            get
            {
                return _zipCode;
            }
            set
            {
                if (_zipCode != value)
                {
                    _zipCode = value;
                    SetAddressDataButtonBackground();
                    OnPropertyChanged("ZipCode");
                }
            }
        }

        /// <summary>
        ///City to search.
        /// Property used for Address Data section.
        /// </summary>
        public string City
        {
            get 
            { 
                return _city; 
            }
            set
            {
                if (_city != value)
                {
                    _city = value;
                    SetAddressDataButtonBackground();
                    OnPropertyChanged("City");
                }
            }
        }

        /// <summary>
        /// Country to search.
        /// Property used for Address Data section.
        /// </summary>
        public string Country
        {
            get
            {
                return _country;
            }
            set
            {
                if (_country != value)
                {
                    _country = value;
                    SetAddressDataButtonBackground();
                    OnPropertyChanged("Country");
                }
            }
        }

        /// <summary>
        /// Serial number to search.
        /// Property used for Devices section.
        /// </summary>
        public string SerialNumber
        {
            get 
            { 
                return _serialNumber; 
            }
            set
            {
                if (_serialNumber != value)
                {
                    _serialNumber = value;
                    SetDevicesButtonBackground();
                    OnPropertyChanged("SerialNumber");
                }
            }
        }

        /// <summary>
        /// Aid name to search.
        /// Property used for Devices section.
        /// </summary>
        public string AidName
        {
            get
            {
                return _aidName;
            }
            set
            {
                if (_aidName != value)
                {
                    _aidName = value;
                    SetDevicesButtonBackground();
                    OnPropertyChanged("AidName");
                }
            }
        }

        /// <summary>
        /// Fitting start date to search.
        /// Property used for Devices section.
        /// </summary>
        public DateTime? FittingStartDate
        {
            get 
            { 
                return _fittingStartDate; 
            }
            set
            {
                if (_fittingStartDate != value)
                {
                    _fittingStartDate = value;
                    SetDevicesButtonBackground();
                    OnPropertyChanged("FittingStartDate");
                }
            }
        }

        /// <summary>
        /// Fitting end date to search.
        /// Property used for Devices section.
        /// </summary>
        public DateTime? FittingEndDate
        {
            get
            {
                return _fittingEndDate;
            }
            set
            {
                if (_fittingEndDate != value)
                {
                    _fittingEndDate = value;
                    SetDevicesButtonBackground();
                    OnPropertyChanged("FittingEndDate");
                }
            }
        }

        /// <summary>
        /// List of manufacturers.
        /// Property used for Devices section.
        /// </summary>
        public ThreadSafeObservableCollection<DevicesManufacturer> ManufacturerList
        {
            get
            {
                return _manufacturerList;
            }
            set
            {
                if (_manufacturerList != value)
                {
                    _manufacturerList = value;
                    OnPropertyChanged("ManufacturerList");
                }
            }
        }

        /// <summary>
        /// Selected manufacturer in the list of manufacturers.
        /// Property used for Devices section.
        /// </summary>
        public DevicesManufacturer SelectedManufacturer
        {
            get 
            { 
                return _selectedManufacturer; 
            }
            set
            {
                // The placeholder with Code -1 leaves Devices inactive unless another device field
                // is filled. Any real manufacturer marks the section active.
                if (_selectedManufacturer != value)
                {
                    _selectedManufacturer = value;
                    SetDevicesButtonBackground();
                    OnPropertyChanged("SelectedManufacturer");
                }
            }
        }

        /// <summary>
        /// State of the client (Active check box).
        /// Property used for Session section.
        /// </summary>
        public bool? IsActive
        {
            get 
            { 
                return _isActive; 
            }
            set
            {
                if (_isActive != value)
                {
                    _isActive = value;
                    SetSessionsButtonBackground();
                    OnPropertyChanged("IsActive");
                }
            }
        }

        /// <summary>
        /// Element to determine if the birth date selection is in use.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                // The notice is raised before the refresh, and the refresh reads this property
                // rather than the field. Turning it off can return Personal Data to the plain
                // style when nothing else is set.
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    OnPropertyChanged("IsEnabled");
                    SetPersonalDataButtonBackground();
                }
            }
        }

        /// <summary>
        /// State of the client (Not Active check box).
        /// Property used for Session section.
        /// </summary>
        public bool? IsNotActive
        {
            get
            {
                return _isNotActive;
            }
            set
            {
                if (_isNotActive != value)
                {
                    _isNotActive = value;
                    SetSessionsButtonBackground();
                    OnPropertyChanged("IsNotActive");
                }
            }
        }

        /// <summary>
        /// List of session date types.
        /// Property used for Session section.
        /// </summary>
        public List<SessionDateType> SessionDateTypes
        {
            get 
            {
                return _sessionDateTypes;
            }
            set
            {
                if (_sessionDateTypes != value)
                {
                    _sessionDateTypes = value;
                    OnPropertyChanged("SessionDateTypes");
                }
            }
        }

        /// <summary>
        /// Selected item in the list of session date types.
        /// Property used for Session section.
        /// </summary>
        public SessionDateType SelectedSessionDateType
        {
            get 
            { 
                return _selectedSessionDateType;
            }
            set
            {
                // Any ID other than 0 marks Sessions active. The dependent date options are
                // rebuilt separately by OnPatientActivitySelectionChangedAction.
                if (_selectedSessionDateType != value)
                {
                    _selectedSessionDateType = value;
                    SetSessionsButtonBackground();
                    OnPropertyChanged("SelectedSessionDateType");
                }
            }
        }

        /// <summary>
        /// Session start date to search.
        /// Property used for Session section.
        /// </summary>
        public DateTime? SessionStartDate
        {
            get
            {
                return _sessionStartDate;
            }
            set
            {
                // These range setters do not touch the Sessions button, since the range is derived
                // at search time from the activity selection.
                if (_sessionStartDate != value)
                {
                    _sessionStartDate = value;
                    OnPropertyChanged("SessionStartDate");
                }
            }
        }

        /// <summary>
        /// Session end date to search.
        /// Property used for Session section.
        /// </summary>
        public DateTime? SessionEndDate
        {
            get
            {
                return _sessionEndDate;
            }
            set
            {
                if (_sessionEndDate != value)
                {
                    _sessionEndDate = value;
                    OnPropertyChanged("SessionEndDate");
                }
            }
        }

        /// <summary>
        /// Journal start date to search.
        /// Property used for Journal section.
        /// </summary>
        public DateTime? StartDate
        {
            get
            {
                return _startDate;
            }
            set
            {
                if (_startDate != value)
                {
                    // Journal fields refresh the Journals button, which counts any non-null text
                    // or set date.
                    _startDate = value;
                    SetJournalsButtonBackground();
                    OnPropertyChanged("StartDate");
                }
            }
        }

        /// <summary>
        /// Journal end date to search.
        /// Property used for Journal section.
        /// </summary>
        public DateTime? EndDate
        {
            get
            {
                return _endDate;
            }
            set
            {
                if (_endDate != value)
                {
                    _endDate = value;
                    SetJournalsButtonBackground();
                    OnPropertyChanged("EndDate");
                }
            }
        }

        /// <summary>
        /// Subject to search.
        /// Property used for Journal section.
        /// </summary>
        public string Subject
        {
            get
            {
                return _subject;
            }
            set
            {
                if (_subject != value)
                {
                    _subject = value;
                    SetJournalsButtonBackground();
                    OnPropertyChanged("Subject");
                }
            }
        }

        /// <summary>
        /// Contents to search.
        /// Property used for Journal section.
        /// </summary>
        public string Contents
        {
            get
            {
                return _contents;
            }
            set
            {
                if (_contents != value)
                {
                    _contents = value;
                    SetJournalsButtonBackground();
                    OnPropertyChanged("Contents");
                }
            }
        }

        /// <summary>
        /// User defined date to search.
        /// Property used for Session section.
        /// </summary>
        public DateTime? PatientActivityUserDefinedDate
        {
            get
            {
                return _patientActivityUserDefinedDate;
            }
            set
            {
                if (_patientActivityUserDefinedDate != value)
                {
                    _patientActivityUserDefinedDate = value;
                    // Picking a date switches the activity filter to user-defined mode, which
                    // IsSessionDataValid then uses in place of the predefined offset.
                    IsUserdefinedDateSelected = true;
                    SetSessionsButtonBackground();
                    OnPropertyChanged("PatientActivityUserDefinedDate");
                }
            }
        }

        /// <summary>
        /// List of activity date values.
        /// Property used for Session section.
        /// </summary>
        public List<SessionDateType> ActivityDateValues
        {
            get
            {
                return _activityDateValues;
            }
            set
            {
                if (_activityDateValues != value)
                {
                    _activityDateValues = value;
                    OnPropertyChanged("ActivityDateValues");
                }
            }
        }

        /// <summary>
        /// Selected item in the list of activity date values.
        /// Property used for Session section.
        /// </summary>
        public SessionDateType SelectedActivityDateValues
        {
            get
            {
                return _selectedActivityDateValues;
            }
            set
            {
                if (_selectedActivityDateValues != value)
                {
                    // Changing the offset option does not refresh any button; Sessions already
                    // counts as active through SelectedSessionDateType.
                    _selectedActivityDateValues = value;
                    OnPropertyChanged("SelectedActivityDateValues");
                }
            }
        }

        /// <summary>
        /// Text of the label in front of drop down menu.
        /// </summary>
        public string PatientActivityEndDatePrefix
        {
            get
            {
                return _patientActivityEndDatePrefix;
            }
            set
            {
                // Set by OnPatientActivitySelectionChangedAction from resources for the recent
                // types and blanked for the prior-to types.
                if (_patientActivityEndDatePrefix != value)
                {
                    _patientActivityEndDatePrefix = value;
                    OnPropertyChanged("PatientActivityEndDatePrefix");
                }
            }
        }

        /// <summary>
        /// Text of the label after drop down menu(empty non visible).
        /// </summary>
        public string PatientActivityEndDateSuffix
        {
            get
            {
                return _patientActivityEndDateSuffix;
            }
            set
            {
                if (_patientActivityEndDateSuffix != value)
                {
                    _patientActivityEndDateSuffix = value;
                    OnPropertyChanged("PatientActivityEndDateSuffix");
                }
            }
        }

        /// <summary>
        /// List of users.
        /// Property used for Other Data section.
        /// </summary>
        public List<NoahUser> Users
        {
            get
            {
                return _users;
            }
            set
            {
                if (_users != value)
                {
                    _users = value;
                    OnPropertyChanged("Users");
                }
            }
        }

        /// <summary>
        /// Selected item in the list of users.
        /// Property used for Other Data section.
        /// </summary>
        public NoahUser SelectedUser
        {
            get
            {
                return _selectedUser;
            }
            set
            {
                if (_selectedUser != value)
                {
                    // Any user other than the ID -1 placeholder marks Other Data active.
                    _selectedUser = value;
                    SetOtherDataButtonBackground();
                    OnPropertyChanged("SelectedUser");
                }
            }
        }

        #region AC Min/Max Properties

        /// <summary>
        /// Every AC and BC bound property stores its value and then re-runs
        /// SetHearingLossButtonBackground, so any filled bound marks Hearing Loss active. Range and
        /// order checks wait for IsHearingLossDataValid.
        /// </summary>
        public int? ACMin125
        {
            get { return _aCMin125; }
            set
            {
                if (_aCMin125 != value)
                {
                    _aCMin125 = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("ACMin125");
                }
            }
        }

        public int? ACMax125
        {
            get { return _aCMax125; }
            set
            {
                if (_aCMax125 != value)
                {
                    _aCMax125 = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("ACMax125");
                }
            }
        }

        public int? ACMin250
        {
            get { return _aCMin250; }
            set
            {
                if (_aCMin250 != value)
                {
                    _aCMin250 = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("ACMin250");
                }
            }
        }

        public int? ACMax250
        {
            get { return _aCMax250; }
            set
            {
                if (_aCMax250 != value)
                {
                    _aCMax250 = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("ACMax250");
                }
            }
        }

        public int? ACMin500
        {
            get { return _aCMin500; }
            set
            {
                if (_aCMin500 != value)
                {
                    _aCMin500 = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("ACMin500");
                }
            }
        }

        public int? ACMax500
        {
            get { return _aCMax500; }
            set
            {
                if (_aCMax500 != value)
                {
                    _aCMax500 = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("ACMax500");
                }
            }
        }

        public int? ACMin750
        {
            get { return _aCMin750; }
            set
            {
                if (_aCMin750 != value)
                {
                    _aCMin750 = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("ACMin750");
                }
            }
        }

        public int? ACMax750
        {
            get { return _aCMax750; }
            set
            {
                if (_aCMax750 != value)
                {
                    _aCMax750 = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("ACMax750");
                }
            }
        }

        public int? ACMin1k
        {
            get { return _aCMin1k; }
            set
            {
                if (_aCMin1k != value)
                {
                    _aCMin1k = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("ACMin1k");
                }
            }
        }

        public int? ACMax1k
        {
            get { return _aCMax1k; }
            set
            {
                if (_aCMax1k != value)
                {
                    _aCMax1k = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("ACMax1k");
                }
            }
        }

        public int? ACMin1500
        {
            get { return _aCMin1500; }
            set
            {
                if (_aCMin1500 != value)
                {
                    _aCMin1500 = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("ACMin1500");
                }
            }
        }

        public int? ACMax1500
        {
            get { return _aCMax1500; }
            set
            {
                if (_aCMax1500 != value)
                {
                    _aCMax1500 = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("ACMax1500");
                }
            }
        }

        public int? ACMin2k
        {
            get { return _aCMin2k; }
            set
            {
                if (_aCMin2k != value)
                {
                    _aCMin2k = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("ACMin2k");
                }
            }
        }

        public int? ACMax2k
        {
            get { return _aCMax2k; }
            set
            {
                if (_aCMax2k != value)
                {
                    _aCMax2k = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("ACMax2k");
                }
            }
        }

        public int? ACMin3k
        {
            get { return _aCMin3k; }
            set
            {
                if (_aCMin3k != value)
                {
                    _aCMin3k = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("ACMin3k");
                }
            }
        }

        public int? ACMax3k
        {
            get { return _aCMax3k; }
            set
            {
                if (_aCMax3k != value)
                {
                    _aCMax3k = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("ACMax3k");
                }
            }
        }

        public int? ACMin4k
        {
            get { return _aCMin4k; }
            set
            {
                if (_aCMin4k != value)
                {
                    _aCMin4k = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("ACMin4k");
                }
            }
        }

        public int? ACMax4k
        {
            get { return _aCMax4k; }
            set
            {
                if (_aCMax4k != value)
                {
                    _aCMax4k = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("ACMax4k");
                }
            }
        }

        public int? ACMin6k
        {
            get { return _aCMin6k; }
            set
            {
                if (_aCMin6k != value)
                {
                    _aCMin6k = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("ACMin6k");
                }
            }
        }

        public int? ACMax6k
        {
            get { return _aCMax6k; }
            set
            {
                if (_aCMax6k != value)
                {
                    _aCMax6k = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("ACMax6k");
                }
            }
        }

        public int? ACMin8k
        {
            get { return _aCMin8k; }
            set
            {
                if (_aCMin8k != value)
                {
                    _aCMin8k = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("ACMin8k");
                }
            }
        }

        public int? ACMax8k
        {
            get { return _aCMax8k; }
            set
            {
                if (_aCMax8k != value)
                {
                    _aCMax8k = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("ACMax8k");
                }
            }
        }

        public int? ACMin12k
        {
            get { return _aCMin12k; }
            set
            {
                if (_aCMin12k != value)
                {
                    _aCMin12k = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("ACMin12k");
                }
            }
        }

        public int? ACMax12k
        {
            get { return _aCMax12k; }
            set
            {
                if (_aCMax12k != value)
                {
                    _aCMax12k = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("ACMax12k");
                }
            }
        }

        public int? ACMin16k
        {
            get { return _aCMin16k; }
            set
            {
                if (_aCMin16k != value)
                {
                    _aCMin16k = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("ACMin16k");
                }
            }
        }

        public int? ACMax16k
        {
            get { return _aCMax16k; }
            set
            {
                if (_aCMax16k != value)
                {
                    _aCMax16k = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("ACMax16k");
                }
            }
        }

        /// <summary>
        /// 20k is the last frequency. GetACData, GetBCData, IsHearingLossDataValid,
        /// ClearHearingLossData and SetHearingLossButtonBackground each list all fourteen
        /// frequencies by hand, so adding a frequency means editing every one of them.
        /// </summary>
        public int? ACMin20k
        {
            get { return _aCMin20k; }
            set
            {
                if (_aCMin20k != value)
                {
                    _aCMin20k = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("ACMin20k");
                }
            }
        }

        public int? ACMax20k
        {
            get { return _aCMax20k; }
            set
            {
                if (_aCMax20k != value)
                {
                    _aCMax20k = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("ACMax20k");
                }
            }
        }

        #endregion

        #region BC Min/Max Properties

        /// <summary>
        /// BC bounds behave like the AC ones but are validated against BC_LOWER_BOUND to
        /// BC_UPPER_BOUND. For example, a BC max of 95 fails where an AC max of 95 would pass.
        /// </summary>
        public int? BCMin125
        {
            get { return _bCMin125; }
            set
            {
                if (_bCMin125 != value)
                {
                    _bCMin125 = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("BCMin125");
                }
            }
        }

        public int? BCMax125
        {
            get { return _bCMax125; }
            set
            {
                if (_bCMax125 != value)
                {
                    _bCMax125 = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("BCMax125");
                }
            }
        }

        public int? BCMin250
        {
            get { return _bCMin250; }
            set
            {
                if (_bCMin250 != value)
                {
                    _bCMin250 = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("BCMin250");
                }
            }
        }

        public int? BCMax250
        {
            get { return _bCMax250; }
            set
            {
                if (_bCMax250 != value)
                {
                    _bCMax250 = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("BCMax250");
                }
            }
        }

        public int? BCMin500
        {
            get { return _bCMin500; }
            set
            {
                if (_bCMin500 != value)
                {
                    _bCMin500 = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("BCMin500");
                }
            }
        }

        public int? BCMax500
        {
            get { return _bCMax500; }
            set
            {
                if (_bCMax500 != value)
                {
                    _bCMax500 = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("BCMax500");
                }
            }
        }

        public int? BCMin750
        {
            get { return _bCMin750; }
            set
            {
                if (_bCMin750 != value)
                {
                    _bCMin750 = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("BCMin750");
                }
            }
        }

        public int? BCMax750
        {
            get { return _bCMax750; }
            set
            {
                if (_bCMax750 != value)
                {
                    _bCMax750 = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("BCMax750");
                }
            }
        }

        public int? BCMin1k
        {
            get { return _bCMin1k; }
            set
            {
                if (_bCMin1k != value)
                {
                    _bCMin1k = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("BCMin1k");
                }
            }
        }

        public int? BCMax1k
        {
            get { return _bCMax1k; }
            set
            {
                if (_bCMax1k != value)
                {
                    _bCMax1k = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("BCMax1k");
                }
            }
        }

        public int? BCMin1500
        {
            get { return _bCMin1500; }
            set
            {
                if (_bCMin1500 != value)
                {
                    _bCMin1500 = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("BCMin1500");
                }
            }
        }

        public int? BCMax1500
        {
            get { return _bCMax1500; }
            set
            {
                if (_bCMax1500 != value)
                {
                    _bCMax1500 = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("BCMax1500");
                }
            }
        }

        public int? BCMin2k
        {
            get { return _bCMin2k; }
            set
            {
                if (_bCMin2k != value)
                {
                    _bCMin2k = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("BCMin2k");
                }
            }
        }

        public int? BCMax2k
        {
            get { return _bCMax2k; }
            set
            {
                if (_bCMax2k != value)
                {
                    _bCMax2k = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("BCMax2k");
                }
            }
        }

        public int? BCMin3k
        {
            get { return _bCMin3k; }
            set
            {
                if (_bCMin3k != value)
                {
                    _bCMin3k = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("BCMin3k");
                }
            }
        }

        public int? BCMax3k
        {
            get { return _bCMax3k; }
            set
            {
                if (_bCMax3k != value)
                {
                    _bCMax3k = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("BCMax3k");
                }
            }
        }

        public int? BCMin4k
        {
            get { return _bCMin4k; }
            set
            {
                if (_bCMin4k != value)
                {
                    _bCMin4k = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("BCMin4k");
                }
            }
        }

        public int? BCMax4k
        {
            get { return _bCMax4k; }
            set
            {
                if (_bCMax4k != value)
                {
                    _bCMax4k = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("BCMax4k");
                }
            }
        }

        public int? BCMin6k
        {
            get { return _bCMin6k; }
            set
            {
                if (_bCMin6k != value)
                {
                    _bCMin6k = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("BCMin6k");
                }
            }
        }

        public int? BCMax6k
        {
            get { return _bCMax6k; }
            set
            {
                if (_bCMax6k != value)
                {
                    _bCMax6k = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("BCMax6k");
                }
            }
        }

        public int? BCMin8k
        {
            get { return _bCMin8k; }
            set
            {
                if (_bCMin8k != value)
                {
                    _bCMin8k = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("BCMin8k");
                }
            }
        }

        public int? BCMax8k
        {
            get { return _bCMax8k; }
            set
            {
                if (_bCMax8k != value)
                {
                    _bCMax8k = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("BCMax8k");
                }
            }
        }

        public int? BCMin12k
        {
            get { return _bCMin12k; }
            set
            {
                if (_bCMin12k != value)
                {
                    _bCMin12k = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("BCMin12k");
                }
            }
        }

        public int? BCMax12k
        {
            get { return _bCMax12k; }
            set
            {
                if (_bCMax12k != value)
                {
                    _bCMax12k = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("BCMax12k");
                }
            }
        }

        public int? BCMin16k
        {
            get { return _bCMin16k; }
            set
            {
                if (_bCMin16k != value)
                {
                    _bCMin16k = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("BCMin16k");
                }
            }
        }

        public int? BCMax16k
        {
            get { return _bCMax16k; }
            set
            {
                if (_bCMax16k != value)
                {
                    _bCMax16k = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("BCMax16k");
                }
            }
        }

        public int? BCMin20k
        {
            get { return _bCMin20k; }
            set
            {
                if (_bCMin20k != value)
                {
                    _bCMin20k = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("BCMin20k");
                }
            }
        }

        public int? BCMax20k
        {
            get { return _bCMax20k; }
            set
            {
                if (_bCMax20k != value)
                {
                    _bCMax20k = value;
                    SetHearingLossButtonBackground();
                    OnPropertyChanged("BCMax20k");
                }
            }
        }

        #endregion

        /// <summary>
        /// Min height for BC section.
        /// Property used for Hearing Loss control.
        /// </summary>
        public GridLength BCRowMinHeight
        {
            get
            {
                return _bCRowMinHeight;
            }
            set
            {
                // Set only by the BC check box actions and the constructor, always to the same
                // value as BCRowMaxHeight.
                if (_bCRowMinHeight != value)
                {
                    _bCRowMinHeight = value;
                    OnPropertyChanged("BCRowMinHeight");
                }
            }
        }

        /// <summary>
        /// Max height for BC section.
        /// Property used for Hearing Loss control.
        /// </summary>
        public GridLength BCRowMaxHeight
        {
            get
            {
                return _bCRowMaxHeight;
            }
            set
            {
                if (_bCRowMaxHeight != value)
                {
                    _bCRowMaxHeight = value;
                    OnPropertyChanged("BCRowMaxHeight");
                }
            }
        }

        /// <summary>
        /// Height of control.
        /// </summary>
        public int ControlHeight
        {
            get
            {
                return _controlHeight;
            }
            set
            {
                // Changed by the BC check box actions and by the IsHearingLossVisible setter,
                // always to one of the two height constants.
                if (_controlHeight != value)
                {
                    _controlHeight = value;
                    OnPropertyChanged("ControlHeight");
                }
            }
        }

        /// <summary>
        /// Message to be displayed when error occurs.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
            set
            {
                // Paired with IsErrorMessageVisible by ShowErrorMessage and HideErrorMessage. The
                // close command empties it rather than nulling it.
                if (_errorMessage != value)
                {
                    _errorMessage = value;
                    OnPropertyChanged("ErrorMessage");
                }
            }
        }

        /// <summary>
        /// Visibility of error message.
        /// </summary>
        public bool IsErrorMessageVisible
        {
            get
            {
                return _isErrorMessageVisible;
            }
            set
            {
                if (_isErrorMessageVisible != value)
                {
                    _isErrorMessageVisible = value;
                    OnPropertyChanged("IsErrorMessageVisible");
                }
            }
        }

        /// <summary>
        /// Set true at the start of a search or full clear and false after AdvancedSearch has been
        /// raised. These assignments happen on the worker thread.
        /// </summary>
        public bool IsWaiting
        {
            get
            {
                return _isWaiting;
            }
            set
            {
                if (_isWaiting != value)
                {
                    _isWaiting = value;
                    OnPropertyChanged("IsWaiting");
                }
            }
        }

        /// <summary>
        /// Enabled state of "Clear Search" button.
        /// </summary>
        public bool IsClearAllEnabled
        {
            // Only stored and announced; no code in this class assigns it.
            get { return _isClearAllEnabled; }
            set
            {
                if (_isClearAllEnabled != value)
                {
                    _isClearAllEnabled = value;
                    OnPropertyChanged("IsClearAllEnabled");
                }
            }
        }

        /// <summary>
        /// Unlike most setters this one notifies on every assignment, even of the same list.
        /// SetPatientCategories assigns only when the category names change, and ClearAddressData
        /// assigns an empty list.
        /// </summary>
        public ThreadSafeObservableCollection<Category> CategoryList
        {
            get
            {
                return _categoryList;
            }
            set
            {
                _categoryList = value;
                OnPropertyChanged("CategoryList");
            }
        }

        /// <summary>
        /// After UpdateMakeupCategoryList runs it holds exactly one string: the checked category
        /// names joined by the current operator.
        /// </summary>
        private ThreadSafeObservableCollection<string> _makeupCategoryList = new ThreadSafeObservableCollection<string>();
        public ThreadSafeObservableCollection<string> MakeupCategoryList
        {
            get
            {
                return _makeupCategoryList;
            }
            set
            {
                _makeupCategoryList = value;
                OnPropertyChanged("MakeupCategoryList");
            }
        }

        /// <summary>
        /// Rebuilds the one-line summary of checked categories. CategoryList must be non-null;
        /// ClearAddressData assigns an empty list first for that reason. Example: A and B checked
        /// with IsAND false give the single entry "A OR B". With nothing checked the joined text is
        /// empty and MakeupSelectedCategory becomes null.
        /// </summary>
        public void UpdateMakeupCategoryList()
        {
            var categories = new List<string>();

            foreach (var category in CategoryList)
            {
                if (category.Checked)
                {
                    categories.Add(category.CategoryName);
                }
            }

            // The operator word is padded with spaces so the names read as a phrase; OperatorName
            // gives the bare word.
            var seperator = IsAND ? " AND " : " OR ";
  
            MakeupCategoryList = new ThreadSafeObservableCollection<string>() { String.Join(seperator, categories) };
            // The one summary entry becomes the selection, so the drop-down shows it as its
            // current text.
            MakeupSelectedCategory = MakeupCategoryList[0];

            // Checked categories count toward the Address Data button, so it is refreshed here.
            // IsOperatorEnabled is re-announced because it depends on how many categories are
            // checked.
            SetAddressDataButtonBackground();
            OnPropertyChanged("IsOperatorEnabled");
        }

        /// <summary>
        /// No equality check, so every assignment, even of the same value, announces OperatorName
        /// and rebuilds the summary. That in turn needs CategoryList to be non-null.
        /// </summary>
        public bool IsAND
        {
            get { return _isAND; }
            set 
            { 
                _isAND = value;

                OnPropertyChanged("OperatorName");
                UpdateMakeupCategoryList();
            }
        }

        /// <summary>
        /// Computed from IsAND on each read and announced by the IsAND setter.
        /// </summary>
        public string OperatorName
        {
            get
            {
                return IsAND ? "AND" : "OR";
            }
        }

        /// <summary>
        /// True only with two or more checked categories, since a single category has nothing to
        /// join. Recomputed on each read and announced by UpdateMakeupCategoryList.
        /// </summary>
        public bool IsOperatorEnabled
        {
            get { return CategoryList.Count(x => x.Checked) > 1; }
        }

        private bool _isAND;
        private ICommand _operatorCommand;
        public ICommand OperatorCommand
        {
            get
            {
                if (_operatorCommand == null)
                {
                    _operatorCommand = new DelegateCommand<object>(OnOperatorCommand);
                }
                return _operatorCommand;
            }
        }

        /// <summary>
        /// Flips between AND and OR. The flip goes through the IsAND setter, which rebuilds the
        /// summary text.
        /// </summary>
        private void OnOperatorCommand(object obj)
        {
            IsAND = !IsAND;
        }

        public string MakeupSelectedCategory
        {
            get
            {
                return _makeupSelectedCategory;
            }
            set
            {
                // Empty text is stored as null, so an empty summary leaves the drop-down without a
                // selection.
                _makeupSelectedCategory = string.IsNullOrEmpty(value) ? null : value;
                OnPropertyChanged("MakeupSelectedCategory");
            }
        }
        #endregion

        #region Command Properties

        private ICommand _closeErrorMessageCommand;
        /// <summary>
        /// Like the other commands, created on first read and cached. It hides the banner and
        /// empties the message.
        /// </summary>
        public ICommand CloseErrorMessageCommand
        {
            get
            {
                if (_closeErrorMessageCommand == null)
                {
                    _closeErrorMessageCommand = new DelegateCommand<object>(OnCloseErrorMessageCommand);
                }
                return _closeErrorMessageCommand;
            }
        }

        /// <summary>
        /// Bound to the Next arrow; OnNextButtonCommand advances one page according to _nextIndex.
        /// </summary>
        public ICommand NextButtonCommand
        {
            get
            {
                if (_nextButtonCommand == null)
                {
                    _nextButtonCommand = new DelegateCommand<object>(OnNextButtonCommand);
                }
                return _nextButtonCommand;
            }
        }

        public ICommand PreviousButtonCommand
        {
            get
            {
                if (_previousButtonCommand == null)
                {
                    _previousButtonCommand = new DelegateCommand<object>(OnPreviousButtonCommand);
                }
                return _previousButtonCommand;
            }
        }

        public ICommand ClearButtonCommand
        {
            get
            {
                if (_clearButtonCommand == null)
                {
                    _clearButtonCommand = new DelegateCommand<object>(OnClearButtonCommand);
                }
                return _clearButtonCommand;
            }
        }

        public ICommand SearchButtonCommand
        {
            get
            {
                if (_searchButtonCommand == null)
                {
                    _searchButtonCommand = new DelegateCommand<object>(OnSearchButtonCommand);
                }
                return _searchButtonCommand;
            }
        }

        /// <summary>
        /// Assigned from outside; nothing in this class sets or executes it.
        /// </summary>
        public ICommand CloseSearchCommand { get; set; }

        /// <summary>
        /// The handlers are assigned once in the constructor. The private setters stop outside code
        /// from replacing them while still letting it invoke them.
        /// </summary>
        public Action<object> BCCheckBoxCheckedAction { get; private set; }
        public Action<object> BCCheckBoxUncheckedAction { get; private set; }
        public Action<object> ManufacturerDropDownOpenedAction { get; private set; }
        public Action<object> PatientActivitySelectionChangedAction { get; private set; }
        public Action<object> CategoryDropDownOpenedAction { get; private set; }

        private ICommand _topNavigationCommand;

        public ICommand TopNavigationCommand
        {
            get
            {
                if (_topNavigationCommand == null)
                {
                    _topNavigationCommand = new DelegateCommand<object>(OnTopNavigationCommand);
                }
                return _topNavigationCommand;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Sets up page one (Personal and Address), the default layout and the placeholder
        /// selections. Order matters: the section visibility setters run before the users, session
        /// types and manufacturers exist, so their background methods see null selections and take
        /// the inactive branch. ManufacturerList must be filled before SelectedManufacturer reads
        /// index 0.
        /// </summary>
        public AdvancedSearchControlViewModel(BusinessAPI businessAPI, Dictionary<int, string> users)
        {
            _businessAPI = businessAPI;
            _advancedSearchDateHelper = new AdvancedSearchDateHelper();

            // Each assignment also sets the section's button style, including those that assign
            // false, because the visibility setters refresh the style even without a change.
            IsPersonalDataVisible = true;
            IsAddressDataVisible = true;
            IsOtherDataVisible = false;
            IsSessionsVisible = false;
            IsDevicesVisible = false;
            IsHearingLossVisible = false;
            IsJournalsVisible = false;

            // Page one shows the separator and Next arrow but no Previous arrow.
            IsSeparaterVisible = true;
            IsNextButtonVisible = true;
            IsPreviousButtonVisible = false;

            IsBCChecked = false;

            // Page one layout: Personal in column 2 and Address in column 4, matching the pd/ad
            // entries of OnTopNavigationCommand.
            PersonalDataColumn = 2;
            AddressDataColumn = 4;

            // The page-one pair that OnNextButtonCommand's first branch expects.
            _previousIndex = 0;
            _nextIndex = 1;

            MinAge = null;
            MaxAge = null;

            // The BC row starts collapsed, in step with IsBCChecked being false.
            BCRowMinHeight = new GridLength(0, GridUnitType.Pixel);
            BCRowMaxHeight = new GridLength(0, GridUnitType.Pixel);

            // Matches the collapsed BC row set just above.
            ControlHeight = DEFAULT_CONTROL_HEIGHT;

            // Index 0 is the ID 0 placeholder, so Sessions starts inactive and no date options are
            // loaded yet.
            SessionDateTypes = GetSessionDateTypes();
            SelectedSessionDateType = SessionDateTypes[0];

            // Fills Users and selects the ID -1 placeholder, so Other Data starts inactive.
            GetUsers(users);
            // Default user mode; the same value ClearOtherData restores.
            IsUserNameForAction = true;

            ManufacturerList = new ThreadSafeObservableCollection<DevicesManufacturer>();
            // The placeholder with Code -1 is the only entry until the drop-down is first opened
            // and GetManufacturers rebuilds the list.
            ManufacturerList.Add(new DevicesManufacturer() { Code = -1, DisplayName = DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tbSelectManufacturer") });
            SelectedManufacturer = ManufacturerList[0];

            IsActivityDateEnabled = false;

            // += on the still-null Action property simply assigns the handler, the same effect as
            // the plain assignments below.
            BCCheckBoxCheckedAction += OnBCCheckBoxCheckedAction;
            BCCheckBoxUncheckedAction += OnBCCheckBoxUncheckedAction;
            ManufacturerDropDownOpenedAction = OnManufacturerDropDownOpenedAction;
            PatientActivitySelectionChangedAction = OnPatientActivitySelectionChangedAction;
            CategoryDropDownOpenedAction = OnCategoryDropDownOpenedAction;
        }

        /// <summary>
        /// IDs 1 to 5 in GetSessionDateTypes are the recent-activity entries.
        /// SetSelectedSessionData and IsSessionDataValid use the same split.
        /// </summary>
        private bool IsRecentActivitySelected(SessionDateType sdt)
        {
            return sdt.ID >= 1 && sdt.ID <= 5 ? true : false;
        }

        /// <summary>
        /// IDs 6 to 10 are the "prior to" entries. Their range is open at the start and they also
        /// restrict matches to that range.
        /// </summary>
        private bool IsPriorToActivitySelected(SessionDateType sdt)
        {
            return sdt.ID >= 6 && sdt.ID <= 10 ? true : false;
        }

        /// <summary>
        /// Reconfigures the activity date controls after the activity type changes. ID 0 disables
        /// the date picker but keeps whatever option list was loaded before. IDs 1 to 5 load the
        /// recent offsets with prefix and suffix labels, and IDs 6 to 10 load the prior-to offsets
        /// with blank labels. In every case predefined mode is switched on unless user-defined mode
        /// is already on, and the first option of the current list is selected.
        /// </summary>
        private void OnPatientActivitySelectionChangedAction(object obj)
        {
            // There is no early return, so the checks below still run and the selection reset at
            // the end applies to ID 0 too.
            if (SelectedSessionDateType.ID == 0)
            {
                IsActivityDateEnabled = false;
            }

            if (IsRecentActivitySelected(SelectedSessionDateType))
            {
                IsActivityDateEnabled = true;
                ActivityDateValues = GetRecentActivityTypes();
                PatientActivityEndDatePrefix = DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tbPatientActivityEndDatePrefix");
                PatientActivityEndDateSuffix = DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tbPatientActivityEndDateSuffix");
            }
            else if (IsPriorToActivitySelected(SelectedSessionDateType))
            {
                IsActivityDateEnabled = true;
                ActivityDateValues = GetLastActivityPriorToTypes();
                // Prior-to options need no surrounding labels, so both are blanked.
                PatientActivityEndDatePrefix = "";
                PatientActivityEndDateSuffix = "";
            }

            // User-defined mode, once chosen by picking a date, survives a change of activity
            // type.
            if (!IsUserdefinedDateSelected)
            {
                IsPredefinedDateSelected = true;
            }

            // ActivityDateValues stays null until a recent or prior-to type is first chosen. This
            // guard covers choosing ID 0 before that.
            if (ActivityDateValues != null)
            {
                SelectedActivityDateValues = ActivityDateValues[0];
            }
        }
        #region Commands

        private void OnCloseErrorMessageCommand(object obj)
        {
            HideErrorMessage();
        }

        /// <summary>
        /// Re-queries the supported manufacturers every time the drop-down opens. That also resets
        /// the selection to the placeholder.
        /// </summary>
        private void OnManufacturerDropDownOpenedAction(object obj)
        {
            GetManufacturers();
        }

        /// <summary>
        /// Re-reads the categories every time the drop-down opens. The list is replaced only when
        /// the names differ.
        /// </summary>
        private void OnCategoryDropDownOpenedAction(object obj)
        {
            SetPatientCategories();
        }

        /// <summary>
        /// Shows the BC row with a one-star height and grows the control to BC_CONTROL_HEIGHT; the
        /// unchecked handler reverses both.
        /// </summary>
        private void OnBCCheckBoxCheckedAction(object obj)
        {
            BCRowMinHeight = new GridLength(1, GridUnitType.Star);
            BCRowMaxHeight = new GridLength(1, GridUnitType.Star);
            ControlHeight = BC_CONTROL_HEIGHT;
        }

        /// <summary>
        /// Collapses the BC row to zero pixels and restores DEFAULT_CONTROL_HEIGHT. BC values
        /// already entered are kept and still validated and sent.
        /// </summary>
        private void OnBCCheckBoxUncheckedAction(object obj)
        {
            BCRowMinHeight = new GridLength(0, GridUnitType.Pixel);
            BCRowMaxHeight = new GridLength(0, GridUnitType.Pixel);
            ControlHeight = DEFAULT_CONTROL_HEIGHT;
        }

        /// <summary>
        /// Execution for a command bound to NextArrow button.
        /// Changes the morphology of the control.
        /// * 1st page: | Personal | Address | next |
        /// * 2nd page: | User Activity | Session | previous | next |
        /// * 3rd page: | Devices | Journals | previous | next |
        /// * 4th page: | Hearing Loss | previous |
        /// </summary>
        /// <param name="obj"></param>
        private void OnNextButtonCommand(object obj)
        {
            // From page one: swap Personal and Address for Other Data and Sessions, and reveal the
            // Previous arrow.
            if (_nextIndex == 1)
            {
                IsPersonalDataVisible = false;
                IsAddressDataVisible = false;
                IsOtherDataVisible = true;
                IsSessionsVisible = true;
                IsSeparaterVisible = true;

                OtherDataColumn = 2;
                SessionsColumn = 4;

                _nextIndex = 2;
                _previousIndex = 1;

                IsPreviousButtonVisible = true;
            }
            else if (_nextIndex == 2)
            {
                // From page two: swap Other Data and Sessions for Devices and Journals. Both
                // arrows stay visible.
                IsOtherDataVisible = false;
                IsSessionsVisible = false;
                IsSeparaterVisible = true;
                IsJournalsVisible = true;
                IsDevicesVisible = true;

                DevicesColumn = 2;
                JournalsColumn = 4;

                _nextIndex = 3;
                _previousIndex = 2;
            }
            else if (_nextIndex == 3)
            {
                // From page three: show Hearing Loss alone in column 2 and hide Next and the
                // separator. Both indices end at 3, so a repeated Next re-runs this branch and
                // Previous returns to page three. Showing Hearing Loss also applies
                // BC_CONTROL_HEIGHT if BC is checked.
                IsDevicesVisible = false;
                IsJournalsVisible = false;
                IsHearingLossVisible = true;

                HearingLossColumn = 2;

                IsNextButtonVisible = false;
                IsSeparaterVisible = false;

                _nextIndex = 3;
                _previousIndex = 3;
            }
        }

        /// <summary>
        /// Execution for a command bound to PreviousArrow button.
        /// Changes the morphology of the control.
        /// * 1st page: | Personal | Address | next |
        /// * 2nd page: | User Activity | Session | previous | next |
        /// * 3rd page: | Devices | Journals | previous | next |
        /// * 4th page: | Hearing Loss | previous |
        /// </summary>
        /// <param name="obj"></param>
        private void OnPreviousButtonCommand(object obj)
        {
            // Back to page one: restore Personal and Address in their columns and hide the
            // Previous arrow.
            if (_previousIndex == 1)
            {
                IsPersonalDataVisible = true;
                IsAddressDataVisible = true;
                IsOtherDataVisible = false;
                IsSessionsVisible = false;
                IsSeparaterVisible = true;

                PersonalDataColumn = 2;
                AddressDataColumn = 4;

                IsPreviousButtonVisible = false;

                _nextIndex = 1;
                _previousIndex = 0;
            }
            else if (_previousIndex == 2)
            {
                // Back to page two: Other Data and Sessions return to columns 2 and 4.
                IsSessionsVisible = true;
                IsOtherDataVisible = true;
                IsDevicesVisible = false;
                IsJournalsVisible = false;
                IsSeparaterVisible = true;

                OtherDataColumn = 2;
                SessionsColumn = 4;

                _nextIndex = 2;
                _previousIndex = 1;
            }
            else if (_previousIndex == 3)
            {
                // Back to page three. Hiding Hearing Loss also resets ControlHeight to
                // DEFAULT_CONTROL_HEIGHT through the IsHearingLossVisible setter, and the Next
                // arrow and separator reappear.
                IsDevicesVisible = true;
                IsJournalsVisible = true;
                IsHearingLossVisible = false;

                DevicesColumn = 2;
                JournalsColumn = 4;

                IsSeparaterVisible = true;
                IsNextButtonVisible = true;

                _nextIndex = 3;
                _previousIndex = 2;
            }
        }

        /// <summary>
        /// Command to be executed when Search button is clicked.
        /// </summary>
        /// <param name="obj"></param>
        private void OnSearchButtonCommand(object obj)
        {
            // Validation, including the session range it computes, runs on the calling thread
            // before the worker starts. GetAdvancedSearchData on the worker therefore reads the
            // computed range. Invalid data shows the error banner and starts nothing.
            try
            {
                if (IsSearchDataValid())
                {
                    // A new Thread is a foreground thread by default, so a running search keeps
                    // the process alive until DoAdvancedSearchInNewThread returns.
                    System.Threading.Thread t = new System.Threading.Thread(DoAdvancedSearchInNewThread);
                    t.Start();
                }
            }
            catch (Exception e)
            {
                // Only failures on the calling thread land here. Errors inside the search are
                // caught in DoAdvancedSearchInNewThread.
                log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
                log.ErrorFormat("CommonControlsLibrary.ViewModel.AdvancedSearchControlViewModel.OnSearchButtonCommand() " + e);
            }
        }

        /// <summary>
        /// Command to be executed when Clear button is clicked.
        /// </summary>
        /// <param name="obj"></param>
        private void OnClearButtonCommand(object obj)
        {
            // The command parameter is a section tag: pd, ad, ua, pa, de, hl, ja or all. A null or
            // unknown tag clears no single section, though it can still trigger a full clear
            // below.
            string value = obj as string;             

            if (value == "pd")
            {
                ClearPersonalData();
            }
            else if (value == "ad")
            {
                ClearAddressData();
            }
            else if (value == "ua")
            {
                ClearOtherData();
            }
            else if (value == "pa")
            {
                ClearSessionsData();
            }
            else if (value == "de")
            {
                ClearDevicesData();
            }
            else if (value == "hl")
            {
                ClearHearingLossData();
            }
            else if (value == "ja")
            {
                ClearJournalsData();
            }

            // After a section clear, if no section button is left in an active style, everything
            // is cleared too. That also disables Search and raises AdvancedSearch with a null
            // list. Example: only Devices is filled and the tag de clears it, so no section is
            // active and ClearAllData runs.
            if (value == "all" || !IsAnySearchButtonActive())
            {
                ClearAllData();
            }
        }

        /// <summary>
        /// Jumps to the page holding the named section. The switch then sets every visibility flag,
        /// column and page index for the target page, so the final layout comes from the switch.
        /// </summary>
        private void OnTopNavigationCommand(object obj)
        {
            // Runs one Next step first. With an unrecognised name nothing else happens, so the
            // layout simply ends one page further on.
            OnNextButtonCommand(null);

            switch (obj as string)
            {
                // Either section of page one leads to page one with the 1/0 page pair.
                case "PersonalData":
                case "AddressData":

                    IsPersonalDataVisible = true;
                    IsAddressDataVisible = true;
                    IsOtherDataVisible = false;
                    IsSessionsVisible = false;
                    IsDevicesVisible = false;
                    IsHearingLossVisible = false;
                    IsJournalsVisible = false;
                    IsNextButtonVisible = true;
                    IsSeparaterVisible = true;
                    IsPreviousButtonVisible = false;

                    PersonalDataColumn = 2;
                    AddressDataColumn = 4;

                    _previousIndex = 0;
                    _nextIndex = 1;

                    break;

                // UserActivity and PatientActivity are the two sections of page two: Other Data in
                // column 2, Sessions in column 4.
                case "UserActivity":
                case "PatientActivity":

                    IsPersonalDataVisible = false;
                    IsAddressDataVisible = false;
                    IsOtherDataVisible = true;
                    IsSessionsVisible = true;
                    IsDevicesVisible = false;
                    IsHearingLossVisible = false;
                    IsJournalsVisible = false;
                    IsNextButtonVisible = true;
                    IsSeparaterVisible = true;
                    IsPreviousButtonVisible = true;

                    OtherDataColumn = 2;
                    SessionsColumn = 4;

                    _previousIndex = 1;
                    _nextIndex = 2;

                    break;

                // Either section of page three leads there with the 3/2 pair, Devices in column 2
                // and Journals in column 4.
                case "Journals":
                case "Devices":

                    IsJournalsVisible = true;
                    IsPreviousButtonVisible = true;

                    IsPersonalDataVisible = false;
                    IsAddressDataVisible = false;
                    IsOtherDataVisible = false;
                    IsSessionsVisible = false;
                    IsDevicesVisible = true;
                    IsHearingLossVisible = false;
                    IsNextButtonVisible = true;
                    IsSeparaterVisible = true;
                    IsPreviousButtonVisible = true;

                    DevicesColumn = 2;
                    JournalsColumn = 4;

                    _previousIndex = 2;
                    _nextIndex = 3;

                    break;

                // Hearing Loss alone, arrows as after the last Next. Showing it applies
                // BC_CONTROL_HEIGHT when BC is checked.
                case "HearingLoss":

                    IsPersonalDataVisible = false;
                    IsAddressDataVisible = false;
                    IsOtherDataVisible = false;
                    IsSessionsVisible = false;
                    IsDevicesVisible = false;
                    IsHearingLossVisible = true;
                    IsJournalsVisible = false;
                    IsNextButtonVisible = false;
                    IsSeparaterVisible = false;
                    IsPreviousButtonVisible = true;

                    HearingLossColumn = 2;

                    _previousIndex = 3;
                    // _nextIndex becomes 4 here, where Next would leave 3. No Next branch matches
                    // 4, and Previous still returns to page three because _previousIndex is 3.
                    _nextIndex = 4;

                    break;
            }
        }

        #endregion

        #endregion

        #region Private methods

        /// <summary>
        /// Builds BirthDate in the current year from SelectedDay and a month found by name; a
        /// non-numeric day clears BirthDate. The month number is the position of the matching name
        /// in GetListOfMonths(0), counted from 0. If the day exceeds that month's length in the
        /// current year, the day falls back to 1.
        /// </summary>
        private void SetBirthDay()
        {
            int day = 0;
            // Reading SelectedDay fills the helper's default day first if the selection is empty,
            // so the parse sees that default.
            if (int.TryParse(SelectedDay, out day))
            {
                var monthNames = _advancedSearchDateHelper.GetListOfMonths(0);
                int month = 0;

                string monthName;
                // With no month chosen the helper's initial month name is used in place of the
                // selection.
                if (SelectedMonthIndex == 0)
                {
                    monthName = _advancedSearchDateHelper.GetInitMonth();
                }
                else
                {
                    monthName = SelectedMonth;
                }

                // month counts the entries passed before the match, so a match at position 4 gives
                // month 4. If no name matches, month ends as the number of entries in the list.
                foreach (var name in monthNames)
                {
                    if (name == monthName)
                    {
                        // When no month was chosen, this stores the helper's initial month as the
                        // selection. Otherwise it reassigns the same name and the setter does
                        // nothing.
                        SelectedMonth = monthName;
                        break;
                    }

                    month++;

                }

                // DaysInMonth uses the current year, so February gives 28 or 29. Example: day 31
                // with month 2 exceeds either, so SelectedDay becomes "1" and the date uses day 1.
                int days = DateTime.DaysInMonth(DateTime.Now.Year, month);
                if (day > days)
                {
                    SelectedDay = 1.ToString();
                    day = 1;
                }

                // Only day and month matter here; the year is always the current one.
                BirthDate = new DateTime(DateTime.Now.Year, month, day);
            }
            else
            {
                BirthDate = null;
            }
        }

        /// <summary>
        /// Rebuilds BirthDate after a month choice, using SelectedMonthIndex directly as the month
        /// number: index 3 is month 3. Unlike SetBirthDay, a non-numeric day leaves BirthDate as it
        /// was.
        /// </summary>
        private void SetBirthDayFromMonth()
        {
            // With no day chosen (index 0 or below) the helper's initial day is stored first, so
            // the parse below has a number to work with.
            if (SelectedDayIndex <= 0)
            {

                SelectedDay = _advancedSearchDateHelper.GetInitDay();
            }

            int day;
            if (int.TryParse(SelectedDay, out day))
            {
                // Example: month index 2 with day 30 exceeds the month's length, so the day is
                // reset to 1 and written back to SelectedDay.
                int numOfMonth = DateTime.DaysInMonth(DateTime.Now.Year, SelectedMonthIndex);
                if (day > numOfMonth)
                {
                    day = 1;
                    SelectedDay = day.ToString();
                }

                // The current year is used, matching SetBirthDay.
                BirthDate = new DateTime(DateTime.Now.Year, SelectedMonthIndex, day);
            }
        }

        /// <summary>
        /// Rebuilds Users with the ID -1 placeholder first and selects it, then appends one entry
        /// per dictionary pair in the dictionary's enumeration order. The later Add calls modify
        /// the same List, which raises no Users notice.
        /// </summary>
        private void GetUsers(Dictionary<int, string> users)
        {
            Users = new List<NoahUser>();
            Users.Add(new NoahUser() { ID = -1, UserName = DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tbSelectUser") });
            // Selecting the placeholder goes through the setter, so Other Data is re-evaluated and
            // stays inactive.
            SelectedUser = Users[0];

            foreach (var user in users)
            {
                Users.Add(new NoahUser() { ID = user.Key, UserName = user.Value });
            }
        }

        /// <summary>
        /// The flag is raised before the text is set, so the banner may appear with the old text
        /// for a moment.
        /// </summary>
        private void ShowErrorMessage(string error)
        {
            IsErrorMessageVisible = true;
            ErrorMessage = error;
        }

        /// <summary>
        /// Called when validation passes and by the close command.
        /// </summary>
        private void HideErrorMessage()
        {
            IsErrorMessageVisible = false;
            ErrorMessage = "";
        }

        /// <summary>
        /// Method to check if any invalid value is entered in the advanced search fields.
        /// </summary>
        /// <returns></returns>
        private bool IsSearchDataValid()
        {
            // The && chain stops at the first failing check, and the banner shows that check's
            // message. Later checks do not run in that case, including the range computation in
            // IsSessionDataValid.
            string error;
            bool ret = true;

            if (IsPersonalDataValid(out error) &&
                IsSessionDataValid(out error) && 
                IsDevicesDataValid(out error) && 
                IsHearingLossDataValid(out error))
            {
                HideErrorMessage();
            }
            else
            {
                ShowErrorMessage(error);
                ret = false;
            }
            
            return ret;
        }

        /// <summary>
        /// Checks if personal data is valid.
        /// </summary>
        /// <param name="error"></param>
        /// <returns></returns>
        private bool IsPersonalDataValid(out string error)
        {
            // Only the age range is checked here; names, gender, dates and the interval are not
            // validated.
            if (!IsValidData(
                MinAge,
                MaxAge,
                DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tbMinAge"),
                DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tbMaxAge"),
                out error,
                UpperLowerBoundsTypeEnum.PersonalDataAge))
            {
                return false;
            }

            return true;
        }

        private bool IsSessionDataValid(out string error)
        {
            // Never rejects. It computes SessionStartDate and SessionEndDate for
            // GetAdvancedSearchData. Recent types span from the offset or user date up to now;
            // prior-to types span from DateTime.MinValue up to the offset or user date.
            error = "";

            // With no activity type the range is left exactly as it was.
            if (SelectedSessionDateType.ID == 0)
            {
                return true;
            }

            if (IsRecentActivitySelected(SelectedSessionDateType))
            {
                if (IsPredefinedDateSelected)
                {
                    SessionStartDate = GetRecentDate();
                }
                else
                {
                    SessionStartDate = PatientActivityUserDefinedDate;
                }

                // The end uses the current time, while the offsets in GetRecentDate count from
                // today at midnight.
                SessionEndDate = DateTime.Now;
            }
            else if (IsPriorToActivitySelected(SelectedSessionDateType))
            {
                // DateTime.MinValue leaves the start of a prior-to range open.
                SessionStartDate = DateTime.MinValue;

                if (IsPredefinedDateSelected)
                {
                    SessionEndDate = GetPriorToDate();
                }
                else
                {
                    SessionEndDate = PatientActivityUserDefinedDate;
                }
            }

            return true;
        }

        /// <summary>
        /// Maps the selected offset ID to a start date counted back from today at midnight: 1 is
        /// one month, 2 two months, 3 six months and 4 one year. An ID outside 1 to 4 returns the
        /// default DateTime value.
        /// </summary>
        private DateTime? GetRecentDate()
        {
            DateTime d = new DateTime();

            switch (SelectedActivityDateValues.ID)
            {
                case 1:
                    d = DateTime.Today.AddMonths(-1);
                    break;

                case 2:
                    d = DateTime.Today.AddMonths(-2);
                    break;

                case 3:
                    d = DateTime.Today.AddMonths(-6);
                    break;

                case 4:
                    d = DateTime.Today.AddYears(-1);
                    break;
            }

            return d;
        }

        /// <summary>
        /// Maps the offset ID to an end date before today: 1 is six months, 2 one year, 3 two years
        /// and 4 three years. Other IDs return the default DateTime value.
        /// </summary>
        private DateTime? GetPriorToDate()
        {
            DateTime d = new DateTime();

            switch (SelectedActivityDateValues.ID)
            {
                case 1:
                    d = DateTime.Today.AddMonths(-6);
                    break;

                case 2:
                    d = DateTime.Today.AddYears(-1);
                    break;

                case 3:
                    d = DateTime.Today.AddYears(-2);
                    break;

                case 4:
                    d = DateTime.Today.AddYears(-3);
                    break;
            }

            return d;
        }

        /// <summary>
        /// Checks if Fitting device data is valid.
        /// </summary>
        /// <param name="error"></param>
        /// <returns></returns>
        private bool IsDevicesDataValid(out string error)
        {
            // The fitting dates may both be empty. Only two filled dates in the wrong order are
            // rejected.
            if (!IsValidStartAndEndDates(
                FittingStartDate,
                FittingEndDate,
                DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tbFittingStartDate"),
                DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tbFittingEndDate"),
                out error,
                checkForNull: false))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// With checkForNull true, both dates empty is an error; otherwise empty dates pass. The
        /// error message names the two labels in the order the resource format expects.
        /// </summary>
        private bool IsValidStartAndEndDates(
            DateTime? startDate, 
            DateTime? endDate, 
            string property1,
            string property2,
            out string error,
            bool checkForNull)
        {
            // Requires both dates to be missing. One filled date is enough to pass this check.
            if (checkForNull && !startDate.HasValue && !endDate.HasValue)
            {
                error = string.Format(DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tbEnterValues"), property1, property2);
                return false;
            }


            // The lifted > on nullable dates is false when either side is null. Only two filled
            // dates with start after end fail, and the end label is passed first to the message.
            if (startDate > endDate)
            {
                error = string.Format(DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tbMustBeGreaterThan"), property2, property1);
                return false;
            }

            error = "";

            return true;
        }

        /// <summary>
        /// Checks if hearing loss data is valid.
        /// </summary>
        /// <param name="error"></param>
        /// <returns></returns>
        private bool IsHearingLossDataValid(out string error)
        {
            // Checks each AC pair in frequency order, then each BC pair, and returns at the first
            // failure with its message. Each label is resource text cut at its first '(' by
            // GetString, followed by the frequency name.
            string minValueToken = "";
            string maxValueToken = "";

            string bcMinValueToken = "";
            string bcMaxValueToken = "";

            // The four resource texts are cut once up front and reused for every frequency's
            // labels.
            string acDataPart1 = GetString(DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tbACMinDbLevel"));
            string acDataPart2 = GetString(DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tbACMaxDbLevel"));

            string bcDataPart1 = GetString(DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tbBCMinDbLevel"));
            string bcDataPart2 = GetString(DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tbBCMaxDbLevel"));

            if (!IsValidData(
                ACMin125,
                ACMax125,
                acDataPart1 + " " + minValueToken + "125" + maxValueToken,
                acDataPart2 + " " + minValueToken + "125" + maxValueToken,
                out error,
                UpperLowerBoundsTypeEnum.HearingLossAC))
            {
                return false;
            }

            if (!IsValidData(
                ACMin250,
                ACMax250,
                acDataPart1 + " " + minValueToken + "250" + maxValueToken,
                acDataPart2 + " " + minValueToken + "250" + maxValueToken,
                out error,
                UpperLowerBoundsTypeEnum.HearingLossAC))
            {
                return false;
            }

            if (!IsValidData(
                ACMin500,
                ACMax500,
                acDataPart1 + " " + minValueToken + "500" + maxValueToken,
                acDataPart2 + " " + minValueToken + "500" + maxValueToken,
                out error,
                UpperLowerBoundsTypeEnum.HearingLossAC))
            {
                return false;
            }

            if (!IsValidData(
                ACMin750,
                ACMax750,
                acDataPart1 + " " + minValueToken + "750" + maxValueToken,
                acDataPart2 + " " + minValueToken + "750" + maxValueToken,
                out error,
                UpperLowerBoundsTypeEnum.HearingLossAC))
            {
                return false;
            }

            if (!IsValidData(
                ACMin1k,
                ACMax1k,
                acDataPart1 + " " + minValueToken + "1k" + maxValueToken,
                acDataPart2 + " " + minValueToken + "1k" + maxValueToken,
                out error,
                UpperLowerBoundsTypeEnum.HearingLossAC))
            {
                return false;
            }

            if (!IsValidData(
                ACMin1500,
                ACMax1500,
                acDataPart1 + " " + minValueToken + "1500" + maxValueToken, 
                acDataPart2 + " " + minValueToken + "1500" + maxValueToken,
                out error,
                UpperLowerBoundsTypeEnum.HearingLossAC))
            {
                return false;
            }

            if (!IsValidData(
                ACMin2k,
                ACMax2k,
                acDataPart1 + " " + minValueToken + "2k" + maxValueToken,
                acDataPart2 + " " + minValueToken + "2k" + maxValueToken,
                out error,
                UpperLowerBoundsTypeEnum.HearingLossAC))
            {
                return false;
            }

            if (!IsValidData(
                ACMin3k,
                ACMax3k,
                acDataPart1 + " " + minValueToken + "3k" + maxValueToken,
                acDataPart2 + " " + minValueToken + "3k" + maxValueToken,
                out error,
                UpperLowerBoundsTypeEnum.HearingLossAC))
            {
                return false;
            }

            if (!IsValidData(
                ACMin4k,
                ACMax4k,
                acDataPart1 + " " + minValueToken + "4k" + maxValueToken,
                acDataPart2 + " " + minValueToken + "4k" + maxValueToken,
                out error,
                UpperLowerBoundsTypeEnum.HearingLossAC))
            {
                return false;
            }

            if (!IsValidData(
                ACMin6k,
                ACMax6k,
                acDataPart1 + " " + minValueToken + "6k" + maxValueToken,
                acDataPart2 + " " + minValueToken + "6k" + maxValueToken,
                out error,
                UpperLowerBoundsTypeEnum.HearingLossAC))
            {
                return false;
            }

            if (!IsValidData(
                ACMin8k,
                ACMax8k,
                acDataPart1 + " " + minValueToken + "8k" + maxValueToken,
                acDataPart2 + " " + minValueToken + "8k" + maxValueToken,
                out error,
                UpperLowerBoundsTypeEnum.HearingLossAC))
            {
                return false;
            }

            if (!IsValidData(
                ACMin12k,
                ACMax12k,
                acDataPart1 + " " + minValueToken + "12k" + maxValueToken,
                acDataPart2 + " " + minValueToken + "12k" + maxValueToken,
                out error,
                UpperLowerBoundsTypeEnum.HearingLossAC))
            {
                return false;
            }

            if (!IsValidData(
                ACMin16k,
                ACMax16k,
                acDataPart1 + " " + minValueToken + "16k" + maxValueToken,
                acDataPart2 + " " + minValueToken + "16k" + maxValueToken,
                out error,
                UpperLowerBoundsTypeEnum.HearingLossAC))
            {
                return false;
            }

            if (!IsValidData(
                ACMin20k,
                ACMax20k,
                acDataPart1 + " " + minValueToken + "20k" + maxValueToken,
                acDataPart2 + " " + minValueToken + "20k" + maxValueToken,
                out error,
                UpperLowerBoundsTypeEnum.HearingLossAC))
            {
                return false;
            }

            // BC pairs are checked only after all AC pairs pass, against the narrower BC limits.
            if (!IsValidData(
                BCMin125,
                BCMax125,
                bcDataPart1 + " " + bcMinValueToken + "125" + bcMaxValueToken,
                bcDataPart2 + " " + bcMinValueToken + "125" + bcMaxValueToken,
                out error,
                UpperLowerBoundsTypeEnum.HearingLossBC))
            {
                return false;
            }

            if (!IsValidData(
                BCMin250,
                BCMax250,
                bcDataPart1 + " " + bcMinValueToken + "250" + bcMaxValueToken,
                bcDataPart2 + " " + bcMinValueToken + "250" + bcMaxValueToken,
                out error,
                UpperLowerBoundsTypeEnum.HearingLossBC))
            {
                return false;
            }

            if (!IsValidData(
                BCMin500,
                BCMax500,
                bcDataPart1 + " " + bcMinValueToken + "500" + bcMaxValueToken,
                bcDataPart2 + " " + bcMinValueToken + "500" + bcMaxValueToken,
                out error,
                UpperLowerBoundsTypeEnum.HearingLossBC))
            {
                return false;
            }

            if (!IsValidData(
                BCMin750,
                BCMax750,
                bcDataPart1 + " " + bcMinValueToken + "750" + bcMaxValueToken,
                bcDataPart2 + " " + bcMinValueToken + "750" + bcMaxValueToken,
                out error,
                UpperLowerBoundsTypeEnum.HearingLossBC))
            {
                return false;
            }

            if (!IsValidData(
                BCMin1k,
                BCMax1k,
                bcDataPart1 + " " + bcMinValueToken + "1k" + bcMaxValueToken,
                bcDataPart2 + " " + bcMinValueToken + "1k" + bcMaxValueToken,
                out error,
                UpperLowerBoundsTypeEnum.HearingLossBC))
            {
                return false;
            }

            if (!IsValidData(
                BCMin1500,
                BCMax1500,
                bcDataPart1 + " " + bcMinValueToken + "1500" + bcMaxValueToken,
                bcDataPart2 + " " + bcMinValueToken + "1500" + bcMaxValueToken,
                out error,
                UpperLowerBoundsTypeEnum.HearingLossBC))
            {
                return false;
            }

            if (!IsValidData(
                BCMin2k,
                BCMax2k,
                bcDataPart1 + " " + bcMinValueToken + "2k" + bcMaxValueToken,
                bcDataPart2 + " " + bcMinValueToken + "2k" + bcMaxValueToken,
                out error,
                UpperLowerBoundsTypeEnum.HearingLossBC))
            {
                return false;
            }

            if (!IsValidData(
                BCMin3k,
                BCMax3k,
                bcDataPart1 + " " + bcMinValueToken + "3k" + bcMaxValueToken,
                bcDataPart2 + " " + bcMinValueToken + "3k" + bcMaxValueToken,
                out error,
                UpperLowerBoundsTypeEnum.HearingLossBC))
            {
                return false;
            }

            if (!IsValidData(
                BCMin4k,
                BCMax4k,
                bcDataPart1 + " " + bcMinValueToken + "4k" + bcMaxValueToken,
                bcDataPart2 + " " + bcMinValueToken + "4k" + bcMaxValueToken,
                out error,
                UpperLowerBoundsTypeEnum.HearingLossBC))
            {
                return false;
            }

            if (!IsValidData(
                BCMin6k,
                BCMax6k,
                bcDataPart1 + " " + bcMinValueToken + "6k" + bcMaxValueToken,
                bcDataPart2 + " " + bcMinValueToken + "6k" + bcMaxValueToken,
                out error,
                UpperLowerBoundsTypeEnum.HearingLossBC))
            {
                return false;
            }

            if (!IsValidData(
                BCMin8k,
                BCMax8k,
                bcDataPart1 + " " + bcMinValueToken + "8k" + bcMaxValueToken,
                bcDataPart2 + " " + bcMinValueToken + "8k" + bcMaxValueToken,
                out error,
                UpperLowerBoundsTypeEnum.HearingLossBC))
            {
                return false;
            }

            if (!IsValidData(
                BCMin12k,
                BCMax12k,
                bcDataPart1 + " " + bcMinValueToken + "12k" + bcMaxValueToken,
                bcDataPart2 + " " + bcMinValueToken + "12k" + bcMaxValueToken,
                out error,
                UpperLowerBoundsTypeEnum.HearingLossBC))
            {
                return false;
            }

            if (!IsValidData(
                BCMin16k,
                BCMax16k,
                bcDataPart1 + " " + bcMinValueToken + "16k" + bcMaxValueToken,
                bcDataPart2 + " " + bcMinValueToken + "16k" + bcMaxValueToken,
                out error,
                UpperLowerBoundsTypeEnum.HearingLossBC))
            {
                return false;
            }

            if (!IsValidData(
                BCMin20k,
                BCMax20k,
                bcDataPart1 + " " + bcMinValueToken + "20k" + bcMaxValueToken,
                bcDataPart2 + " " + bcMinValueToken + "20k" + bcMaxValueToken,
                out error,
                UpperLowerBoundsTypeEnum.HearingLossBC))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the text before the first '(' or the whole string when there is none. Example:
        /// "Level (x)" gives "Level " with its trailing space.
        /// </summary>
        private string GetString(string strToSplit)
        {
            var parts = strToSplit.Split('(');
            
            if (parts.Length != 0)
            {
                return parts[0];
            }

            return "";
        }

        /// <summary>
        /// Method to check that entered values lie within the limits of input
        /// and that min value is not greater than max value.
        /// </summary>
        /// <param name="minValue">Input from the user</param>
        /// <param name="maxValue">Input from the user</param>
        /// <returns></returns>
        private bool IsValidData(int? minValue, int? maxValue, string property1, string property2, out string errorMsg, UpperLowerBoundsTypeEnum boundsType)
        {
            // Both bounds empty means "no filter" and passes. Each filled bound must lie within
            // the inclusive range from GetBounds, min checked first, and then min must not exceed
            // max. Example with age: min 50 and max 40 pass the range checks but fail the order
            // check; min 140 fails first and names the min label with 0 and 130.
            errorMsg = "";

            // The error text is already empty, so a pair with no values leaves no message.
            if (!minValue.HasValue && !maxValue.HasValue)
            {
                return true;
            }

            int lowerBound, upperBound;

            GetBounds(boundsType, out lowerBound, out upperBound);

            if (minValue.HasValue && (minValue < lowerBound || minValue > upperBound))
            {
                errorMsg = string.Format(DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tbValidNumericalRange"), property1, lowerBound, upperBound);
                return false;
            }

            if (maxValue.HasValue && (maxValue < lowerBound || maxValue > upperBound))
            {
                errorMsg = string.Format(DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tbValidNumericalRange"), property2, lowerBound, upperBound);
                return false;
            }
            
            // Lifted comparison: false when either side is null, so a single filled bound never
            // fails the order check.
            if (minValue > maxValue)
            {
                errorMsg = string.Format(DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tbMustBeGreaterThan"), property2, property1);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Turns the bounds type into the inclusive limits used by IsValidData.
        /// </summary>
        private void GetBounds(UpperLowerBoundsTypeEnum boundsType, out int lowerBound, out int upperBound)
        {
            switch (boundsType)
            {
                case UpperLowerBoundsTypeEnum.HearingLossAC:

                    lowerBound = AC_LOWER_BOUND;
                    upperBound = AC_UPPER_BOUND;
                    
                    break;

                case UpperLowerBoundsTypeEnum.HearingLossBC:

                    lowerBound = BC_LOWER_BOUND;
                    upperBound = BC_UPPER_BOUND;

                    break;

                case UpperLowerBoundsTypeEnum.PersonalDataAge:

                    lowerBound = AGE_LOWER_BOUND;
                    upperBound = AGE_UPPER_BOUND;

                    break;

                // Any other enum value gets 0 to 0, which accepts only 0.
                default:

                    lowerBound = 0;
                    upperBound = 0;

                    break;
            }
        }

        /// <summary>
        /// Check if any button is in active state.
        /// If non of the buttons is active Search button cannot be clicked.
        /// </summary>
        /// <returns>Returns true if any button is active, false otherwise.</returns>
        private bool IsAnySearchButtonActive()
        {
            // Compares by reference against the two active styles. It depends on the backgrounds
            // having been set through the Set...ButtonBackground methods and on the style
            // resources being found.
            return
                PersonalDataButtonBackground == _visibleAndActiveButtonSyle ||
                PersonalDataButtonBackground == _invisibleAndActiveButtonSyle ||
                AddressDataButtonBackground == _visibleAndActiveButtonSyle ||
                AddressDataButtonBackground == _invisibleAndActiveButtonSyle ||
                OtherDataButtonBackground == _visibleAndActiveButtonSyle ||
                OtherDataButtonBackground == _invisibleAndActiveButtonSyle ||
                SessionsButtonBackground == _visibleAndActiveButtonSyle ||
                SessionsButtonBackground == _invisibleAndActiveButtonSyle ||
                DevicesButtonBackground == _visibleAndActiveButtonSyle ||
                DevicesButtonBackground == _invisibleAndActiveButtonSyle || 
                HearingLossButtonBackground == _visibleAndActiveButtonSyle ||
                HearingLossButtonBackground == _invisibleAndActiveButtonSyle ||
                JournalsButtonBackground == _visibleAndActiveButtonSyle ||
                JournalsButtonBackground == _invisibleAndActiveButtonSyle;
        }

        /// <summary>
        /// Runs on the worker thread started by OnSearchButtonCommand. It packs the criteria,
        /// starts a search job, polls its status until it reports 100 or more, then fetches the
        /// patient IDs. Any exception is logged and replaced by an empty list, so AdvancedSearch is
        /// raised either way, with IsAdvancedSearch set.
        /// </summary>
        private void DoAdvancedSearchInNewThread()
        {
            List<int> patientIDs;

            try
            {
                // This notice is raised on the worker thread.
                IsWaiting = true;
                AdvancedSearchData data = GetAdvancedSearchData();
                // GPDPHandler2 returns the object the business API leaves in its by-ref argument.
                // Here that object is cast to the job id string used by the next two commands.
                string searchGuid = (string)GPDPHandler2(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.StartAdvancedSearchJob, Data = data });

                int percent = 0;
                // One status query per pass, with a one-second pause only while the job is below
                // 100. For example, a job finishing on the third query costs two pauses.
                while (percent < 100)
                {
                    percent = (int)GPDPHandler2(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.JobStatus, Data = searchGuid });
                    if (percent < 100)
                    {
                        Thread.Sleep(1000);
                    }
                }

                // The finish command returns the matching patient IDs as a list of ints.
                patientIDs = (List<int>)GPDPHandler2(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.FinishJob, Data = searchGuid });
            }
            catch (Exception ex)
            {
                log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
                log.ErrorFormat("AdvancedSearchControlViewModel.DoAdvancedSearchInNewThread: Exception: {0}", ex);

                // An empty list, unlike the null that ClearAllData sends after clearing.
                patientIDs = new List<int>();
            }

            // IsAdvancedSearch tells handlers this list came from a search.
            var pmem = new PatientManagerEventArgs(patientIDs);
            pmem.IsAdvancedSearch = true;
            RaiseAdvancedSearchEvent(pmem);
            IsWaiting = false;
        }

        /// <summary>
        /// The null check covers the case of no subscribers. Handlers run on whatever worker thread
        /// calls this.
        /// </summary>
        private void RaiseAdvancedSearchEvent(PatientManagerEventArgs args)
        {
            if (AdvancedSearch != null)
            {
                AdvancedSearch(this, args);
            }
        }

        /// <summary>
        /// Same call as GPDPHandler2 but returns the Data of the command left in the argument. With
        /// no business API, both throw InvalidOperationException.
        /// </summary>
        private object GPDPHandler(Noah4SystemCommand cmd)
        {
            if (_businessAPI != null)
            {
                object obj = cmd;
                _businessAPI.HandleNoahDataWrapper(ref obj);
                return ((Noah4SystemCommand)obj).Data;
            }

            throw new InvalidOperationException("BusinessAPI object not set.");
        }

        /// <summary>
        /// Passes the command by reference and returns whatever object the business API leaves
        /// there, which callers cast straight to the result type they expect.
        /// </summary>
        private object GPDPHandler2(Noah4SystemCommand cmd)
        {
            if (_businessAPI != null)
            {
                object obj = cmd;
                _businessAPI.HandleNoahDataWrapper(ref obj);
                return obj;
            }

            throw new InvalidOperationException("BusinessAPI object not set.");
        }

        /// <summary>
        /// Collects the data from the fields and prepare it for the advanced search.
        /// </summary>
        /// <returns>AdvancedSearchData object containing prepared data for the DP.</returns>
        private AdvancedSearchData GetAdvancedSearchData()
        {
            // The nested initializer blocks have no new, so they set properties on the sub-objects
            // AdvancedSearchData already holds. The later assignments to SessionsData, Devices,
            // HearingLossData and JournalData rely on the same. IntervalEndDate is read here and
            // fills the day, month and interval defaults if empty.
            AdvancedSearchData data = new AdvancedSearchData
            {
                PersonalData = 
                { 
                    Name = PatientName,
                    Gender = GetGender(),
                    MinAge = MinAge,
                    MaxAge = MaxAge,
                    ActivePatient = GetActivePatient(),
                    Physician = Physician,
                    BirthDate = BirthDate,
                    EndDate = IntervalEndDate,
                },
                AddressData =
                {
                    Address = Address,
                    City = City,
                    Province = Province,
                    Zip = ZipCode,
                    Country = Country
                },
                OtherData = { }
            };

            // The ID -1 placeholder means "no user filter". Otherwise the name goes to exactly one
            // field, with IsUserNameForAction taking priority.
            if (SelectedUser.ID != -1)
            {
                if (IsUserNameForAction)
                {
                    data.OtherData.UserNameForAnyAction = SelectedUser.UserName;
                }
                else if (IsUserNameWhoCreatedPatient)
                {
                    data.OtherData.UserNameForClient = SelectedUser.UserName;
                }
            }

            // Categories and their operator are sent only when at least one category is checked,
            // so an unchecked list leaves both at their default.
            if (CategoryList != null)
            { 
                if (CategoryList.Any(x => x.Checked))
                {
                    data.OtherData.Categories = CategoryList
                        .Where(x => x.Checked)
                        .Select(x => x.CategoryName).ToList();

                    data.OtherData.CategoryOperator = IsAND
                        ? AdvancedSearchData.CategoryOperator.And
                        : AdvancedSearchData.CategoryOperator.Or;
                }
            }

            // SetSelectedSessionData fills the action type. The range comes from the values
            // IsSessionDataValid stored just before the thread started.
            SetSelectedSessionData(data);
            data.SessionsData.MinDate = SessionStartDate;
            data.SessionsData.MaxDate = SessionEndDate;

            data.Devices.SerialNumber = SerialNumber;
            data.Devices.AidName = AidName;
            data.Devices.MinFittingDate = FittingStartDate;
            data.Devices.MaxFittingDate = FittingEndDate;
            // The placeholder code -1 becomes null, meaning "any manufacturer".
            data.Devices.Manufacturer = SelectedManufacturer.Code != -1 ? (int?)SelectedManufacturer.Code : null;

            // Each list holds only frequencies with at least one bound, so an empty hearing-loss
            // section sends two empty lists.
            data.HearingLossData.AC = GetACData();
            data.HearingLossData.BC = GetBCData();

            data.JournalData.Subject = Subject;
            data.JournalData.Content = Contents;

            data.JournalData.EndDate = EndDate;
            data.JournalData.StartDate = StartDate;

            return data;
        }

        /// <summary>
        /// Delegates to the helper with the interval, day, month and BirthDate. Reading
        /// SelectedDay, SelectedMonth and SelectedInterval fills their defaults if they are empty.
        /// </summary>
        protected DateTime? IntervalEndDate
        {
            get
            {
                return _advancedSearchDateHelper.GetIntervalEndDate(SelectedInterval,
                                                                    SelectedDay,
                                                                    SelectedMonth,
                                                                    BirthDate);
            }
        }

        /// <summary>
        /// Maps the recent and prior-to IDs of the same kind to one LastActionType: 1/6 any action,
        /// 2/7 audiogram, 3/8 HA selection, 4/9 HA fitting and 5/10 journal entry. ID 0 leaves it
        /// null.
        /// </summary>
        private void SetSelectedSessionData(AdvancedSearchData data)
        {
            LastActionType? actionType = null;

            switch (SelectedSessionDateType.ID)
            {
                case 2:
                case 7:
                    actionType = LastActionType.Audiogram;
                    break;

                case 3:
                case 8:
                    actionType = LastActionType.HASelection;
                    break;

                case 4:
                case 9:
                    actionType = LastActionType.HAFitting;
                    break;

                case 5:
                case 10:
                    actionType = LastActionType.JournalEntry;
                    break;

                case 1:
                case 6:
                    actionType = LastActionType.AnyAction;
                    break;
            }

            data.SessionsData.LastActionType = actionType;
            // True only for the prior-to types 6 to 10.
            data.SessionsData.AcceptMatchesInGivenDateRangeOnly = IsPriorToActivitySelected(SelectedSessionDateType);
        }

        /// <summary>
        /// Adds one AudioDataSet per AC frequency that has at least one bound, with 1k passed as
        /// 1000 and so on. Example: only ACMin2k = 20 gives the single entry (2000, 20, null). No
        /// AC bounds gives an empty list.
        /// </summary>
        private List<AudioDataSet> GetACData()
        {
            var audioData = new List<AudioDataSet>();
            
            if (ACMin125.HasValue || ACMax125.HasValue)
            {
                audioData.Add(new AudioDataSet(125, ACMin125, ACMax125));
            }

            if (ACMin250.HasValue || ACMax250.HasValue)
            {
                audioData.Add(new AudioDataSet(250, ACMin250, ACMax250));
            }

            if (ACMin500.HasValue || ACMax500.HasValue)
            {
                audioData.Add(new AudioDataSet(500, ACMin500, ACMax500));
            }

            if (ACMin750.HasValue || ACMax750.HasValue)
            {
                audioData.Add(new AudioDataSet(750, ACMin750, ACMax750));
            }

            if (ACMin1k.HasValue || ACMax1k.HasValue)
            {
                audioData.Add(new AudioDataSet(1000, ACMin1k, ACMax1k));
            }

            if (ACMin1500.HasValue || ACMax1500.HasValue)
            {
                audioData.Add(new AudioDataSet(1500, ACMin1500, ACMax1500));
            }

            if (ACMin2k.HasValue || ACMax2k.HasValue)
            {
                audioData.Add(new AudioDataSet(2000, ACMin2k, ACMax2k));
            }

            if (ACMin3k.HasValue || ACMax3k.HasValue)
            {
                audioData.Add(new AudioDataSet(3000, ACMin3k, ACMax3k));
            }

            if (ACMin4k.HasValue || ACMax4k.HasValue)
            {
                audioData.Add(new AudioDataSet(4000, ACMin4k, ACMax4k));
            }

            if (ACMin6k.HasValue || ACMax6k.HasValue)
            {
                audioData.Add(new AudioDataSet(6000, ACMin6k, ACMax6k));
            }

            if (ACMin8k.HasValue || ACMax8k.HasValue)
            {
                audioData.Add(new AudioDataSet(8000, ACMin8k, ACMax8k));
            }

            if (ACMin12k.HasValue || ACMax12k.HasValue)
            {
                audioData.Add(new AudioDataSet(12000, ACMin12k, ACMax12k));
            }

            if (ACMin16k.HasValue || ACMax16k.HasValue)
            {
                audioData.Add(new AudioDataSet(16000, ACMin16k, ACMax16k));
            }

            if (ACMin20k.HasValue || ACMax20k.HasValue)
            {
                audioData.Add(new AudioDataSet(20000, ACMin20k, ACMax20k));
            }

            return audioData;
        }

        /// <summary>
        /// The BC counterpart of GetACData, with the same frequency order and the same skip rule
        /// for pairs that are both null.
        /// </summary>
        private List<AudioDataSet> GetBCData()
        {
            var audioData = new List<AudioDataSet>();

            if (BCMin125.HasValue || BCMax125.HasValue)
            {
                audioData.Add(new AudioDataSet(125, BCMin125, BCMax125));
            }

            if (BCMin250.HasValue || BCMax250.HasValue)
            {
                audioData.Add(new AudioDataSet(250, BCMin250, BCMax250));
            }

            if (BCMin500.HasValue || BCMax500.HasValue)
            {
                audioData.Add(new AudioDataSet(500, BCMin500, BCMax500));
            }

            if (BCMin750.HasValue || BCMax750.HasValue)
            {
                audioData.Add(new AudioDataSet(750, BCMin750, BCMax750));
            }

            if (BCMin1k.HasValue || BCMax1k.HasValue)
            {
                audioData.Add(new AudioDataSet(1000, BCMin1k, BCMax1k));
            }

            if (BCMin1500.HasValue || BCMax1500.HasValue)
            {
                audioData.Add(new AudioDataSet(1500, BCMin1500, BCMax1500));
            }

            if (BCMin2k.HasValue || BCMax2k.HasValue)
            {
                audioData.Add(new AudioDataSet(2000, BCMin2k, BCMax2k));
            }

            if (BCMin3k.HasValue || BCMax3k.HasValue)
            {
                audioData.Add(new AudioDataSet(3000, BCMin3k, BCMax3k));
            }

            if (BCMin4k.HasValue || BCMax4k.HasValue)
            {
                audioData.Add(new AudioDataSet(4000, BCMin4k, BCMax4k));
            }

            if (BCMin6k.HasValue || BCMax6k.HasValue)
            {
                audioData.Add(new AudioDataSet(6000, BCMin6k, BCMax6k));
            }

            if (BCMin8k.HasValue || BCMax8k.HasValue)
            {
                audioData.Add(new AudioDataSet(8000, BCMin8k, BCMax8k));
            }

            if (BCMin12k.HasValue || BCMax12k.HasValue)
            {
                audioData.Add(new AudioDataSet(12000, BCMin12k, BCMax12k));
            }

            if (BCMin16k.HasValue || BCMax16k.HasValue)
            {
                audioData.Add(new AudioDataSet(16000, BCMin16k, BCMax16k));
            }

            if (BCMin20k.HasValue || BCMax20k.HasValue)
            {
                audioData.Add(new AudioDataSet(20000, BCMin20k, BCMax20k));
            }

            return audioData;
        }

        /// <summary>
        /// Gets the list of manufacturers and stores it in the combo box.
        /// </summary>
        private void GetManufacturers()
        {
            // Asks the business API which manufacturer codes are supported, keeps the known
            // manufacturers whose code is in that set and sorts them by display name. It then
            // refills the existing list behind the placeholder.
            var manufacturerList = new List<DevicesManufacturer>();
            var supportedManufacturers = GPDPHandler2(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetActionManufacturers, Data = null }) as int[];

            // A null answer, a non-array answer or an empty array leaves only the placeholder.
            if ((supportedManufacturers != null) && (supportedManufacturers.Length > 0))
            {
                foreach (var item in _businessAPI.Manufactures)
                {
                    if (supportedManufacturers.Contains(item.Code))
                    {
                        // The manufacturer code is narrowed to short for DevicesManufacturer.Code.
                        manufacturerList.Add(new DevicesManufacturer() { Code = (short)item.Code, DisplayName = item.Name });
                    }
                }
            }

            var sortedList = from m in manufacturerList orderby m.DisplayName select m;

            // The same collection instance is cleared and refilled, so no ManufacturerList
            // property notice is raised.
            ManufacturerList.Clear();
            ManufacturerList.Add(new DevicesManufacturer() { Code = -1, DisplayName = DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tbSelectManufacturer") });

            foreach (var item in sortedList.ToList())
            {
                ManufacturerList.Add(item);
            }

            // The selection is reset to the placeholder on every call, so reopening the drop-down
            // discards the previous manufacturer choice.
            SelectedManufacturer = ManufacturerList[0];
        }

        /// <summary>
        /// ID order matters: 0 is the placeholder, 1 to 5 are recent types and 6 to 10 are prior-to
        /// types. IsRecentActivitySelected, IsPriorToActivitySelected and SetSelectedSessionData
        /// all rely on this split.
        /// </summary>
        private List<SessionDateType> GetSessionDateTypes()
        {
            var sessionDateTypes = new List<SessionDateType>()
            {
                new SessionDateType { ID = 0, DisplayName = DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tbSelectAnActivity") },
                new SessionDateType { ID = 1, DisplayName = DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tbShowRecentActivity")},
                new SessionDateType { ID = 2, DisplayName = DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tbShowRecentAudiograms") },
                new SessionDateType { ID = 3, DisplayName = DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tbShowRecentHASelection") },
                new SessionDateType { ID = 4, DisplayName = DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tbShowRecentHAFitting") },
                new SessionDateType { ID = 5, DisplayName = DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tbShowRecentJournalActivity") },
                new SessionDateType { ID = 6, DisplayName = DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tbShowLastActivityPriorTo") },
                new SessionDateType { ID = 7, DisplayName = DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tbShowLastAudiogramPriorTo") },
                new SessionDateType { ID = 8, DisplayName = DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tbShowLastHASelectionPriorTo") },
                new SessionDateType { ID = 9, DisplayName = DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tbShowLastHAFittingPriorTo") },                                                
                new SessionDateType { ID = 10, DisplayName = DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tbShowLastJournalActivityPriorTo") }
            };

            return sessionDateTypes;
        }

        /// <summary>
        /// IDs 1 to 4 here are the offsets GetRecentDate counts back from today.
        /// </summary>
        private List<SessionDateType> GetRecentActivityTypes()
        {
            var sessionDateTypes = new List<SessionDateType>()
            {
                new SessionDateType { ID = 1, DisplayName = DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tbForLast30Days") },
                new SessionDateType { ID = 2, DisplayName = DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tbForLast60Days")},
                new SessionDateType { ID = 3, DisplayName = DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tbForLast6Month") },
                new SessionDateType { ID = 4, DisplayName = DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tbForLast1Year") }
            };

            return sessionDateTypes;
        }

        /// <summary>
        /// IDs 1 to 4 here are the offsets GetPriorToDate counts back from today.
        /// </summary>
        private List<SessionDateType> GetLastActivityPriorToTypes()
        {
            var sessionDateTypes = new List<SessionDateType>()
            {
                new SessionDateType { ID = 1, DisplayName = DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tb6MonthsAgo") },
                new SessionDateType { ID = 2, DisplayName = DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tb1YearAgo")},
                new SessionDateType { ID = 3, DisplayName = DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tb2YearAgo") },
                new SessionDateType { ID = 4, DisplayName = DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tb3YearAgo") }
            };

            return sessionDateTypes;
        }

        /// <summary>
        /// Male wins when both flags are true. False or null flags give no gender filter.
        /// </summary>
        private int? GetGender()
        {
            int? gender;
            if (IsMale == true)
            {
                gender = 1;
            }
            else if (IsFemale == true)
            {
                gender = 2;
            }
            else
            {
                gender = null;
            }

            return gender;
        }

        /// <summary>
        /// Active wins when both flags are true. Neither gives null, meaning any patient state.
        /// </summary>
        private bool? GetActivePatient()
        {
            bool? activePatient;
            if (IsActive == true)
            {
                activePatient = true;
            }
            else if (IsNotActive == true)
            {
                activePatient = false;
            }
            else
            {
                activePatient = null;
            }

            return activePatient;
        }

        /// <summary>
        /// Set all PersonalData search fields to default value.
        /// </summary>
        private void ClearPersonalData()
        {
            // Each assignment goes through its setter, so the Personal Data button is re-evaluated
            // as the fields empty.
            PatientName = null;
            IsMale = null;
            IsFemale = null;
            MinAge = null;
            MaxAge = null;
            BirthDate = null;
            Physician = null;
            // The indices go to 0 while the day and month texts are kept. Later text changes
            // therefore no longer rebuild BirthDate.
            SelectedDayIndex = 0;
            SelectedMonthIndex = 0;
            IsEnabled = false;
            // Restores the helper's default interval, which the SelectedInterval setter treats as
            // no criterion.
            SelectedInterval = _advancedSearchDateHelper.GetDefaultInterval();
        }

        /// <summary>
        /// Clears AddressData section.
        /// </summary>
        private void ClearAddressData()
        {
            // An empty list, not null, so UpdateMakeupCategoryList can run and leave
            // MakeupSelectedCategory null.
            CategoryList = new ThreadSafeObservableCollection<Category>();
            UpdateMakeupCategoryList();
            Address = null;
            City = null;
            Province = null;
            ZipCode = null;
            Country = null;
        }

        /// <summary>
        /// Clears OtherData section.
        /// </summary>
        private void ClearOtherData()
        {
            // Restores the default user mode and the ID -1 placeholder, leaving Other Data
            // inactive.
            IsUserNameForAction = true;
            IsUserNameWhoCreatedPatient = false;
            SelectedUser = Users[0];
        }

        /// <summary>
        /// Clears Sessions section.
        /// </summary>
        private void ClearSessionsData()
        {
            // Returns to the ID 0 placeholder and empties the computed range, the picked date and
            // both state filters.
            SelectedSessionDateType = SessionDateTypes[0];
            SessionStartDate = null;
            SessionEndDate = null;
            PatientActivityUserDefinedDate = null;
            IsActive = null;
            IsNotActive = null;
        }

        /// <summary>
        /// Clears Devices section.
        /// </summary>
        private void ClearDevicesData()
        {
            SerialNumber = null;
            AidName = null;
            FittingStartDate = null;
            FittingEndDate = null;
            // Index 0 is the Code -1 placeholder, both after construction and after
            // GetManufacturers.
            SelectedManufacturer = ManufacturerList[0];
        }

        /// <summary>
        /// Clears Journals section.
        /// </summary>
        private void ClearJournalsData()
        {
            Subject = null;
            Contents = null;
            StartDate = null;
            EndDate = null;
        }

        /// <summary>
        /// Clears HearingLoss section.
        /// </summary>
        private void ClearHearingLossData()
        {
            // Each null assignment re-runs SetHearingLossButtonBackground. The section turns
            // inactive only once all 56 bounds are empty.
            ACMin125 = null;
            ACMin250 = null;
            ACMin500 = null;
            ACMin750 = null;
            ACMin1k = null;
            ACMin1500 = null;
            ACMin2k = null;
            ACMin3k = null;
            ACMin4k = null;
            ACMin6k = null;
            ACMin8k = null;
            ACMin12k = null;
            ACMin16k = null;
            ACMin20k = null;

            ACMax125 = null;
            ACMax250 = null;
            ACMax500 = null;
            ACMax750 = null;
            ACMax1k = null;
            ACMax1500 = null;
            ACMax2k = null;
            ACMax3k = null;
            ACMax4k = null;
            ACMax6k = null;
            ACMax8k = null;
            ACMax12k = null;
            ACMax16k = null;
            ACMax20k = null;

            BCMin125 = null;
            BCMin250 = null;
            BCMin500 = null;
            BCMin750 = null;
            BCMin1k = null;
            BCMin1500 = null;
            BCMin2k = null;
            BCMin3k = null;
            BCMin4k = null;
            BCMin6k = null;
            BCMin8k = null;
            BCMin12k = null;
            BCMin16k = null;
            BCMin20k = null;

            BCMax125 = null;
            BCMax250 = null;
            BCMax500 = null;
            BCMax750 = null;
            BCMax1k = null;
            BCMax1500 = null;
            BCMax2k = null;
            BCMax3k = null;
            BCMax4k = null;
            BCMax6k = null;
            BCMax8k = null;
            BCMax12k = null;
            BCMax16k = null;
            BCMax20k = null;
        }

        /// <summary>
        /// Clears all fields.
        /// </summary>
        private void ClearAllData()
        {
            // Clears every section, disables Search, then raises AdvancedSearch with a null
            // patient list on a new thread. IsWaiting brackets the raise, and IsAdvancedSearch is
            // not set.
            System.Console.WriteLine("clear all data");
            ClearPersonalData();
            ClearAddressData();
            ClearOtherData();
            ClearSessionsData();
            ClearDevicesData();
            ClearHearingLossData();
            ClearJournalsData();

            // The only place IsSearchEnabled is turned off; the background methods only ever turn
            // it on.
            IsSearchEnabled = false;

            // The event is raised on a separate foreground thread, like a search result, so
            // handlers again run off the UI thread.
            System.Threading.Thread t = new System.Threading.Thread(
                () => 
                {
                    IsWaiting = true;
                    var pmem = new PatientManagerEventArgs((List<int>)null);
                    RaiseAdvancedSearchEvent(pmem);
                    IsWaiting = false;
                });

            t.Start();
        }

        /// <summary>
        /// Sets the background of the button to normal style or active style (depending on the state).
        /// </summary>
        private void SetPersonalDataButtonBackground()
        {
            // Active when any personal criterion is set: a non-blank name or physician, either
            // gender flag with a value, an age bound, a birth date, a chosen day or month, or the
            // birth-date filter enabled.
            if (
                !String.IsNullOrWhiteSpace(_patientName) ||
                !String.IsNullOrWhiteSpace(_physician) || 
                _isMale.HasValue ||
                _isFemale.HasValue ||
                _minAge.HasValue ||
                _maxAge.HasValue ||
                _birthDate.HasValue ||
                _SelectedMonthIndex > 0 ||
                _SelectedDayIndex > 0 ||
                IsEnabled
                )
            {
                // The visible or invisible variant follows whether the section is on the current
                // page.
                if (_isPersonalDataVisible)
                {
                    PersonalDataButtonBackground = _visibleAndActiveButtonSyle;
                }
                else
                {
                    PersonalDataButtonBackground = _invisibleAndActiveButtonSyle;
                }

                // Only the active branch touches IsSearchEnabled, and the same holds in every
                // background method.
                IsSearchEnabled = true;
            }
            else
            {
                if (_isPersonalDataVisible)
                {
                    PersonalDataButtonBackground = _visibleButtonSyle;
                }
                else
                {
                    PersonalDataButtonBackground = _invisibleButtonSyle;
                }
            }
        }

        /// <summary>
        /// Sets the background of the button to normal style or active style (depending on the state).
        /// </summary>
        private void SetAddressDataButtonBackground()
        {
            // Non-blank address fields count, and so does any checked category. A null
            // CategoryList counts as no categories.
            if (
                !String.IsNullOrWhiteSpace(_address) || 
                !String.IsNullOrWhiteSpace(_province) ||
                !String.IsNullOrWhiteSpace(_city) ||
                !String.IsNullOrWhiteSpace(_zipCode) ||
                !String.IsNullOrWhiteSpace(_country) ||
                (CategoryList != null && CategoryList.Any(x => x.Checked)))
            {
                if (_isAddressDataVisible)
                {
                    AddressDataButtonBackground = _visibleAndActiveButtonSyle;
                }
                else
                {
                    AddressDataButtonBackground = _invisibleAndActiveButtonSyle;
                }

                IsSearchEnabled = true;
            }
            else
            {
                if (_isAddressDataVisible)
                {
                    AddressDataButtonBackground = _visibleButtonSyle;
                }
                else
                {
                    AddressDataButtonBackground = _invisibleButtonSyle;
                }
            }
        }

        /// <summary>
        /// Sets the background of the button to normal style or active style (depending on the state).
        /// </summary>
        private void SetOtherDataButtonBackground()
        {
            // Only a real user, not ID -1, counts. The null check covers the constructor, where
            // visibility is set before GetUsers runs.
            if (_selectedUser != null && _selectedUser.ID != -1)
            {
                if (_isOtherDataVisible)
                {
                    OtherDataButtonBackground = _visibleAndActiveButtonSyle;
                }
                else
                {
                    OtherDataButtonBackground = _invisibleAndActiveButtonSyle;
                }

                IsSearchEnabled = true;
            }
            else
            {
                if (_isOtherDataVisible)
                {
                    OtherDataButtonBackground = _visibleButtonSyle;
                }
                else
                {
                    OtherDataButtonBackground = _invisibleButtonSyle;
                }
            }
        }

        /// <summary>
        /// Sets the background of the button to normal style or active style (depending on the state).
        /// </summary>
        private void SetSessionsButtonBackground()
        {
            // An activity type other than 0, or either state flag with a value, counts. A null
            // type covers the constructor, which sets visibility before SessionDateTypes exists.
            if ((_selectedSessionDateType != null && _selectedSessionDateType.ID != 0) ||
                _isActive.HasValue || _isNotActive.HasValue)
            {
                if (_isSessionsVisible)
                {
                    SessionsButtonBackground = _visibleAndActiveButtonSyle;
                }
                else
                {
                    SessionsButtonBackground = _invisibleAndActiveButtonSyle;
                }

                IsSearchEnabled = true;
            }
            else
            {
                if (_isSessionsVisible)
                {
                    SessionsButtonBackground = _visibleButtonSyle;
                }
                else
                {
                    SessionsButtonBackground = _invisibleButtonSyle;
                }
            }
        }

        /// <summary>
        /// Sets the background of the button to normal style or active style (depending on the state).
        /// </summary>
        private void SetDevicesButtonBackground()
        {
            // A real manufacturer, non-blank serial number or aid name, or either fitting date
            // counts. A null manufacturer covers the constructor's early visibility step.
            if ((_selectedManufacturer != null && _selectedManufacturer.Code != -1) || 
                !String.IsNullOrWhiteSpace(_serialNumber) ||
                !String.IsNullOrWhiteSpace(_aidName) ||
                _fittingStartDate.HasValue ||
                _fittingEndDate.HasValue)
            {
                if (_isDevicesVisible)
                {
                    DevicesButtonBackground = _visibleAndActiveButtonSyle;
                }
                else
                {
                    DevicesButtonBackground = _invisibleAndActiveButtonSyle;
                }

                IsSearchEnabled = true;
            }
            else
            {
                if (_isDevicesVisible)
                {
                    DevicesButtonBackground = _visibleButtonSyle;
                }
                else
                {
                    DevicesButtonBackground = _invisibleButtonSyle;
                }
            }
        }

        /// <summary>
        /// Sets the background of the button to normal style or active style (depending on the state).
        /// </summary>
        private void SetHearingLossButtonBackground()
        {
            // Any of the 56 AC and BC bounds having a value marks the section active, whether or
            // not the BC row is shown.
            if (_aCMin125.HasValue || _aCMin250.HasValue || _aCMin500.HasValue || _aCMin750.HasValue || _aCMin1k.HasValue || _aCMin1500.HasValue || _aCMin2k.HasValue ||
                _aCMin3k.HasValue || _aCMin4k.HasValue || _aCMin6k.HasValue || _aCMin8k.HasValue || _aCMin12k.HasValue || _aCMin16k.HasValue || _aCMin20k.HasValue ||
                _aCMax125.HasValue || _aCMax250.HasValue || _aCMax500.HasValue || _aCMax750.HasValue || _aCMax1k.HasValue || _aCMax1500.HasValue || _aCMax2k.HasValue ||
                _aCMax3k.HasValue || _aCMax4k.HasValue || _aCMax6k.HasValue || _aCMax8k.HasValue || _aCMax12k.HasValue || _aCMax16k.HasValue || _aCMax20k.HasValue ||
                _bCMin125.HasValue || _bCMin250.HasValue || _bCMin500.HasValue || _bCMin750.HasValue || _bCMin1k.HasValue || _bCMin1500.HasValue || _bCMin2k.HasValue ||
                _bCMin3k.HasValue || _bCMin4k.HasValue || _bCMin6k.HasValue || _bCMin8k.HasValue || _bCMin12k.HasValue || _bCMin16k.HasValue || _bCMin20k.HasValue ||
                _bCMax125.HasValue || _bCMax250.HasValue || _bCMax500.HasValue || _bCMax750.HasValue || _bCMax1k.HasValue || _bCMax1500.HasValue || _bCMax2k.HasValue ||
                _bCMax3k.HasValue || _bCMax4k.HasValue || _bCMax6k.HasValue || _bCMax8k.HasValue || _bCMax12k.HasValue || _bCMax16k.HasValue || _bCMax20k.HasValue)
            {
                if (_isHearingLossVisible)
                {
                    HearingLossButtonBackground = _visibleAndActiveButtonSyle;
                }
                else
                {
                    HearingLossButtonBackground = _invisibleAndActiveButtonSyle;
                }

                IsSearchEnabled = true;
            }
            else
            {
                if (_isHearingLossVisible)
                {
                    HearingLossButtonBackground = _visibleButtonSyle;
                }
                else
                {
                    HearingLossButtonBackground = _invisibleButtonSyle;
                }
            }
        }

        /// <summary>
        /// Sets the background of the button to normal style or active style (depending on the state).
        /// </summary>
        private void SetJournalsButtonBackground()
        {
            // Subject and Contents count as soon as they are non-null, and each journal date
            // counts once it is set.
            if ((Subject != null) || (Contents != null) || (StartDate.HasValue || EndDate.HasValue))
            {
                if (_isJournalsVisible)
                {
                    JournalsButtonBackground = _visibleAndActiveButtonSyle;
                }
                else
                {
                    JournalsButtonBackground = _invisibleAndActiveButtonSyle;
                }

                IsSearchEnabled = true;
            }
            else
            {
                if (_isJournalsVisible)
                {
                    JournalsButtonBackground = _visibleButtonSyle;
                }
                else
                {
                    JournalsButtonBackground = _invisibleButtonSyle;
                }
            }
        }

        /// <summary>
        /// Reads the categories through DatabaseCommandHandler and builds one Category per name,
        /// each given this view model. It replaces CategoryList only when the names differ, so
        /// existing Category objects, and any Checked state they hold, survive reopening the
        /// drop-down while the stored names are unchanged.
        /// </summary>
        private void SetPatientCategories()
        {
            var list = new ThreadSafeObservableCollection<Category>();
            // SkipSendEvent is set on this command. No business API, or a result that is not a
            // category array, leaves the list untouched.
            var categoryList = DatabaseCommandHandler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetCategories, Data = null, SkipSendEvent = true }) as Noah4Category[];

            if (categoryList != null)
            {
                foreach (var category in categoryList)
                {
                    var patientCategory = new Category(this, category.Name);
                    list.Add(patientCategory);
                }

                var isModified = false;

                // A missing list or a different count means the list changed, so there is no need
                // to compare names.
                if ((CategoryList == null) || (CategoryList.Count != list.Count))
                {
                    isModified = true;
                }
                else
                {
                    for (var i = 0; i < CategoryList.Count; i++)
                    {
                        // Positional comparison: the same names in a different order also count as
                        // a change.
                        isModified |= (CategoryList[i].CategoryName != list[i].CategoryName);
                    }                  
                }

                if (isModified)
                {
                    CategoryList = list;
                }
            }
        }

        /// <summary>
        /// Like GPDPHandler2, but returns null instead of throwing when no business API is set.
        /// SetPatientCategories treats that null as "no categories".
        /// </summary>
        private object DatabaseCommandHandler(object cmd)
        {
            if (_businessAPI != null)
            {
                object obj = cmd;
                _businessAPI.HandleNoahDataWrapper(ref obj);
                return obj;
            }

            return null;
        }        
        #endregion
    }
}
