/*
 * Keeps a local copy of one patient as the Noah client reports it, with the patient's sessions and
 * this module's setup bytes. The constructors fill it in one of three ways: from a client patient
 * object through Read, from an id that is first looked up with the client, or by copying another
 * Patient field by field. Read takes the names from the client object, fetches the rest of the
 * record with a GetPatient system command, builds the Sessions collection and loads the newest
 * setup. Global.Root supplies the client, instance id and module id for every call. Properties
 * expose the fields, and setup bytes can be sent back to the client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonUtil;
using NoahSystemCS_SharedLib;
using Privevex.Noah.ClientIF;
using log4net;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Privevex.Noah.Modules
{
    public sealed class Patient : NoahObjectBase, IChain
    {
        /// <summary>
        /// Set from ActionManager's NoahKeySettings in the two main constructors, or copied from
        /// the source object by the copy constructor. Being readonly, it stays fixed for the
        /// object's lifetime.
        /// </summary>
        private readonly string _ens;
        private readonly string _lns;

        private static readonly ILog log = LogManager.GetLogger ( MethodBase.GetCurrentMethod ().DeclaringType );

        /// <summary>
        /// Null when the object comes from the parameterless constructor, or from a negative id or
        /// an id the client does not return. The copy constructor shares the same reference.
        /// </summary>
        internal readonly IPatient _noahPatientReference;
        /// <summary>
        /// Only ClearCache touches this dictionary here. The copy constructor shares the same
        /// instance, so clearing the cache on a copy also clears the source's cache.
        /// </summary>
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
        /// This constructor leaves the Noah reference and Sessions null.
        /// </summary>
        internal Patient ()
        {
            // Leaves Id at 0, the reference and Sessions null, and every record field at its
            // default.
            _propertyCached = new Dictionary<string, bool> ();
            // ENS and LNS are read once from the ActionManager settings.
            _ens = ActionManager.GetInstance ().NoahKeySettings.ENS;
            _lns = ActionManager.GetInstance ().NoahKeySettings.LNS;
        }

        internal Patient ( IPatient patient )
        {
            // The check runs before any field is set, so a null argument yields no partly built
            // object.
            if ( patient == null )
                throw new Exception ( "Constructor is couldn't given Noah Patient Reference" );

            _noahPatientReference = patient;
            _propertyCached = new Dictionary<string, bool> ();
            _ens = ActionManager.GetInstance ().NoahKeySettings.ENS;
            _lns = ActionManager.GetInstance ().NoahKeySettings.LNS;
            // Read is called last, after the key settings are set. It needs Global.Root to be
            // ready, because it makes three client calls.
            Read ( patient );
        }

        /// <summary>
        /// The patient with this id as the client reads it; for -1, or an id the client does not
        /// know, only the id.
        /// </summary>
        internal Patient ( int patientId ) : this ()
        {
            // Id is set before the lookup, so it keeps the requested value even when the client
            // finds nothing. For example, with -1 the lookup is skipped, Id stays -1, and Sessions
            // remains null.
            Id = patientId;
            _noahPatientReference = patientId < 0 ? null : Global.Root.NoahClientInstance.GetPatient ( Global.Root.InstanceId, patientId );
            if ( _noahPatientReference != null )
                Read ( _noahPatientReference );
        }

        /// <summary>
        /// Takes over the client's patient: id, number, names, the rest of its record (the server's
        /// answer to GetPatient), its sessions with their actions, and the connected module's setup
        /// for it.
        /// </summary>
        private void Read ( IPatient patient )
        {
            // One instance id is taken once and used for the GetPatient command, the session list
            // and the setup request.
            int instanceId = Global.Root.InstanceId;
            Id = patient.PatientID;
            _number = patient.PatientNo;
            _firstName = patient.FirstName;
            _lastName = patient.LastName;
            // The command is passed by ref, so the client may hand back the same command with Data
            // filled in or a different object entirely.
            object data = new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetPatient, Data = Id };
            Global.Root.NoahClientInstance.HandleNoahDataWrapper ( instanceId, ref data );
            Noah4SystemCommand answer = data as Noah4SystemCommand;
            // Accepts either a command whose Data holds the record or the record itself. If
            // neither cast succeeds, record is null and every field below keeps its previous
            // value, which is the default when called from a constructor.
            Noah4Patient record = ( answer != null ? answer.Data : data ) as Noah4Patient;
            if ( record != null )
            {
                // The number from the client object wins. The record's number is used only when
                // that one is null.
                _number = _number ?? record.PatientNo;
                _active = record.ActivePatient;
                _guid = record.PatientGUID;
                _middleName = record.MiddleName;
                _gender = record.Gender;
                _birthDate = record.BirthDate;
                _address1 = record.Address1;
                _address2 = record.Address2;
                _address3 = record.Address3;
                _createDate = record.CreateDate;
                _createdBy = record.CreatedBy;
                _salutation = record.Salutation;
                _title = record.Title;
                _postalCode = record.Zip;
                _city = record.City;
                _province = record.Province;
                _country = record.Country;
                _homePhone = record.HomePhone;
                _workPhone = record.WorkPhone;
                _mobilePhone = record.MobilePhone;
                _ssNumber = record.SSNumber;
                _eMail = record.EMail;
                _insurance1 = record.Insurance1;
                _insurance2 = record.Insurance2;
                _referral = record.Referral;
                _physician = record.Physician;
                _other1 = record.Other1;
                _other2 = record.Other2;
            }
            // Read replaces the session collection with a new one instead of adding to it. A null
            // result from Sessions(instanceId) is treated as no sessions.
            _sessions = new Sessions ( this );
            foreach ( ISession session in patient.Sessions ( instanceId ) ?? new List<ISession> () )
                _sessions.Add ( new Session ( session, _sessions ) );
            // Requests setup entries for this patient and the module id that Global.Root holds.
            Privevex.Noah.ClientIF.PatientSetup[] setup = Global.Root.NoahClientInstance.GetPatientSetup ( instanceId, Id, Global.Root.ModuleId );
            // Only the last entry is kept. With three entries, index 2 supplies the bytes. An
            // empty or null array leaves _setup null.
            _setup = setup == null || setup.Length == 0 ? null : setup[setup.Length - 1].Setup;
        }

        /// <summary>
        /// Copies field by field with no client calls. Reference fields such as _sessions,
        /// _currentSession, _propertyCached and the _setup array are shared with the source, not
        /// duplicated.
        /// </summary>
        internal Patient ( Patient clone )
        {
            if ( clone == null )
                throw new Exception ( "Constructor is couldn't given Noah Patient Reference" );

            Id = clone.Id;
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


        /// <summary>
        /// Empties the shared dictionary, so any copy made by the copy constructor sees the change
        /// too.
        /// </summary>
        internal void ClearCache ()
        {
            _propertyCached.Clear ();
        }

        /// <summary>
        /// Set by every constructor except the parameterless one, and by Read from the client's
        /// PatientID.
        /// </summary>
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

        /// <summary>
        /// Null when the constructors did not run Read, because only Read and this setter assign
        /// it.
        /// </summary>
        public Sessions Sessions
        {
            get { return _sessions; }
            internal set { _sessions = value; }
        }

        /// <summary>
        /// Returns the held array itself, so a caller changing its bytes changes this object's
        /// setup without any call to the client.
        /// </summary>
        public byte[] GetSetupData ()
        {
            return _setup;
        }

        /// <summary>
        /// Always stores the data with the client as well, by passing false for internalUpdate.
        /// </summary>
        public void SetSetupData ( byte[] data )
        {
            SetSetupData ( data, false );
        }

        /// <summary>
        /// internalUpdate true only replaces the array held in memory. False also stores it with
        /// the client as the connected module's setup for this patient.
        /// </summary>
        internal void SetSetupData ( byte[] data, bool internalUpdate )
        {
            // Memory is updated before the client call, so if PutPatientSetup throws, the object
            // already holds the new bytes. The same array is both kept and sent.
            _setup = data;
            if ( !internalUpdate )
            {
                // The entry is keyed by this patient's Id and Global.Root's module id, matching
                // the lookup that Read performs.
                Global.Root.NoahClientInstance.PutPatientSetup ( Global.Root.InstanceId,
                    new Privevex.Noah.ClientIF.PatientSetup { PatientId = Id, ModuleId = Global.Root.ModuleId, Setup = data } );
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
        /// Read never sets this. It changes only through this setter or by being copied from
        /// another Patient.
        /// </summary>
        public Session CurrentSession
        {
            get { return _currentSession; }
            internal set { _currentSession = value; }
        }

        /// <summary>
        /// Ignores the event arguments and always reports true.
        /// </summary>
        bool IChain.HandleRequest ( INCEventArgs args )
        {
            return true;
        }
    }
}
