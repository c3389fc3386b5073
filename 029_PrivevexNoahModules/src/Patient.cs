using System;
using System.Collections.Generic;
using System.Linq;
using CommonUtil;
using Privevex.Noah.ClientIF;
using log4net;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Privevex.Noah.Modules
{
    /// <summary>
    /// Wraps a Noah IPatient for modules; every property is read-only in public and set only inside
    /// this assembly.
    /// </summary>
    public sealed class Patient : NoahObjectBase, IChain
    {
        private readonly string _ens;
        private readonly string _lns;

        private static readonly ILog log = LogManager.GetLogger ( MethodBase.GetCurrentMethod ().DeclaringType );

        internal readonly IPatient _noahPatientReference;
        private readonly Dictionary<string, bool> _propertyCached;

        private Session _currentSession;
        private short _active;
        private string _address1;
        private string _address2;
        private string _address3;
        private DateTime _birthDate;
        private string _city;
        private string _country;
        private DateTime _createDate;
        private string _createdBy;
        private string _eMail;
        private string _firstName;
        private short _gender;
        private Guid _guid;
        private string _homePhone;
        private string _insurance1;
        private string _insurance2;
        private string _lastName;
        private string _middleName;
        private string _mobilePhone;
        private string _number;
        private string _other1;
        private string _other2;
        private string _physician;
        private string _postalCode;
        private string _province;
        private string _referral;
        private string _salutation;
        private Sessions _sessions;
        private byte[] _setup;
        private string _ssNumber;
        private string _title;
        private string _workPhone;

        /// <summary>
        /// This constructor leaves the Noah reference and Sessions null. SetSetupData with
        /// internalUpdate false and both AddNonCurrentAction methods dereference them.
        /// </summary>
        internal Patient ()
        {
            _propertyCached = new Dictionary<string, bool> ();
            // ENS and LNS are read once from the ActionManager settings, and every disk cache key
            // this patient builds uses them.
            _ens = ActionManager.GetInstance ().NoahKeySettings.ENS;
            _lns = ActionManager.GetInstance ().NoahKeySettings.LNS;
        }

        internal Patient ( IPatient patient ) : base ( patient )
        {
            if ( patient == null )
                throw new Exception ( "Constructor is couldn't given Noah Patient Reference" );

            _noahPatientReference = patient;
            _propertyCached = new Dictionary<string, bool> ();
            _ens = ActionManager.GetInstance ().NoahKeySettings.ENS;
            _lns = ActionManager.GetInstance ().NoahKeySettings.LNS;
            _sessions = new Sessions ();
        }

        /// <summary>
        /// The copy shares _propertyCached and _setup with the source, so ClearCache on either one
        /// clears both.
        /// </summary>
        internal Patient ( Patient clone ) : base ( clone._noahPatientReference )
        {
            if ( clone == null )
                throw new Exception ( "Constructor is couldn't given Noah Patient Reference" );

            _ens = clone._ens;
            _lns = clone._lns;
            _noahPatientReference = clone._noahPatientReference;
            _propertyCached = clone._propertyCached;
            _currentSession = clone._currentSession;
            _active = clone._active;
            _address1 = clone._address1;
            _address2 = clone._address2;
            _address3 = clone._address3;
            _birthDate = clone._birthDate;
            _city = clone._city;
            _country = clone._country;
            _createDate = clone._createDate;
            _createdBy = clone._createdBy;
            _eMail = clone._eMail;
            _firstName = clone._firstName;
            _gender = clone._gender;
            _guid = clone._guid;
            _homePhone = clone._homePhone;
            _insurance1 = clone._insurance1;
            _insurance2 = clone._insurance2;
            _lastName = clone._lastName;
            _middleName = clone._middleName;
            _mobilePhone = clone._mobilePhone;
            _number = clone._number;
            _other1 = clone._other1;
            _other2 = clone._other2;
            _physician = clone._physician;
            _postalCode = clone._postalCode;
            _province = clone._province;
            _referral = clone._referral;
            _salutation = clone._salutation;
            _sessions = clone._sessions;
            _setup = clone._setup;
            _ssNumber = clone._ssNumber;
            _title = clone._title;
            _workPhone = clone._workPhone;
        }


        internal void ClearCache ()
        {
            _propertyCached.Clear ();
        }

        public int Id { get; internal set; }

        public short Active
        {
            get { return _active; }
            internal set { _active = value; }
        }

        public string Address1
        {
            get { return _address1; }
            internal set { _address1 = value; }
        }

        public string Address2
        {
            get { return _address2; }
            internal set { _address2 = value; }
        }

        public string Address3
        {
            get { return _address3; }
            internal set { _address3 = value; }
        }

        public DateTime BirthDate
        {
            get { return _birthDate; }
            internal set { _birthDate = value; }
        }

        public string City
        {
            get { return _city; }
            internal set { _city = value; }
        }

        public string Country
        {
            get { return _country; }
            internal set { _country = value; }
        }

        public DateTime CreateDate
        {
            get { return _createDate; }
            internal set { _createDate = value; }
        }

        public string CreatedBy
        {
            get { return _createdBy; }
            internal set { _createdBy = value; }
        }

        public string Email
        {
            get { return _eMail; }
            internal set { _eMail = value; }
        }

        public string FirstName
        {
            get { return _firstName; }
            internal set { _firstName = value; }
        }

        public short Gender
        {
            get { return _gender; }
            internal set { _gender = value; }
        }

        public Guid Guid
        {
            get { return _guid; }
            internal set { _guid = value; }
        }

        public string HomeTelephone
        {
            get { return _homePhone; }
            internal set { _homePhone = value; }
        }

        public string Insurance1
        {
            get { return _insurance1; }
            internal set { _insurance1 = value; }
        }

        public string Insurance2
        {
            get { return _insurance2; }
            internal set { _insurance2 = value; }
        }

        public string LastName
        {
            get { return _lastName; }
            internal set { _lastName = value; }
        }

        public string MiddleName
        {
            get { return _middleName; }
            internal set { _middleName = value; }
        }

        public string MobileTelephone
        {
            get { return _mobilePhone; }
            internal set { _mobilePhone = value; }
        }

        public string Number
        {
            get { return _number; }
            internal set { _number = value; }
        }

        public string Other1
        {
            get { return _other1; }
            internal set { _other1 = value; }
        }
        public string Other2
        {
            get { return _other2; }
            internal set { _other2 = value; }
        }

        public string Physician
        {
            get { return _physician; }
            internal set { _physician = value; }
        }

        public string PostalCode
        {
            get { return _postalCode; }
            internal set { _postalCode = value; }
        }

        public string Province
        {
            get { return _province; }
            internal set { _province = value; }
        }

        public string Referral
        {
            get { return _referral; }
            internal set { _referral = value; }
        }

        public string Salutation
        {
            get { return _salutation; }
            internal set { _salutation = value; }
        }

        public Sessions Sessions
        {
            get { return _sessions; }
            internal set { _sessions = value; }
        }

        /// <summary>
        /// Returns the held array itself. Changing it alters the patient's setup data with no disk
        /// write and no record update.
        /// </summary>
        public byte[] GetSetupData ()
        {
            return _setup;
        }

        public void SetSetupData ( byte[] data )
        {
            SetSetupData ( data, false );
        }

        /// <summary>
        /// internalUpdate true only replaces the array held in memory. False also writes the disk
        /// cache and updates field 9 of the Noah patient.
        /// </summary>
        internal void SetSetupData ( byte[] data, bool internalUpdate )
        {
            // The array is kept by reference, so later changes made by the caller show through
            // GetSetupData.
            _setup = data;
            if ( !internalUpdate )
            {
                // With ENS "A", LNS "B" and number "42", the key is "A=42;B=" followed by the
                // patient's Guid and ";". Field 9 gets the key that WriteDiskCache returns, not
                // this string.
                string diskKey = string.Format ( "{0}={1};{2}={3};", _ens, _number, _lns, _guid );
                diskKey = ActionManager.GetInstance ().PatientIO.WriteDiskCache ( diskKey, data, _setup );

                List<Variant> values = new List<Variant> { new Variant ( diskKey ) };
                Dictionary<int, Variant> parameters = new Dictionary<int, Variant> { { 9, new Variant ( values ) } };
                _noahPatientReference.Update ( parameters, 0, false, false );
            }
        }

        public string SSNumber
        {
            get { return _ssNumber; }
            internal set { _ssNumber = value; }
        }

        public string Title
        {
            get { return _title; }
            internal set { _title = value; }
        }

        public string WorkTelephone
        {
            get { return _workPhone; }
            internal set { _workPhone = value; }
        }

        /// <summary>
        /// Files an action into a past visit. It finds the visit by time of day, reuses or creates
        /// the session, then reuses or creates the action inside that session.
        /// </summary>
        public void AddNonCurrentAction ( DateTime createDate, Action item )
        {
            int addedSessionId = NoahObjectNotFoundException.NOT_EXISTS;
            int addedActionId = NoahObjectNotFoundException.NOT_EXISTS;

            var session = item.CurrentSession;

            var patientSession = _noahPatientReference.Sessions;

            var sd = createDate.Date;
            var sh = createDate.Hour;
            var sn = createDate.Minute;
            var ss = createDate.Second;


            var onyl_date = _noahPatientReference.Sessions.OnlyDate;
            // The date string is added to OnlyDate before the search; entry i and entry i+1 then
            // bound the sessions handed to FilterByDate.
            onyl_date.AddInDateTimeSequenceOrder ( createDate.ToString ( DateHelper.DATE_FORMAT ) );

            IEnumerable<ISession> filtered = null;

            for ( int i = 0; i < onyl_date.Count; i++ )
            {
                var h = onyl_date.Item ( (short)i ).Hour;
                var n = onyl_date.Item ( (short)i ).Minute;
                var s = onyl_date.Item ( (short)i ).Second;

                // Only hour, minute and second are compared, so the first OnlyDate entry with the
                // same time of day wins, whatever its calendar date.
                if ( h == sh && n == sn && s == ss )
                {
                    filtered = patientSession.FilterByDate ( onyl_date.Item ( (short)i ), onyl_date.Item ( (short)(i + 1) ) );
                    break;
                }
            }

            // If no entry matches the time of day, nothing is filed and the method returns without
            // any signal.
            if ( filtered == null )
                return;

            // SingleOrDefault throws InvalidOperationException when two sessions in the window
            // both hold this session's Id in field 3. If none does, a new session is added below.
            var existsSession = filtered.SingleOrDefault ( noahObject => noahObject.Fields[3].ToInt32 () == session.Id );

            if ( existsSession != null )
                addedSessionId = existsSession.Fields[0].ToInt32 ();
            else
            {
                IDictionary<int, Variant> sessionDict = session.CopySession ();
                // Field 0 of the copied source session is dropped. Keys 8, 2 and 7 are then added
                // with Dictionary.Add, which throws ArgumentException if CopySession already
                // returned any of them.
                sessionDict.Remove ( 0 );
                sessionDict.Add ( 8, new Variant ( _noahPatientReference.Fields[0] ) );
                sessionDict.Add ( 2, new Variant ( createDate.ToString ( DateHelper.DATETIME_FORMAT_NO_SECOND ) ) );

                byte[] data = session.GetSetupData ();
                // With ENS "A", LNS "B" and number "42", this gives "ENS=A;LNS=B;42;Start="
                // followed by DateHelper's text for createDate. Field 7 gets the key that
                // WriteDiskCache returns, not this string.
                var diskKey = string.Format ( "ENS={0};LNS={1};{2};Start={3}", _ens, _lns, _number, DateHelper.ToString ( createDate ) );
                diskKey = ActionManager.GetInstance ().PatientIO.WriteDiskCache ( diskKey, data, data );
                sessionDict.Add ( 7, new Variant ( diskKey ) );

                ISession addedSessionObject = patientSession.Add ( sessionDict );

                addedSessionId = addedSessionObject.Fields[0].ToInt32 ();
            }

            // addedSessionId is field 0 of either the reused session or the new one, so the action
            // is filed under whichever was chosen.
            var actions = _noahPatientReference.Sessions.SessionItemById[addedSessionId].Actions;

            var existsAction = actions.SingleOrDefault ( noahObject => noahObject.Fields[3].ToInt32 () == item.Id );

            if ( existsAction != null )
                addedActionId = existsAction.Fields[0].ToInt32 ();
            else
            {
                // Keys 0, 1, 3, 2 and 7 are added with Add, so the dictionary from CopySession
                // must hold none of them, or ArgumentException is thrown.
                IDictionary<int, Variant> actionDict = item.CopySession ();
                actionDict.Add ( 0, new Variant ( _noahPatientReference.Fields[0] ) );
                actionDict.Add ( 1, new Variant ( addedSessionId ) );
                actionDict.Add ( 3, new Variant ( item.Id ) );
                actionDict.Add ( 2, new Variant ( createDate.ToString ( DateHelper.DATETIME_FORMAT_NO_SECOND ) ) );

                // This is the patient setup key with "Start=" and createDate appended, e.g.
                // "A=42;B=<guid>;Start=...".
                string diskKey = string.Format ( "{0}={1};{2}={3};Start={4}",
                    _ens,
                    _number,
                    _lns,
                    _guid,
                    DateHelper.ToString ( createDate ) );

                // Reads the wrapper's Sessions, not the Noah reference's, and casts the result.
                // The chosen session must be there as a Session, or the cast throws
                // InvalidCastException.
                var sessionItem = (Session)Sessions.SessionItemById[addedSessionId];
                diskKey = item.SaveSetupData ( diskKey, sessionItem.Guid, createDate, session.FileName, session.FilePath );
                actionDict.Add ( 7, new Variant ( diskKey ) );

                IAction addedActionObject = actions.Add ( actionDict );

                addedActionId = addedActionObject.Fields[0].ToInt32 ();
            }
        }

        /// <summary>
        /// Files the action the same way as AddNonCurrentAction, but reports failure with
        /// SetPosInNonSequentialOrder. That happens when no time of day matches, or when adding the
        /// session or the action returns null.
        /// </summary>
        public int AddNonCurrentActionEx ( DateTime createDate, Action item )
        {
            int addedSessionId = NoahObjectNotFoundException.NOT_EXISTS;
            int addedActionId = NoahObjectNotFoundException.NOT_EXISTS;

            var session = item.CurrentSession;

            var patientSession = _noahPatientReference.Sessions;

            var sd = createDate.Date;
            var sh = createDate.Hour;
            var sn = createDate.Minute;
            var ss = createDate.Second;


            var onyl_date = _noahPatientReference.Sessions.OnlyDate;
            onyl_date.AddInDateTimeSequenceOrder ( createDate.ToString ( DateHelper.DATE_FORMAT ) );

            IEnumerable<ISession> filtered = null;

            for ( int i = 0; i < onyl_date.Count; i++ )
            {
                var h = onyl_date.Item ( (short)i ).Hour;
                var n = onyl_date.Item ( (short)i ).Minute;
                var s = onyl_date.Item ( (short)i ).Second;

                if ( h == sh && n == sn && s == ss )
                {
                    filtered = patientSession.FilterByDate ( onyl_date.Item ( (short)i ), onyl_date.Item ( (short)(i + 1) ) );
                    break;
                }
            }

            if ( filtered == null )
                return (int)ErrorCode.SetPosInNonSequentialOrder;

            var existsSession = filtered.SingleOrDefault ( noahObject => noahObject.Fields[3].ToInt32 () == session.Id );

            if ( existsSession != null )
                addedSessionId = existsSession.Fields[0].ToInt32 ();
            else
            {
                IDictionary<int, Variant> sessionDict = session.CopySession ();
                sessionDict.Remove ( 0 );
                sessionDict.Add ( 8, new Variant ( _noahPatientReference.Fields[0] ) );
                sessionDict.Add ( 2, new Variant ( createDate.ToString ( DateHelper.DATETIME_FORMAT_NO_SECOND ) ) );

                byte[] data = session.GetSetupData ();
                var diskKey = string.Format ( "ENS={0};LNS={1};{2};Start={3}", _ens, _lns, _number, DateHelper.ToString ( createDate ) );
                diskKey = ActionManager.GetInstance ().PatientIO.WriteDiskCache ( diskKey, data, data );
                sessionDict.Add ( 7, new Variant ( diskKey ) );

                ISession addedSessionObject = patientSession.Add ( sessionDict );
                if ( addedSessionObject == null )
                    return (int)ErrorCode.SetPosInNonSequentialOrder;

                addedSessionId = addedSessionObject.Fields[0].ToInt32 ();
            }

            var actions = _noahPatientReference.Sessions.SessionItemById[addedSessionId].Actions;

            var existsAction = actions.SingleOrDefault ( noahObject => noahObject.Fields[3].ToInt32 () == item.Id );

            if ( existsAction != null )
                addedActionId = existsAction.Fields[0].ToInt32 ();
            else
            {
                IDictionary<int, Variant> actionDict = item.CopySession ();
                actionDict.Add ( 0, new Variant ( _noahPatientReference.Fields[0] ) );
                actionDict.Add ( 1, new Variant ( addedSessionId ) );
                actionDict.Add ( 3, new Variant ( item.Id ) );
                actionDict.Add ( 2, new Variant ( createDate.ToString ( DateHelper.DATETIME_FORMAT_NO_SECOND ) ) );

                string diskKey = string.Format ( "{0}={1};{2}={3};Start={4}",
                    _ens,
                    _number,
                    _lns,
                    _guid,
                    DateHelper.ToString ( createDate ) );

                var sessionItem = (Session)Sessions.SessionItemById[addedSessionId];
                diskKey = item.SaveSetupData ( diskKey, sessionItem.Guid, createDate, session.FileName, session.FilePath );
                actionDict.Add ( 7, new Variant ( diskKey ) );

                IAction addedActionObject = actions.Add ( actionDict );
                if ( addedActionObject == null )
                    return (int)ErrorCode.SetPosInNonSequentialOrder;

                addedActionId = addedActionObject.Fields[0].ToInt32 ();
            }

            // On success the code comes from message 0 of the item's error handler, not from the
            // adds above.
            return (int)NoahError.MessageToErrorCode ( item.GetErrorHandler ().GetMsg ( 0 ) );
        }

        public Session CurrentSession
        {
            get { return _currentSession; }
            internal set { _currentSession = value; }
        }

        /// <summary>
        /// Every request is reported as handled; args is never inspected.
        /// </summary>
        bool IChain.HandleRequest ( INCEventArgs args )
        {
            return true;
        }
    }
}
