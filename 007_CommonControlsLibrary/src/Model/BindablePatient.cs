/*
 * Holds one patient's editable data for data binding and records which fields have been edited
 * since the flags were last reset. Each tracked setter acts only when the new value differs from
 * the stored one. It then stores the value, sets the matching ...Changed flag and passes the
 * property name to OnPropertyChanged. Only those setters and SetChangedProperties write the flags,
 * and only SetChangedProperties can clear them, so calling SetChangedProperties(false) after
 * filling the fields leaves just the later edits flagged. IsActive, IsNotActive, LCID and
 * IsAutomaticNumbering notify without a flag, and LastModifiedDate neither notifies nor flags.
 */
using BusinessSystemExternalControlsLibrary;
using CommonControlsLibrary.Implementation;
using System;
using System.Windows.Media.Imaging;

namespace CommonControlsLibrary.Model
{
    /// <summary>
    /// Every notifying setter passes a literal property name to the inherited OnPropertyChanged.
    /// Renaming a property therefore means editing its string as well, or the name passed no longer
    /// matches the property.
    /// </summary>
    public class BindablePatient : ViewModelBase
    {
        #region changed properties        
        /// <summary>
        /// Each flag has a private setter, so outside code can read it but can change it only
        /// through SetChangedProperties. A flag stays true even after the value is set back to what
        /// it was, because no property setter ever clears a flag.
        /// </summary>
        public bool PatientGUIDChanged { get; private set; }
        public bool PatientIDChanged { get; private set; }        
        public bool PatientNoChanged { get; private set; }
        public bool CreateDateChanged { get; private set; }
        public bool CreatedByChanged { get; private set; }        
        public bool FirstNameChanged { get; private set; }
        public bool LastNameChanged { get; private set; }
        public bool MiddleNameChanged { get; private set; }        
        public bool IsMaleChanged { get; private set; }
        public bool IsFemaleChanged { get; private set; }        
        public bool BirthDateChanged { get; private set; }
        public bool SalutationChanged { get; private set; }
        public bool TitleChanged { get; private set; }        
        public bool Address1Changed { get; private set; }
        public bool Address2Changed { get; private set; }
        public bool Address3Changed { get; private set; }
        public bool ProvinceChanged { get; private set; }
        public bool ZipCodeChanged { get; private set; }
        public bool CityChanged { get; private set; }
        public bool CountryChanged { get; private set; }        
        public bool HomeTelephoneChanged { get; private set; }
        public bool WorkTelephoneChanged { get; private set; }
        public bool MobileTelephoneChanged { get; private set; }
        /// <summary>
        /// This is the flag for the EMail property, spelled with a lowercase first letter unlike
        /// the property; SetChangedProperties resets it like the others.
        /// </summary>
        public bool eMailChanged { get; private set; }        
        public bool SSNumberChanged { get; private set; }
        public bool PhysicianChanged { get; private set; }
        public bool ReferralChanged { get; private set; }
        public bool Insurance1Changed { get; private set; }
        public bool Insurance2Changed { get; private set; }        
        public bool CommentsChanged { get; private set; }
        public bool Other1Changed { get; private set; }
        public bool Other2Changed { get; private set; }        
        public bool ImageChanged { get; private set; }        
        /// <summary>
        /// Set only when a different array instance is assigned to Category; replacing elements
        /// inside the current array sets no flag and raises no notification.
        /// </summary>
        public bool CategoryChanged { get; private set; }       
        public bool PatientGroupChanged { get; private set; }
        #endregion

        #region patient informations
        /// <summary>
        /// Guid compares by value, and a new object holds Guid.Empty here. Assigning Guid.Empty to
        /// a fresh instance therefore leaves PatientGUIDChanged false and raises nothing.
        /// </summary>
        private Guid _patientGUID;
        public Guid PatientGUID
        {
            get { return _patientGUID; }
            set
            {
                if (_patientGUID != value)
                {
                    _patientGUID = value;
                    PatientGUIDChanged = true;
                    OnPropertyChanged("PatientGUID");
                }
            }
        }

        private int _patientID;
        public int PatientID
        {
            get { return _patientID; }
            set
            {
                // The field starts at 0, so assigning 0 to a fresh instance fails this test and
                // changes nothing.
                if (_patientID != value)
                {
                    _patientID = value;
                    // This setter raises PatientIDChanged.
                    PatientIDChanged = true;
                    OnPropertyChanged("PatientID");
                }
            }
        }

