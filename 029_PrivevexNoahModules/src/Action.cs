/*
 * Represents one NOAH action held in a session's Actions collection, built in one of three ways:
 * empty, wrapped around the client's IAction, or cloned from another Action. A wrapped action
 * copies the client's scalar properties at once but fetches its public and private data blobs only
 * when first asked for, using _propertyCached to remember which fields already hold their value.
 * Edits are made on a Copy and handed to Update(Action). It compares the copy with this action,
 * checks that the connected module may edit it, sends the change to the NOAH client and only then
 * applies it locally. Actions sort by creation date, then by Id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using PRIVEVEX.Noah.CommonUtil;
using Privevex.Noah.ClientIF;
using Privevex.Noah.Linq;
using Privevex.Noah.Modules;
using ModuleAPI2;

namespace Privevex.Noah.Modules
{
    public sealed class Action : NoahObjectBase, IChain, IComparable<Action>
    {
        #region Private constant Fields

        private object ActionLock;
		private static readonly log4net.ILog log;
        private bool preventInternalUpdates;
        /// <summary>
        /// NOAH's data format code of XML.
        /// </summary>
        private const short XmlDataFormat = 500;
		
		#endregion

        #region Constructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        static Action()
        {
			// One logger for the class, named after the declaring type found by reflection.
			log = log4net.LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
        }

        #endregion

        #region private Fields

        private bool _isArchived = false;
        private DateTime _actionGroup;
        private DateTime _createDate;
        private DateTime _lastModifiedDate;
        private string _description;
        private short _deviceType;
        private bool _hidden;
        private int _moduleId;
        private DataType _dataType;
        private Module _module;
        private Actions _parent;
        private byte[] _privateData;
        private byte[] _publicData;
        private FastView _fastView;
        private int[] _referencedActions;
        private string _userInitials;
        private Guid _ActionGUID;
        private Guid? _actionGroupGUID;
        private Guid _userGUID;
        private DateTime _ETag;
        /// <summary>
        /// Null for actions built without a client object; IsCached then treats every property as
        /// cached, so the data getters never reach the client.
        /// </summary>
        private readonly IAction _noahActionReference;
        /// <summary>
        /// Maps "PublicData" and "PrivateData" to whether the matching field already holds its
        /// value; a missing or false entry makes the next getter read the blob from
        /// _noahActionReference.
        /// </summary>
        private readonly Dictionary<string, bool> _propertyCached;
        #endregion

        #region constructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Action()
        {
            ActionLock = new object();
            _propertyCached = new Dictionary<string, bool>();
            // Starts as an empty array, so a new action references nothing rather than null.
            _referencedActions = new int[0];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Action(Actions parent)
            : this()
        {
            _parent = parent;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Action(IAction action, Actions parent)
            : this()
        {
            _noahActionReference = action;
            _parent = parent;
            // Must run after _noahActionReference is set, since RetriveProperties reads every
            // value from it.
            RetriveProperties();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Action(Action clone)
            : this()
        {
            // The copy keeps the same client reference, so the flags set at the end decide whether
            // its blobs come from its fields or from the client.
            _noahActionReference = clone._noahActionReference;
            Id = clone.Id;
            _isArchived = clone._isArchived;
            _actionGroup = clone._actionGroup;
            _actionGroupGUID = clone._actionGroupGUID;
            _createDate = clone._createDate;
            _lastModifiedDate = clone._lastModifiedDate;
            _description = clone._description;
            _deviceType = clone._deviceType;
            _hidden = clone._hidden;
            _moduleId = clone._moduleId;
            _module = clone._module;
            // DataType is copied and the referenced ids are cloned, so editing them on the copy
            // leaves the source untouched; the blob arrays, fast view and module are shared
            // references.
            _dataType = clone._dataType == null ? null : clone._dataType.Copy();
            // Going through the getters loads blobs the source has not fetched yet, so the copy
            // holds the client's current data.
            _privateData = clone.GetPrivateData();
            _publicData = clone.GetPublicData();
            _fastView = clone._fastView;
            _referencedActions = clone._referencedActions == null ? null : (int[])clone._referencedActions.Clone();
            _userInitials = clone._userInitials;
            _ActionGUID = clone._ActionGUID;
            _userGUID = clone._userGUID;
            _ETag = clone._ETag;
            // Marks both blobs as present; otherwise the copy's first getter would replace the
            // copied data with the client's.
            _propertyCached["PrivateData"] = true;
            _propertyCached["PublicData"] = true;
        }

        #endregion

        #region Private Helper Methods

        /// <summary>
        /// Takes over what the client's action tells; its data is read when first asked for.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RetriveProperties()
        {
            Id = _noahActionReference.ActionID;
            _description = _noahActionReference.Description;
            // Only the code and the standard format come from the client; the extension format is
            // 0 and there are no HTML options.
            _dataType = new DataType(_noahActionReference.DataTypeCode, _noahActionReference.DataFmtStd, 0, null);
            _hidden = _noahActionReference.Hidden;
            _moduleId = _noahActionReference.ModuleID;
            _referencedActions = _noahActionReference.ReferencedActions ?? new int[0];
            _createDate = _noahActionReference.CreateDate;
            // The last modified date starts as the client's creation date.
            _lastModifiedDate = _noahActionReference.CreateDate;
            // Clearing the flags makes the first GetPublicData and GetPrivateData calls read from
            // the client.
            InvalidateAllCashedProperties();
        }

        /// <summary>
        /// True when the property holds the client's value; false the first time, when the caller
        /// is to read it.
        /// </summary>
        private bool IsCached(string propertyName)
        {
            bool cached;
            // With no client reference every property counts as cached. Otherwise the flag is set
            // before returning false, so the caller must load the field now: the first
            // GetPublicData gets false here and reads the client's blob, and the second gets true
            // and returns the field.
            if (_noahActionReference == null || _propertyCached.TryGetValue(propertyName, out cached) && cached)
                return true;
            _propertyCached[propertyName] = true;
            return false;
        }

        /// <summary>
        /// Logs the action as stored.
        /// </summary>
        internal void Trace()
        {
            // Logs 0 for the data type when there is none, and 0 for the session when the action
            // has no parent collection or that collection has no parent.
            log.DebugFormat("Action {0} \"{1}\" (data type {2}) stored in session {3}", Id, _description, _dataType == null ? 0 : _dataType.DataTypeCode, _parent != null && _parent.Parent != null ? _parent.Parent.Id : 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool HasDifferentContent<T>(T[] array1, T[] array2)
        {
            // Null equals only null; two arrays differ when their length or any element differs,
            // order included: {1,2} against {1,2} gives false, while {1,2} against {2,1} gives
            // true.
            return array1 == null ? array2 != null : array2 == null || !array1.SequenceEqual(array2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool EqualFastViews(FastView a, FastView b)
        {
            // The same reference, including both null, counts as equal; otherwise both need the
            // same Format and data of equal content.
            return a == b || a != null && b != null && a.Format == b.Format && !HasDifferentContent(a.Data, b.Data);
        }

        /// <summary>
        /// Stores the changed copy (Copy) of this action in NOAH, which archives the version it
        /// held, and takes the changes over. Only the module that made the action may change it,
        /// and one of an earlier day only where NOAH allows editing old actions.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(Action item)
        {
            // Nothing is checked or sent when the description, hidden flag, both blobs, referenced
            // ids and fast view all match; device type and action group are not compared here.
            if (item._description == _description && item._hidden == _hidden && !HasDifferentContent(GetPublicData(), item.GetPublicData())
                && !HasDifferentContent(GetPrivateData(), item.GetPrivateData()) && !HasDifferentContent(_referencedActions, item._referencedActions) && EqualFastViews(_fastView, item._fastView))
                return;
            // Throws ncErrNotAllowed before anything reaches NOAH.
            NoahException.TryThrowNoahException(!IsActionEditable(), NoahErrorDefInt.ncErrNotAllowed);
            // The client is told first; if this call throws, the local fields stay as they were.
            Global.Root.NoahClientInstance.UpdateAction(Global.Root.InstanceId, Id, item._description, item.GetPublicData(), item.GetPrivateData(), item._referencedActions, item._hidden);
            // Module id and data type are passed as null, so the internal Update keeps this
            // action's own values; the action group values come from the copy.
            Update(item._description, item._deviceType, null, item.GetPublicData(), item.GetPrivateData(), item._fastView, item._referencedActions,
                null, null, null, item._hidden, item._actionGroup, item._actionGroupGUID);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetArchivedActionsCount()
        {
            // Builds the whole list of archived wrappers only to count them.
            return GetArchivedActions().Count;
        }

        /// <summary>
        /// The versions NOAH archived when the action was changed, oldest first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ReadOnlyCollection<Action> GetArchivedActions()
        {
            // A null answer from the client becomes an empty list. Each wrapper shares this
            // action's parent and is flagged as archived, so CanModuleEditAction refuses it.
            return (Global.Root.NoahClientInstance.GetArchivedActions(Global.Root.InstanceId, Id) ?? new List<IAction>())
                .Select(a => new Action(a, _parent) { _isArchived = true }).ToList().AsReadOnly();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Update(string description, short? deviceType, int? moduleId, byte[] publicData, byte[] privateData,
            FastView fastView, int[] refactionIds, short? dataTypeCode, short? dataFormatStd, short? dataFormatExt,
            bool? hidden, DateTime? actionGroup, Guid? actionGroupGUID)
        {
            // The description is taken as given, null included; every other argument left null
            // keeps the current value.
            _description = description;
            if (deviceType != null) _deviceType = deviceType.Value;
            if (moduleId != null) _moduleId = moduleId.Value;
            if (publicData != null) SetPublicData(publicData);
            if (privateData != null) SetPrivateData(privateData);
            if (fastView != null) _fastView = fastView;
            if (refactionIds != null) _referencedActions = refactionIds;
            // Any one of the three data type parts makes a new DataType; the others are kept.
            if (dataTypeCode != null || dataFormatStd != null || dataFormatExt != null)
                _dataType = new DataType(dataTypeCode ?? _dataType.DataTypeCode, dataFormatStd ?? _dataType.DataFormatStd, dataFormatExt ?? _dataType.DataFormatExt, _dataType == null ? null : _dataType.HtmlOptions);
            if (hidden != null) _hidden = hidden.Value;
            _actionGroup = actionGroup ?? _actionGroup;
            _actionGroupGUID = actionGroupGUID ?? _actionGroupGUID;
            // Set to local time on every call, even when no argument changes a value.
            _lastModifiedDate = DateTime.Now;
        }

        #endregion

        #region Public Methods


        #region Public Properties

        /// <summary>
        /// Re-exposes NoahObjectBase's Id with a setter limited to this assembly.
        /// </summary>
        public int Id
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return base.Id;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                base.Id = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Action Copy()
        {
            // The clone constructor decides which parts are copied and which are shared.
            return new Action(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Action ConvertData(short convertToFormat)
        {
            // The action converters installed with NOAH (beside CommonUtil), with the formats
            // NOAH lists for each data type; null when none converts the data.
            List<CDataType> dataTypes = Global.GlobalObjects.NoahDataTypes.GroupBy(d => d.DataTypeCode)
                .Select(g => new CDataType { Code = g.Key, Formats = g.Select(d => d.DataFormatStd).ToArray() }).ToList();
            // The grouping above turns NOAH entries for data type 1 in formats 100 and 500 into
            // one CDataType with Code 1 and Formats {100, 500}. A null result means no conversion,
            // and this action is left unchanged.
            byte[] data = ActionConvert.Convert(dataTypes, _dataType.DataTypeCode, _dataType.DataFormatStd, convertToFormat, GetPublicData());
            if (data == null)
                return null;
            // The copy keeps the private data unchanged; only its data type and public data are
            // replaced, with the extension format reset to 0 and the HTML options kept.
            Action converted = Copy();
            converted._dataType = new DataType(_dataType.DataTypeCode, convertToFormat, 0, _dataType.HtmlOptions);
            converted.SetPublicData(data);
            return converted;
        }

        /// <summary>
        /// Data in the XML format must be NOAH's XML (UTF-8, no prefixed elements).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ValidateData()
        {
            // Only the XML standard format is checked, and missing public data is checked as an
            // empty array; any other format passes.
            NoahException.TryThrowNoahException(_dataType != null && _dataType.DataFormatStd == XmlDataFormat && !ActionConvert.IsPublicBlobXmlDataValid(GetPublicData() ?? new byte[0]),
                NoahErrorDefInt.ncErrInvalidData);
        }

        public DateTime ActionGroup
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _actionGroup;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _actionGroup = value;
            }
        }

        public Guid? ActionGroupGUID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _actionGroupGUID;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _actionGroupGUID = value;
            }
        }

        public DateTime CreateDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _createDate;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                _createDate = value;
            }
        }

        public DataType DataType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _dataType;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _dataType = value;
            }
        }

        public string Description
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _description;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _description = value;
            }
        }

        public short DeviceType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _deviceType;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _deviceType = value;
            }
        }

        public bool Hidden
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _hidden;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _hidden = value;
            }
        }

        public DateTime LastModifiedDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _lastModifiedDate;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                _lastModifiedDate = value;
            }
        }

        public Module Module
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Looks the module up once and keeps it; a module id of 0 gives null, and a null
                // result is looked up again on the next access.
                return _module ?? (_module = _moduleId == 0 ? null : Global.GlobalObjects.Modules.Get(_moduleId, false));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                _module = value;
            }
        }

        public int ModuleId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _moduleId;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                _moduleId = value;
            }
        }

        public Actions Parent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _parent;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                _parent = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GetPrivateData()
        {
            // The first call on a wrapped action reads the client's private data; later calls, and
            // every call after SetPrivateData, return the field.
            if (!IsCached("PrivateData"))
                _privateData = _noahActionReference.PrivateData;
            return _privateData;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPrivateData(byte[] data)
        {
            // Marking it cached keeps a later GetPrivateData from replacing this value with the
            // client's.
            _propertyCached["PrivateData"] = true;
            _privateData = data;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GetPublicData()
        {
            if (!IsCached("PublicData"))
                _publicData = _noahActionReference.PublicData;
            return _publicData;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int GetCombinedModuleId(IManufacModulIds manufacturerModuleIds)
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool CanModuleRemoveAction()
        {
            // Besides the edit rule, no other action of the same session may reference this one.
            return CanModuleEditAction() && !IsReferenced();
        }

        /// <summary>
        /// Only the module that made the action may change it, and no archived version.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanModuleEditAction()
        {
            // False when no module is connected.
            return !_isArchived && NCClientManager.ConnectedModule != null && _moduleId == NCClientManager.ConnectedModule.ModuleId;
        }

        /// <summary>
        /// True when another action of the session references this one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsReferenced()
        {
            // Scans every action in the parent except this one; without a parent the action counts
            // as unreferenced.
            return _parent != null && _parent.Any(a => a != this && a._referencedActions != null && a._referencedActions.Contains(Id));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool ValidateReferencedActionsForNewAction(int[] referencedActionIds)
        {
            // Null is valid; otherwise every id must be positive and none may repeat: {2,5}
            // passes, while {0} and {3,3} fail.
            return referencedActionIds == null || referencedActionIds.All(id => id > 0) && referencedActionIds.Distinct().Count() == referencedActionIds.Length;
        }

        /// <summary>
        /// A stored action references no action twice and not itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ValidateReferencedActionIds(int[] referencedActionIds)
        {
            // Example: an action with Id 7 may not be given {7} or {2,7}.
            return ValidateReferencedActionsForNewAction(referencedActionIds) && (referencedActionIds == null || !referencedActionIds.Contains(Id));
        }

        /// <summary>
        /// An action of an earlier day is old: editable only where NOAH allows editing old actions.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsActionEditable()
        {
            // Only the date part of the local creation time is compared with today, so an action
            // made yesterday at 23:59 needs EditOldActions.
            return CanModuleEditAction() && (_createDate.Date == DateTime.Today || Global.Root.EditOldActions);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPublicData(byte[] data)
        {
            // Like SetPrivateData, this keeps the next GetPublicData from reading the client's
            // blob.
            _propertyCached["PublicData"] = true;
            _publicData = data;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FastView GetFastView()
        {
            return _fastView;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetFastView(FastView fastView)
        {
            _fastView = fastView;
        }

        public int[] ReferencedActions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _referencedActions;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // An action with Id 0 is not stored yet, so only the positive, no-duplicate rule
                // applies; a stored one also may not reference itself. Invalid input throws
                // ncErrInvalidParameter and keeps the old ids. The internal Update sets ids
                // without this check.
                NoahException.TryThrowNoahException(!(Id == 0 ? ValidateReferencedActionsForNewAction(value) : ValidateReferencedActionIds(value)), NoahErrorDefInt.ncErrInvalidParameter);
                _referencedActions = value;
            }
        }

        public string UserInitials
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _userInitials;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                _userInitials = value;
            }
        }

        public Guid ActionGUID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
			{
                return _ActionGUID;
            }
        }

        public Guid UserGUID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
			{
                return _userGUID;
            }
        }

        internal DateTime ETag
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
			{
                return _ETag;
            }
        }

        internal IAction NoahActionReference
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _noahActionReference;
            }
        }

        #endregion Public Properties

        #endregion Public Methods

        #region Retrival Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InvalidateCashedProperty(string propertyName)
        {
            // The next getter for this property reads from the client again, discarding any value
            // set locally.
            _propertyCached[propertyName] = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InvalidateAllCashedProperties()
        {
            // Clears every flag, so both blobs are read again from the client on their next get.
            _propertyCached.Clear();
        }

        #endregion

        #region IChain Members

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IChain.HandleRequest(INCEventArgs args)
        {
            // Reports every request as handled without looking at it.
            return true;
        }
        #endregion

        #region IComparable<Action> Members

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int CompareTo(Action other)
        {
            // Any action sorts after null.
            if (other == null)
                return 1;
            int result = _createDate.CompareTo(other._createDate);
            // Ties on creation date fall back to Id: for two actions with the same date and Ids 4
            // and 9, the one with Id 4 gets a negative result.
            return result != 0 ? result : Id.CompareTo(other.Id);
        }

        #endregion
    }
}
