/*
 * Holds a user's advanced search criteria as seven nested groups (address, personal, hearing loss,
 * devices, sessions, other, journal) and can dump them to debug output by reflection. Each group
 * is a serializable class with an internal constructor and plain get/set properties over private
 * backing fields. Every backing field starts out null, except CategoryOperator (And) and
 * AcceptMatchesInGivenDateRangeOnly (false). LogAllProperties and LogNonNullProperties each set a
 * mode flag shared with RecurseProperties and then walk the object graph from this instance. The
 * walk descends into reference-typed values and collection items and writes one indented line for
 * each property that is null or empty or, in the other mode, set. Property names in the skip list
 * are left out of the walk.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace PRIVEVEX.Noah.CommonUtil
{
    /// <summary>
    /// Data container object containing multiple user selected search considerations ("search object") of a user
    /// </summary>
    [Serializable]
    public class AdvancedSearchData
    {
        /// <summary>
        /// Every group is created up front, so on a fresh instance all seven group properties
        /// return objects. A group becomes null only when a caller passes null to its setter;
        /// RecurseProperties then logs that group as null instead of descending into it.
        /// </summary>
        private InternAddressData _addressData = new InternAddressData();
        private InternPersonalData _personalData = new InternPersonalData();
        private InternHearingLossData _hearingLossData = new InternHearingLossData();
        private InternDevicesData _devicesData = new InternDevicesData();
        private InternSessionsData _sessionsData = new InternSessionsData();
        private InternOtherData _otherData = new InternOtherData();
        private InternJournalData _journalData = new InternJournalData();
        /// <summary>
        /// Mode flag shared by the two public log methods and RecurseProperties. When false, null
        /// properties and empty collections are logged; when true, only properties holding a value
        /// are logged. Each entry point sets the flag before it walks, so the most recent call
        /// decides the mode.
        /// </summary>
        private bool _logNonNullPropertiesOnly = false;
        /// <summary>
        /// Property names, not field names, that RecurseProperties skips. IsIllegalToLogProperty
        /// matches them case-insensitively and by name only, so a property with this name in any
        /// group is skipped. Renaming InternSessionsData.AcceptMatchesInGivenDateRangeOnly would
        /// make it appear in the log.
        /// </summary>
        private string[] PropertiesNotLogged = new string[] { "AcceptMatchesInGivenDateRangeOnly" };

        /// <summary>
        /// Determines whether the given type is an internal type
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsInternalType(Type t)
        {
            return false;
        }


        /// <summary>
        /// Determines whether the given property must not be logged
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsIllegalToLogProperty(string property)
        {
            // Does a linear, case-insensitive search of the skip list under the invariant culture.
            // FindIndex returns -1 when nothing matches, so an index of 0 or more means the name
            // is listed. For example, "acceptmatchesingivendaterangeonly" matches and "MinDate"
            // does not.
            return Array.FindIndex(PropertiesNotLogged, x => String.Equals(x, property, StringComparison.InvariantCultureIgnoreCase)) >= 0;
        }

        private bool IsPRIVEVEXDomain = true;
        /// <summary>
        /// Recursively determines and logs any null properties or (depending on caller) non-null properties of the search object data
        /// </summary>
        /// <param name="obj">Object whose properties to recursively determine/log</param>
        /// <param name="level">Level of recursion (for controlling indent only)</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RecurseProperties(object obj, int level = 0)
        {
            // A null root ends the walk with no output. Recursive calls never pass null, because
            // the caller checks the value or item first.
            if (obj == null)
                return;

            // GetType returns the runtime type, and DeclaredOnly below lists only properties
            // declared on that exact class. Properties inherited from a base class would therefore
            // not be logged.
            var type = obj.GetType();

            // Both public and non-public instance properties are read. Log lines follow the order
            // GetProperties returns, which is not guaranteed to be declaration order.
            foreach (var property in type.GetProperties(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (IsIllegalToLogProperty(property.Name))
                    continue;
                // GetValue runs the property getter. A null nullable arrives as a null reference,
                // and a set nullable arrives as its boxed underlying value. An int? holding 5, for
                // example, comes back as a boxed int and is treated below as a value type.
                var value = property.GetValue(obj);
                // Only ICollection values take the collection branch. String implements
                // IEnumerable but not ICollection, so strings take the scalar branch. A null list
                // also takes the scalar branch, because casting null yields null, and it is logged
                // as null rather than as empty.
                var enumerable = value as ICollection;
                if (enumerable == null)
                {
                    if (value == null)
                    {
                        if (!_logNonNullPropertiesOnly)
                        {
                            // A line is level spaces, then the level number, then the property
                            // name. For example, a null City inside AddressData sits at level 1
                            // and writes " 1) City is null". Debug.WriteLine is compiled in only
                            // when DEBUG is defined, so other builds write nothing.
                            Debug.WriteLine("".PadRight(level, ' ') + level + ") " + property.Name + " is null");
                        }
                    }
                    else
                    {
                        // Reference-typed values other than strings are walked one level deeper
                        // before this property's own line is written. In non-null mode, children
                        // therefore appear above their parent: " 1) Address is not null" comes
                        // before "0) AddressData is not null". Value types, including enums and
                        // set nullables, are never descended into.
                        if (!(value is string) && !value.GetType().IsValueType)
                            RecurseProperties(value, level + 1);
                        // In all-properties mode a non-null value writes nothing itself; only its
                        // null or empty descendants appear.
                        if (_logNonNullPropertiesOnly)
                        {
                            Debug.WriteLine("".PadRight(level, ' ') + level + ") " + property.Name + " is not null");
                        }
                    }
                }
                else
                {
                    // A collection property never gets its own "is not null" line, even in
                    // non-null mode; only its items are walked. This flag only records whether the
                    // collection yielded at least one item.
                    var wasAnyItemLogged = false;
                    foreach (var item in enumerable)
                    {
                        // The flag is set for every item, including nulls and value types that are
                        // not walked. A list holding only nulls therefore does not count as empty.
                        wasAnyItemLogged = true;
                        // Items that are null, strings or value types are skipped. Every other
                        // item is walked at the next level under its own runtime type, and no line
                        // names the item or its index.
                        if (item != null && !(item is string) && !item.GetType().IsValueType)
                            RecurseProperties(item, level + 1);
                    }
                    // This line is reached only for an empty collection in all-properties mode.
                    // For example, Categories set to an empty List<string> at level 1 writes " 1)
                    // Categories is empty enumerable or not enumerable with no properties".
                    if (!wasAnyItemLogged && !_logNonNullPropertiesOnly)
                    {
                        Debug.WriteLine("".PadRight(level, ' ') + level + ") " + property.Name + " is empty enumerable or not enumerable with no properties");
                    }
                }
            }
        }

        /// <summary>
        /// Log all properties of search data regardless of null or not null values
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LogAllProperties()
        {
            // The flag must be set before the walk starts, because RecurseProperties reads it for
            // every property. The walk begins at level 0 with this object's group properties.
            _logNonNullPropertiesOnly = false;
            RecurseProperties(this);
        }

        /// <summary>
        /// Log non null properties of search data only
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LogNonNullProperties()
        {
            // Runs the same walk with the flag on, so null values and empty collections produce no
            // output, and each set scalar or group writes an "is not null" line. Even a fresh
            // instance lists every group and OtherData's CategoryOperator, because those values
            // are never null.
            _logNonNullPropertiesOnly = true;
            RecurseProperties(this);
        }

        /// <summary>
        /// Address relevant data in the search object data container of a user
        /// </summary>
        public InternAddressData AddressData
        {
            // NoInlining stops the JIT from inlining this accessor. Every method, accessor and
            // constructor in this class and its nested classes carries the same attribute.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _addressData;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The setter accepts null without a check. Any code still holding the old group
                // object keeps changing an instance this container no longer references.
                _addressData = value;
            }
        }

        /// <summary>
        /// Personal data in the search object data container of a user
        /// </summary>
        public InternPersonalData PersonalData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _personalData;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _personalData = value;
            }
        }

        /// <summary>
        /// Hearing loss data in the search object data container of a user
        /// </summary>
        public InternHearingLossData HearingLossData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _hearingLossData;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _hearingLossData = value;
            }
        }

        /// <summary>
        /// Device data in the search object data container of a user
        /// </summary>
        public InternDevicesData Devices
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The public name is Devices, while the field is _devicesData. The log walk prints
                // the property name, so lines for this group read "Devices".
                return _devicesData;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _devicesData = value;
            }
        }

        /// <summary>
        /// Session data in the search object data container of a user
        /// </summary>
        public InternSessionsData SessionsData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _sessionsData;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _sessionsData = value;
            }
        }

        /// <summary>
        /// Other, not further categorized data in the search object data container of a user
        /// </summary>
        public InternOtherData OtherData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _otherData;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _otherData = value;
            }
        }

        /// <summary>
        /// Journal-relevant data in the search object data container of a user
        /// </summary>
        public InternJournalData JournalData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _journalData;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _journalData = value;
            }
        }

        /// <summary>
        /// Address relevant data in the search object data container of a user
        /// </summary>
        [Serializable]
        public class InternAddressData
        {
            /// <summary>
            /// The street and three further address lines, plus city, province, zip and country,
            /// are all plain strings that start out null. DebuggerBrowsable(Never) hides these
            /// backing fields in the debugger, so only the properties are shown there.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string _baseAddress = null;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string _address1 = null;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string _address2 = null;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string _address3 = null;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string _cityId = null;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string _provinceId = null;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string _zipId = null;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string _countryId = null;

            /// <summary>
            /// The constructor is internal, so code outside this assembly cannot create the class
            /// directly and gets its instance through AdvancedSearchData.AddressData. Each nested
            /// group class follows the same pattern.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal InternAddressData()
            {
            }

            /// <summary>
            /// Street
            /// </summary>
            public string Address
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    // Address reads _baseAddress. Binary serialization under [Serializable] works
                    // on field names, so renaming this field changes the serialized form, while
                    // the log walk shows only the property name Address.
                    return _baseAddress;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _baseAddress = value;
                }
            }

            /// <summary>
            /// Address1
            /// </summary>
            public string Address1
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _address1;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _address1 = value;
                }
            }

            /// <summary>
            /// Address2
            /// </summary>
            public string Address2
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _address2;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _address2 = value;
                }
            }

            /// <summary>
            /// Address3
            /// </summary>
            public string Address3
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _address3;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _address3 = value;
                }
            }

            /// <summary>
            /// City
            /// </summary>
            public string City
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _cityId;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _cityId = value;
                }
            }

            /// <summary>
            /// Province/state
            /// </summary>
            public string Province
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _provinceId;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _provinceId = value;
                }
            }

            /// <summary>
            /// ZIP code
            /// </summary>
            public string Zip
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _zipId;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _zipId = value;
                }
            }

            /// <summary>
            /// Country
            /// </summary>
            public string Country
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _countryId;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _countryId = value;
                }
            }
        }

        /// <summary>
        /// Personal data in the search object data container of a user
        /// </summary>
        [Serializable]
        public class InternPersonalData
        {
            /// <summary>
            /// The name parts start out null. MinAge, MaxAge, Gender and ActivePatient are
            /// nullable, so an unset value stays distinct from 0 or false, and in all-properties
            /// mode it is logged as null.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string _name = null;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string _firstName = null;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string _lastName = null;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string _middleName = null;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private int? _minAge = null;
            /// <summary>
            /// Nothing ties MinAge to MaxAge: each setter stores what it is given, so a minimum
            /// above the maximum is kept unchanged.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private int? _maxAge = null;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private int? _genderId = null;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private bool? _activePatient = null;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string _physicianId = null;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private DateTime? _birthDate = null;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private DateTime? _endOfTreatment = null;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal InternPersonalData()
            {
            }

            /// <summary>
            /// Full name
            /// </summary>
            public string Name
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _name;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _name = value;
                }
            }

            /// <summary>
            /// First name
            /// </summary>
            public string FirstName
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _firstName;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _firstName = value;
                }
            }

            /// <summary>
            /// Last name
            /// </summary>
            public string LastName
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _lastName;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _lastName = value;
                }
            }

            /// <summary>
            /// Middle name
            /// </summary>
            public string MiddleName
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _middleName;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _middleName = value;
                }
            }

            /// <summary>
            /// Minimum age
            /// </summary>
            public int? MinAge
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _minAge;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _minAge = value;
                }
            }

            /// <summary>
            /// Maximum age
            /// </summary>
            public int? MaxAge
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _maxAge;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _maxAge = value;
                }
            }

            /// <summary>
            /// Gender
            /// </summary>
            public int? Gender
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _genderId;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _genderId = value;
                }
            }

            /// <summary>
            /// Patient state
            /// </summary>
            public bool? ActivePatient
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _activePatient;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _activePatient = value;
                }
            }

            /// <summary>
            /// Physican
            /// </summary>
            public string Physician
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _physicianId;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _physicianId = value;
                }
            }

            /// <summary>
            /// Date of birth
            /// </summary>
            public DateTime? BirthDate
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _birthDate;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _birthDate = value;
                }
            }


            /// <summary>
            /// End date of treatment
            /// </summary>
            public DateTime? EndDate
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    // EndDate reads _endOfTreatment. InternJournalData also has an EndDate, and
                    // the log walk prints only the level and property name, so both appear as "1)
                    // EndDate ..." and can be told apart only by the lines around them.
                    return _endOfTreatment;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _endOfTreatment = value;
                }
            }
        }

        /// <summary>
        /// Hearing loss data in the search object data container of a user
        /// </summary>
        [Serializable]
        public class InternHearingLossData
        {
            /// <summary>
            /// Both lists start out null rather than empty, so all-properties mode logs " 1) AC is
            /// null" and " 1) BC is null". Once a list is set, each item that is not null, a string
            /// or a value type is walked, and its properties are logged at level 2.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private List<AudioDataSet> _frequenciesAC = null;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private List<AudioDataSet> _frequenciesBC = null;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal InternHearingLossData()
            {
            }

            /// <summary>
            /// List of values for the airborne_gain audio data
            /// (using xml serialization)
            /// </summary>
            public List<AudioDataSet> AC
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _frequenciesAC;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    // The setter stores a reference to the caller's list, so later changes made to
                    // that list through the caller's reference are seen here.
                    _frequenciesAC = value;
                }
            }

            /// <summary>
            /// List of values for the bone conduction audio data
            /// (using xml serialization)
            /// </summary>
            public List<AudioDataSet> BC
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _frequenciesBC;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _frequenciesBC = value;
                }
            }
        }

        /// <summary>
        /// Device data in the search object data container of a user
        /// </summary>
        [Serializable]
        public class InternDevicesData
        {
            /// <summary>
            /// The fitting dates are two independent nullables, with no check that MinFittingDate
            /// comes before MaxFittingDate.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string _serialNumber = null;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string _aidName = null;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private DateTime? _minFittingDate = null;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private DateTime? _maxFittingDate = null;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private int? _manufacturerId = null;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal InternDevicesData()
            {
            }

            /// <summary>
            /// Serial number
            /// </summary>
            public string SerialNumber
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _serialNumber;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _serialNumber = value;
                }
            }

            /// <summary>
            /// Aid name
            /// </summary>
            public string AidName
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _aidName;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _aidName = value;
                }
            }

            /// <summary>
            /// Minimum fitting date
            /// </summary>
            public DateTime? MinFittingDate
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _minFittingDate;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _minFittingDate = value;
                }
            }

            /// <summary>
            /// Maximum fitting date
            /// </summary>
            public DateTime? MaxFittingDate
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _maxFittingDate;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _maxFittingDate = value;
                }
            }

            /// <summary>
            /// Manufacturer
            /// </summary>
            public int? Manufacturer
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _manufacturerId;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _manufacturerId = value;
                }
            }
        }

        /// <summary>
        /// Session data in the search object data container of a user
        /// </summary>
        [Serializable]
        public class InternSessionsData
        {
            /// <summary>
            /// Nullable&lt;T&gt; requires a value type, so a set LastActionType is boxed as a value
            /// type and the log walk never descends into it.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private LastActionType? _lastActionType = null;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private DateTime? _minDate = null;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private DateTime? _maxDate = null;
            /// <summary>
            /// A plain bool that defaults to false. Its property name is in PropertiesNotLogged, so
            /// neither log mode ever writes it.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private bool _acceptMatchesInGivenDateRangeOnly = false;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal InternSessionsData()
            {
            }

            /// <summary>
            /// Last action done to the session
            /// </summary>
            public LastActionType? LastActionType
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _lastActionType;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _lastActionType = value;
                }
            }

            /// <summary>
            /// Minimum date when session was opened (or changed)
            /// </summary>
            public DateTime? MinDate
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _minDate;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _minDate = value;
                }
            }

            /// <summary>
            /// Maximum date when session was opened (or changed)
            /// </summary>
            public DateTime? MaxDate
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _maxDate;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _maxDate = value;
                }
            }

            /// <summary>
            /// Accept only matches where sessions was created in given date range
            /// </summary>
            public bool AcceptMatchesInGivenDateRangeOnly
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _acceptMatchesInGivenDateRangeOnly;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _acceptMatchesInGivenDateRangeOnly = value;
                }
            }
        }

        /// <summary>
        /// Other data in the search object data container of a user
        /// </summary>
        [Serializable]
        public class InternOtherData
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string _userNameForAnyAction = null;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string _userNameForClient = null;
            /// <summary>
            /// _categories starts out null. In all-properties mode a null list logs "is null",
            /// while an empty list logs the "empty enumerable" line. The string entries are never
            /// walked.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private List<string> _categories = null;
            /// <summary>
            /// Defaults to And, which is the first enum member and therefore also
            /// default(CategoryOperator). Because CategoryOperator is a value type, it never logs
            /// as null and always logs as not null in non-null mode.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private CategoryOperator _categoryOperator = CategoryOperator.And;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal InternOtherData()
            {
            }

            /// <summary>
            /// User name (or part of it) identifying a participated user in a persons journal (or other) actions)
            /// </summary>
            public string UserNameForAnyAction
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _userNameForAnyAction;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _userNameForAnyAction = value;
                }
            }

            /// <summary>
            /// User name (or part of it) identifying a persons journal client (in case of an external CLIE action)       
            /// </summary>
            public string UserNameForClient
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _userNameForClient;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _userNameForClient = value;
                }
            }

            /// <summary>
            /// Journal categories/factors to be covered by patient search. Mutliple allowed. OR/AND condition based on CategoryOperator.
            /// </summary>
            public List<string> Categories
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _categories;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _categories = value;
                }
            }

            /// <summary>
            /// Journal category operator (And process)
            /// </summary>
            public CategoryOperator CategoryOperator
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _categoryOperator;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _categoryOperator = value;
                }
            }
        }

        /// <summary>
        /// Data relevant to patient journal purposes of a user
        /// </summary>
        [Serializable]
        public class InternJournalData
        {
            /// <summary>
            /// These fields have no access modifier and are therefore private. Subject, content and
            /// both date bounds start out null.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            string _subject = null;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            string _content = null;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            DateTime? _startDate = null;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            DateTime? _endDate = null;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal InternJournalData()
            {
            }

            /// <summary>
            /// Journal subject/topic
            /// </summary>
            public string Subject
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _subject;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _subject = value;
                }
            }

            /// <summary>
            /// Journal content/remarks
            /// </summary>
            public string Content
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _content;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _content = value;
                }
            }

            /// <summary>
            /// Minimum date when journal entry was created or modified last
            /// </summary>
            public DateTime? StartDate
            {
                // Nothing keeps StartDate before EndDate; each setter stores its value as given.
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _startDate;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _startDate = value;
                }
            }
           
            /// <summary>
            /// Maximum date when journal entry was created or modified last
            /// </summary>
            public DateTime? EndDate
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _endDate;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _endDate = value;
                }
            }
        }

        /// <summary>
        /// Options how multiple journal categories should be evaluated
        /// </summary>
        public enum CategoryOperator
        {                
            /// <summary>
            /// A 100% positive match is returned if the patient found is valid for both categories
            /// </summary>
            And,               

            /// <summary>
            /// A 100% positive match is returned if the patient found is valid for any of both categories
            /// </summary>
            Or,                   
        }        
    }
}