        private string _patientNo;
        public string PatientNo
        {
            get
            {
                return _patientNo;
            }
            set
            {
                // String != compares contents ordinally and case-sensitively. Replacing "A12" with
                // "a12" counts as a change, assigning a different string object with the same
                // characters does not, and going from null to "" also counts as a change.
                if (_patientNo != value)
                {
                    _patientNo = value;
                    // The flag is set before the notification, so any handler reacting to
                    // "PatientNo" already sees PatientNoChanged as true.
                    PatientNoChanged = true;
                    OnPropertyChanged("PatientNo");
                }
            }
        }

        private DateTime _createDate;
        public DateTime CreateDate
        {
            get
            {
                return _createDate;
            }
            set
            {
                // DateTime equality compares ticks only. A value that differs only in its Kind is
                // treated as unchanged and is not stored.
                if (_createDate != value)
                {
                    _createDate = value;
                    CreateDateChanged = true;
                    OnPropertyChanged("CreateDate");
                }
            }
        }

        private string _createdBy;
        public string CreatedBy
        {
            get
            {
                return _createdBy;
            }
            set
            {
                if (_createdBy != value)
                {
                    _createdBy = value;
                    CreatedByChanged = true;
                    OnPropertyChanged("CreatedBy");
                }
            }
        }

        /// <summary>
        /// There is no change flag for IsActive, and SetChangedProperties leaves it alone, so edits
        /// here are visible only through the notification.
        /// </summary>
        private bool _isActive;
        public bool IsActive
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
                    OnPropertyChanged("IsActive");
                }
            }
        }

        /// <summary>
        /// Stored apart from IsActive; setting one of the two leaves the other untouched, so both
        /// can hold the same value.
        /// </summary>
        private bool _isNotActive;
        public bool IsNotActive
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
                    OnPropertyChanged("IsNotActive");
                }
            }
        }

        private string _firstName;
        public string FirstName
        {
            get
            {
                return _firstName;
            }
            set
            {
                if (_firstName != value)
                {
                    _firstName = value;
                    FirstNameChanged = true;
                    OnPropertyChanged("FirstName");
                }
            }
        }

        private string _lastName;
        public string LastName
        {
            get
            {
                return _lastName;
            }
            set
            {
                if (_lastName != value)
                {
                    _lastName = value;
                    LastNameChanged = true;
                    OnPropertyChanged("LastName");
                }
            }
        }

        private string _middleName;
        public string MiddleName
        {
            get
            {
                return _middleName;
            }
            set
            {
                if (_middleName != value)
                {
                    _middleName = value;
                    MiddleNameChanged = true;
                    OnPropertyChanged("MiddleName");
                }
            }
        }

        private bool? _isMale;
        public bool? IsMale
        {
            get
            {
                return _isMale;
            }
            set
            {
                // Comparing bool? values is lifted. A stored null compared with an assigned false
                // counts as different, so that assignment stores false and sets IsMaleChanged.
                if (_isMale != value)
                {
                    _isMale = value;
                    IsMaleChanged = true;
                    OnPropertyChanged("IsMale");
                }
            }
        }

        /// <summary>
        /// Kept independently of IsMale; setting one leaves the other untouched, so both can be
        /// true, false or null at once.
        /// </summary>
        private bool? _isFemale;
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
                    IsFemaleChanged = true;
                    OnPropertyChanged("IsFemale");
                }
            }
        }

        /// <summary>
        /// Both BirthDate and BirthDateDateTime write this single field, and each sets
        /// BirthDateChanged when it does.
        /// </summary>
        private DateTime? _birthDate; // nullable
        public DateTime? BirthDate
        {
            get
            {
                return _birthDate;
            }
            set
            {
                // This setter notifies only "BirthDate", so bindings to BirthDateDateTime are not
                // told when the date changes through this property.
                if (_birthDate != value)
                {
                    _birthDate = value;
                    BirthDateChanged = true;
                    OnPropertyChanged("BirthDate");
                }
            }
        }

        public DateTime BirthDateDateTime
        {
            get
            {
                // With no birth date stored, the boxed nullable is null, and Convert.ToDateTime
                // returns DateTime.MinValue. A missing date therefore reads here as
                // DateTime.MinValue rather than null.
                return Convert.ToDateTime(_birthDate);
            }
            // The assigned DateTime is lifted to DateTime? for the comparison, so when no date is
            // stored, any assigned value differs and is kept.
            set
            {
                // This setter raises BirthDateChanged and notifies both BirthDate and its own
                // property.
                if (_birthDate != value)
                {
                    _birthDate = value;
                    BirthDateChanged = true;
                    OnPropertyChanged("BirthDate");
                    // Both names are raised so that bindings on either view of the same field
                    // refresh.
                    OnPropertyChanged("BirthDateDateTime");
                }
            }
        }

       
        private string _salutation;
        public string Salutation
        {
            get
            {
                return _salutation;
            }
            set
            {
                if (_salutation != value)
                {
                    _salutation = value;
                    SalutationChanged = true;
                    OnPropertyChanged("Salutation");
                }
            }
        }

        private string _title;
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    TitleChanged = true;
                    OnPropertyChanged("Title");
                }
            }
        }

        /// <summary>
        /// Each address part has its own flag. Editing only the city sets CityChanged and leaves
        /// Address1Changed through CountryChanged otherwise as they were.
        /// </summary>
        private string _address1;
        public string Address1
        {
            get
            {
                return _address1;
            }
            set
            {
                if (_address1 != value)
                {
                    _address1 = value;
                    Address1Changed = true;
                    OnPropertyChanged("Address1");
                }
            }
        }

        private string _address2;
        public string Address2
        {
            get
            {
                return _address2;
            }
            set
            {
                if (_address2 != value)
                {
                    _address2 = value;
                    Address2Changed = true;
                    OnPropertyChanged("Address2");
                }
            }
        }

        private string _address3;
        public string Address3
        {
            get
            {
                return _address3;
            }
            set
            {
                if (_address3 != value)
                {
                    _address3 = value;
                    Address3Changed = true;
                    OnPropertyChanged("Address3");
                }
            }
        }

        private string _province;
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
                    ProvinceChanged = true;
                    OnPropertyChanged("Province");
                }
            }
        }

        private string _zipCode;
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
                    ZipCodeChanged = true;
                    OnPropertyChanged("ZipCode");
                }
            }
        }

        private string _city;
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
                    CityChanged = true;
                    OnPropertyChanged("City");
                }
            }
        }

        private string _country;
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
                    CountryChanged = true;
                    OnPropertyChanged("Country");
                }
            }
        }

        /// <summary>
        /// Home, work and mobile numbers are tracked separately, so changing one number flags only
        /// that one.
        /// </summary>
        private string _homeTelephone;
        public string HomeTelephone
        {
            get
            {
                return _homeTelephone;
            }
            set
            {
                if (_homeTelephone != value)
                {
                    _homeTelephone = value;
                    HomeTelephoneChanged = true;
                    OnPropertyChanged("HomeTelephone");
                }
            }
        }

        private string _workTelephone;
        public string WorkTelephone
        {
            get
            {
                return _workTelephone;
            }
            set
            {
                if (_workTelephone != value)
                {
                    _workTelephone = value;
                    WorkTelephoneChanged = true;
                    OnPropertyChanged("WorkTelephone");
                }
            }
        }

        private string _mobileTelephone;
        public string MobileTelephone
        {
            get
            {
                return _mobileTelephone;
            }
            set
            {
                if (_mobileTelephone != value)
                {
                    _mobileTelephone = value;
                    MobileTelephoneChanged = true;
                    OnPropertyChanged("MobileTelephone");
                }
            }
        }

        private string _eMail;
        public string EMail
        {
            get
            {
                return _eMail;
            }
            set
            {
                if (_eMail != value)
                {
                    _eMail = value;
                    // The flag is named eMailChanged although the property is EMail; the
                    // notification uses the property name "EMail".
                    eMailChanged = true;
                    OnPropertyChanged("EMail");
                }
            }
        }

        private string _sSNumber;
        public string SSNumber
        {
            get
            {
                return _sSNumber;
            }
            set
            {
                if (_sSNumber != value)
                {
                    _sSNumber = value;
                    // The same ordinal string comparison applies here: an assigned value that
                    // differs only in letter case is stored and flagged.
                    SSNumberChanged = true;
                    OnPropertyChanged("SSNumber");
                }
            }
        }

        private string _physician;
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
                    PhysicianChanged = true;
                    OnPropertyChanged("Physician");
                }
            }
        }

        private string _referral;
        public string Referral
        {
            get
            {
                return _referral;
            }
            set
            {
                if (_referral != value)
                {
                    _referral = value;
                    ReferralChanged = true;
                    OnPropertyChanged("Referral");
                }
            }
        }

        private string _insurance1;
        public string Insurance1
        {
            get
            {
                return _insurance1;
            }
            set
            {
                if (_insurance1 != value)
                {
                    _insurance1 = value;
                    Insurance1Changed = true;
                    OnPropertyChanged("Insurance1");
                }
            }
        }

        private string _insurance2;
        public string Insurance2
        {
            get
            {
                return _insurance2;
            }
            set
            {
                if (_insurance2 != value)
                {
                    _insurance2 = value;
                    Insurance2Changed = true;
                    OnPropertyChanged("Insurance2");
                }
            }
        }

        private string _other1;
        public string Other1
        {
            get
            {
                return _other1;
            }
            set
            {
                if (_other1 != value)
                {
                    _other1 = value;
                    Other1Changed = true;
                    OnPropertyChanged("Other1");
                }
            }
        }

        private string _other2;
        public string Other2
        {
            get
            {
                return _other2;
            }
            set
            {
                if (_other2 != value)
                {
                    _other2 = value;
                    Other2Changed = true;
                    OnPropertyChanged("Other2");
                }
            }
        }

        /// <summary>
        /// Unlike the other properties, this one has no change flag and no notification.
        /// </summary>
        private DateTime _lastModifiedDate;
        public DateTime LastModifiedDate
        {
            get
            {
                return _lastModifiedDate;
            }
            // The value is stored without any comparison, no flag is set and no notification is
            // raised, so bindings do not refresh when it changes and SetChangedProperties does not
            // cover it.
            set
            {
                _lastModifiedDate = value;
            }
        }

        /// <summary>
        /// Notifies on change but has no matching flag, so edits here do not show up among the
        /// ...Changed properties.
        /// </summary>
        private string _lCID;
        public string LCID
        {
            get
            {
                return _lCID;
            }
            set
            {
                if (_lCID != value)
                {
                    _lCID = value;
                    OnPropertyChanged("LCID");
                }
            }
        }

        private string _comments;
        public string Comments
        {
            get
            {
                return _comments;
            }
            set
            {
                if (_comments != value)
                {
                    _comments = value;
                    CommentsChanged = true;
                    OnPropertyChanged("Comments");
                }
            }
        }

        /// <summary>
        /// Notifies without a flag; SetChangedProperties has no effect on it.
        /// </summary>
        private bool _isAutomaticNumbering;
        public bool IsAutomaticNumbering
        {
            get
            {
                return _isAutomaticNumbering;
            }
            set
            {
                if (_isAutomaticNumbering != value)
                {
                    _isAutomaticNumbering = value;
                    OnPropertyChanged("IsAutomaticNumbering");                    
                }
            }
        }

        private BitmapImage _image;
        public BitmapImage Image
        {
            get
            {
                return _image;
            }
            set
            {
                // Assigning null when an image is held counts as a change, so removing the picture
                // sets ImageChanged just as replacing it does.
                if (_image != value)
                {
                    _image = value;
                    ImageChanged = true;
                    OnPropertyChanged("Image");
                }
            }
        }

        private PatientCategory[] _categories;
        public PatientCategory[] Category
        {
            get
            {
                return _categories;
            }
            set
            {
                // Arrays compare by reference. Assigning a new array that holds the same
                // categories still stores it, flags CategoryChanged and notifies.
                if (_categories != value)
                {
                    _categories = value;
                    CategoryChanged = true;
                    OnPropertyChanged("Category");
                }
            }
        }

        private PatientGroup[] _patientGroups;
        public PatientGroup[] PatientGroup
        {
            get
            {
                return _patientGroups;
            }
            set
            {
                // This uses the same reference test as Category: a new array instance flags and
                // notifies even when its contents match.
                if (_patientGroups != value)
                {
                    _patientGroups = value;
                    PatientGroupChanged = true;
                    OnPropertyChanged("PatientGroup");
                }
            }
        }

        #region Helper Methods
        /// <summary>
        /// Sets all changed properties to the given value
        /// </summary>
        /// <param name="v">IF set to <c>true</c> all properties will be set to the sepcified true [v].</param>
        public void SetChangedProperties(bool v)
        {
            // All 35 flags declared above are written here in the same order. Passing true marks
            // every tracked field as edited, and passing false clears them all. A flag added to
            // the region must also be added here, or no call can ever clear it.
            PatientGUIDChanged = v;
            PatientIDChanged = v;
            PatientNoChanged = v;
            CreateDateChanged = v;
            CreatedByChanged = v;
            FirstNameChanged = v;
            LastNameChanged = v;
            MiddleNameChanged = v;
            IsMaleChanged = v;
            IsFemaleChanged = v;
            BirthDateChanged = v;
            SalutationChanged = v;
            TitleChanged = v;
            Address1Changed = v;
            Address2Changed = v;
            Address3Changed = v;
            ProvinceChanged = v;
            ZipCodeChanged = v;
            CityChanged = v;
            CountryChanged = v;
            HomeTelephoneChanged = v;
            WorkTelephoneChanged = v;
            MobileTelephoneChanged = v;
            eMailChanged = v;
            SSNumberChanged = v;
            PhysicianChanged = v;
            ReferralChanged = v;
            Insurance1Changed = v;
            Insurance2Changed = v;
            CommentsChanged = v;
            Other1Changed = v;
            Other2Changed = v;
            ImageChanged = v;
            CategoryChanged = v;
            PatientGroupChanged = v;
        }
        #endregion
        #endregion                       
    }
}
