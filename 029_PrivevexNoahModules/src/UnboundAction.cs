using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using log4net;

using Privevex.Noah.ClientIF;

namespace Privevex.Noah.Modules
{
    /// <summary>
    /// Representing the read only parts of an unbound action in NOAH.
    /// </summary>
    public sealed class UnboundAction : NoahObjectBase, IComparable<UnboundAction>
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private bool preventInternalUpdates;
        private bool _isArchived;
        private DateTime _actionGroup;
        private DateTime _createDate;
        private DateTime _lastModifiedDate;
        private string _description;
        private short _deviceType;
        private bool _hidden;
        private int _moduleId;
        private DataType _dataType;
        private Module _module;
        private UnboundActions _parent;
        private byte[] _privateData;
        private byte[] _publicData;
        private int[] _referencedActions;
        private string _userInitials;
        private Guid _actionGUID;
        private Guid? _actionGroupGUID;
        private Guid _userGUID;

        internal readonly IUnBoundAction _noahUnboundActionReference;
        private int _id;
        /// <summary>
        /// The position the client gives this action in its list of unbound actions.
        /// </summary>
        internal int index;
        private readonly Dictionary<string, bool> _propertyCached = new Dictionary<string, bool>();

        #region constructors

        /// <summary>
        /// Initialises a new instance of the UnboundAction class.
        /// </summary>
        public UnboundAction()
        {
            // Every public property starts as not cached. An action made here holds its values
            // until UnboundActions.Add writes them to NOAH.
            RetriveProperties();
            preventInternalUpdates = true;
        }
        
        void RetriveProperties()
        {
            InvalidateAllCashedProperties();
        }

        /// <summary>
        /// Null on either side counts as different, even when both are null. Elements are compared
        /// with Equals: {1,2} and {1,2} give false, {1,2} and {1,3} give true.
        /// </summary>
        static bool HasDifferentContent<T>(T[] array1, T[] array2)
        {
            if (array1 == null || array2 == null) return true;
            if (array1.Length != array2.Length) return true;
            for (Int32 i = 0; i < array1.Length; ++i) if (!array1[i].Equals(array2[i])) return true;
            return false;
        }

        /// <summary>
        /// Updates an UnboundAction object changed in the database to the corresponding local instance.
        /// </summary>
        /// <param name="item">An updated UnboundAction object.</param>
        public void Update(UnboundAction item)
        {
            // The user GUID is taken before the early return, so it is copied even when the rest
            // of the update is skipped.
            _userGUID = item._userGUID;
            
            // While this action's group date lies in the future, the incoming description, data,
            // references, data type and group date are all ignored.
            if (_actionGroup > DateTime.Now) return;

            if (item._description != _description)
            {
                _description = item._description;
            }

            if (item._deviceType != _deviceType)
            {
                _deviceType = item._deviceType;
            }

            if (HasDifferentContent(_privateData, item._privateData))
            {
                _privateData = item._privateData == null ? null : (byte[])item._privateData.Clone();
            }

            if (HasDifferentContent(_publicData, item._publicData))
            {
                _publicData = item._publicData == null ? null : (byte[])item._publicData.Clone();
            }

            if (HasDifferentContent(_referencedActions, item._referencedActions))
            {
                _referencedActions = item._referencedActions == null ? null : (int[])item._referencedActions.Clone();
            }

            if (item._dataType != _dataType)
            {
                _dataType = item._dataType;
            }

            if (item._actionGroup != _actionGroup)
            {
                _actionGroup = item._actionGroup;
            }
        }

        /// <summary>
        /// Get the number of archived actions for this action.
        /// </summary>
        /// <returns>The number of actions.</returns>
        public int GetArchivedActionsCount()
        {
            return _noahUnboundActionReference.GetArchivedActionsCount();
        }

        /// <summary>
        /// Get the archived actions for this action.
        /// </summary>
        /// <returns>The archived actions that are archived.</returns>
        public ReadOnlyCollection<UnboundAction> GetArchivedActions()
        {
            // Each call builds new wrappers, with the module-wide UnboundActions as their parent.
            IUnBoundAction[] actions = _noahUnboundActionReference.GetArchivedActions();
            
            List<UnboundAction> actionList = new List<UnboundAction>();
            foreach (IUnBoundAction action in actions)
            {
                actionList.Add(new UnboundAction(action, Module.GetInstance().UnboundActions));
            }

            return actionList.AsReadOnly();
        }

        /// <summary>
        /// Applies host-side values straight to the fields without calling the host back. A null
        /// argument keeps the current value, except the description, which is always replaced, and
        /// the group GUID, which becomes Guid.Empty.
        /// </summary>
        internal void Update(string description, short? deviceType,
            int? moduleId,
            byte[] publicData, byte[] privateData,
            int[] refactionIds, short? dataTypeCode,
            short? dataFormatStd, short? dataFormatExt,
            bool? hidden,
            DateTime? actionGroup,
            Guid? actionGroupGUID)
        {
            preventInternalUpdates = true;
            _description = description;
            if (deviceType != null) _deviceType = deviceType.Value;
            if (moduleId != null) _moduleId = moduleId.Value;
            if (publicData != null) _publicData = publicData;
            if (privateData != null) _privateData = privateData;
            if (refactionIds != null) _referencedActions = refactionIds;
            DataTypeHtmlOptions htmlOptions = null;
            if (_dataType != null)
            {
                htmlOptions = _dataType.HtmlOptions;
            }
            // Any one of the three data type parts triggers a new DataType. Missing parts come
            // from the current one, and its HTML options are kept. For example, if only
            // dataFormatExt is given, the current code and standard format are kept.
            if (dataTypeCode != null || dataFormatStd != null || dataFormatExt != null)
            {
                if (dataTypeCode == null) dataTypeCode = (short)_dataType.DataTypeCode;
                if (dataFormatStd == null) dataFormatStd = (short)_dataType.DataFormatStd;
                if (dataFormatExt == null) dataFormatExt = (short)_dataType.DataFormatExt;
                _dataType = new DataType(dataTypeCode.Value, dataFormatStd.Value, dataFormatExt.Value, htmlOptions);
            }
            if (hidden != null) _hidden = hidden.Value;
			// A null group date falls back to the current ActionGroup, so the group date keeps its
			// value.
			_actionGroup = actionGroup ?? ActionGroup;
			_actionGroupGUID = actionGroupGUID ?? Guid.Empty;
            preventInternalUpdates = false;
        }

        /// <summary>
        /// Initialises a new instance of the UnboundAction class.
        /// </summary>
        /// <param name="parent">Reference to the UnboundActions collection containing this instance.</param>
        internal UnboundAction(UnboundActions parent)
            : this()
        {
            Parent = parent;
        }

        /// <summary>
        /// Initialises a new instance of the UnboundAction class with a NOAH UnBoundAction object.
        /// </summary>
        /// <param name="unboundAction">The NOAH UnBoundAction object to use when creating the instance.</param>
        /// <param name="parent">Reference to the UnboundActions collection containing this instance.</param>
        internal UnboundAction(IUnBoundAction unboundAction, UnboundActions parent)
            : this()
        {
            _noahUnboundActionReference = unboundAction;
            preventInternalUpdates = false;
            Parent = parent;
            // The archived flag is read from the host object only once, here. IsArchived later
            // returns this snapshot, not the live host value.
            _isArchived = unboundAction.IsArchived;
            index = unboundAction.Index;
            _description = unboundAction.Description;
            _deviceType = unboundAction.DeviceType;
            _hidden = unboundAction.Hidden;
            _moduleId = unboundAction.ModuleID;
            _dataType = new DataType(unboundAction.DataTypeCode, unboundAction.DataFmtStd, unboundAction.DataFmtExt, null);
            _createDate = unboundAction.CreateDate;
            _lastModifiedDate = unboundAction.LastModifiedDate;
            _actionGroup = unboundAction.ActionGroup;
            _userInitials = unboundAction.UserInitials;
            _actionGUID = unboundAction.ActionGUID;
            _publicData = unboundAction.PublicData;
            _privateData = unboundAction.PrivateData;
            _referencedActions = unboundAction.ReferencedActions;
        }

        /// <summary>  
        /// Initializes a new instance of the UnboundAction class clone based on a copying another instance of the UnboundAction class.  
        /// </summary>  
        /// <param name="clone">The UnboundAction to copy.</param>  
        internal UnboundAction(UnboundAction clone)
        {
            // The copy shares the host object with the source. The arrays and data type are
            // duplicated, so changes to one copy's buffers do not reach the other.
            preventInternalUpdates = true;
            _noahUnboundActionReference = clone._noahUnboundActionReference;
            // Id is stored on the host object, so this writes the Number of the shared host
            // object.
            Id = clone.Id;
            _description = clone._description;
            _deviceType = clone._deviceType;
            _hidden = clone._hidden;
            _moduleId = clone._moduleId;
            if (clone._privateData != null) _privateData = (byte[])clone._privateData.Clone();
            if (clone._publicData != null) _publicData = (byte[])clone._publicData.Clone();
            if (clone._referencedActions != null) _referencedActions = (int[])clone._referencedActions.Clone();
            if (clone._dataType != null) _dataType = (DataType)clone._dataType.Copy();
            _userInitials = clone._userInitials;
            _actionGUID = clone._actionGUID;
            _actionGroupGUID = clone._actionGroupGUID;
            _userGUID = clone._userGUID;
            _actionGroup = clone._actionGroup;
            _isArchived = clone._isArchived;
            preventInternalUpdates = false;
        }
        #endregion

        #region properties
        /// <summary>
        /// Gets the Id of this object in NOAH.
        /// </summary>
        public int Id
        {
            // An action not yet in NOAH keeps the Id Add gives it; otherwise reads and writes go
            // straight to the host object's Number.
            get
            {
                return _noahUnboundActionReference == null ? _id : _noahUnboundActionReference.Number;
            }
            internal set
            {
                if (_noahUnboundActionReference == null) _id = value;
                else _noahUnboundActionReference.Number = value;
            }
        }

        /// <summary>
        /// Create a copy of UnboundAction with all data which can be modified.
        /// </summary>
        /// <returns></returns>
        public UnboundAction Copy()
        {
            return new UnboundAction(this);
        }
        
        /// <summary>
        /// Null is never stored or returned; it is mapped to Guid.Empty both ways.
        /// </summary>
        public Guid? ActionGroupGUID
        {
            get
            {
                return _actionGroupGUID ?? Guid.Empty;
            }
            set
            {
                _actionGroupGUID = value ?? Guid.Empty;
            }
        }
        
        public Guid UserGUID
        {
            get
            {
                return _userGUID;
            }
        }

        /// <summary>
        /// Gets or sets the ActionGroup this object has in NOAH.
        /// </summary>
        public DateTime ActionGroup
        {            
            get
            {
                return _actionGroup;
            }
            set
            {
				if (_actionGroup == value) return;
                _actionGroup = value;
            }
        }

        /// <summary>
        /// Gets the creation date of this object in NOAH.
        /// </summary>
        public DateTime CreateDate
        {
            get
            {
                return _createDate;
            }
            internal set
            {
                _createDate = value;
            }
        }

        /// <summary>
        /// Gets or sets the DataType of this node in NOAH.
        /// </summary>
        public DataType DataType
        {
            get
            {
                return _dataType;
            }
            set
            {
                // When no data type is set yet, the value is always taken; otherwise only when its
                // bytes differ. A copy is stored, so later changes to the caller's DataType do not
                // alter this action.
                if (_dataType == null || HasDifferentContent(_dataType.Bytes, value.Bytes))
                {
                    _dataType = (DataType)value.Copy();
                }
            }
        }
        
        /// <summary>
        /// Gets or sets description of the action in NOAH.
        /// </summary>
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }

        /// <summary>
        /// Gets or sets the DeviceType this object has in NOAH.
        /// </summary>
        public short DeviceType
        {
            get { return _deviceType; }
            set
            {
                // Changes only when the module may edit the action and the value differs. A
                // failing host write is swallowed and the old value restored, so the caller gets
                // no exception. While preventInternalUpdates is set, the host is not written.
                if (CanModuleEditAction() && _deviceType != value)
                {
                    short oldDeviceType = _deviceType;

                    try
                    {
                        _deviceType = value;
                        if (CanModuleEditAction() && !preventInternalUpdates) _noahUnboundActionReference.DeviceType = _deviceType;
                    }
                    catch
                    {
                        if (!preventInternalUpdates) _deviceType = oldDeviceType;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or set if this object is available for use with other modules in NOAH.
        /// </summary>
        public bool Hidden
        {
            get { return _hidden; }
            set
            {
                // Same rules as DeviceType: edit rights and a changed value are required, and a
                // host failure restores the old value without rethrowing.
                if (CanModuleEditAction() && _hidden != value)
                {
                    bool oldHidden = _hidden;
                    try
                    {
                        _hidden = value;
                        if (CanModuleEditAction() && !preventInternalUpdates) _noahUnboundActionReference.Hidden = _hidden;
                    }
                    catch
                    {
                        if (!preventInternalUpdates) _hidden = oldHidden;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the last modification date of this object in NOAH.
        /// </summary>
        public DateTime LastModifiedDate
        {
            get
            {
                return _lastModifiedDate;
            }
            internal set
            {
                _lastModifiedDate = value;
            }
        }

        /// <summary>
        /// Gets or sets reference to the module that this action was created for.
        /// </summary>
        public Module Module
        {
            get
            {
                // An action not yet in NOAH is made for the module connected; one read from NOAH
                // is made by the module its ModuleId names.
                return _module ?? (_noahUnboundActionReference != null ? Global.GlobalObjects.Modules.Get(_moduleId, false) : Module.GetInstance() != null ? Global.GlobalObjects.Modules.Get(Module.GetInstance().ModuleId, false) : null);
            }
            internal set
            {
                _module = value;
            }
        }

        /// <summary>
        /// Gets or sets the module id this object has in NOAH.
        /// </summary>
        public int ModuleId
        {
            get
            {
                return _moduleId;
            }
            internal set
            {
                _moduleId = value;
            }
        }
        
        /// <summary>
        /// Gets or sets reference to the UnboundActions collection containing this instance.
        /// </summary>
        public UnboundActions Parent
        {
            get
            {
                return _parent;
            }
            internal set
            {
                _parent = value;
            }
        }

        /// <summary>
        /// Gets a copy of the bytes representing the private data of this node in NOAH.
        /// </summary>
        /// <returns>A byte[] representing the data of this node.</returns>
        public byte[] GetPrivateData()
        {
            if (_privateData == null)
            {
                return null;
            }
            return (byte[])_privateData.Clone();
        }

        /// <summary>
        /// Sets the private data of this node in NOAH with the byte[] data.
        /// </summary>
        /// <param name="data">A byte[] representing the data to set.  null to clear the data.</param>
        public void SetPrivateData(byte[] data)
        {
            // Null clears the data. Null over null, or identical bytes, return without calling the
            // host. The given array is stored as is, not copied.
            if (data == null && _privateData == null) return;
            if (data != null)
            {
                bool same = true;
                if (_privateData == null) same = false;
                else if (data.Length != _privateData.Length) same = false;
                else for (int i = 0; i < data.Length; ++i) if (data[i] != _privateData[i]) same = false;
                if (same) return;
            }
            byte[] oldPrivateData = _privateData;
            // Unlike DeviceType and Hidden, a host failure here restores the old data and
            // rethrows.
            try
            {
                _privateData = data;
                if (!preventInternalUpdates) _noahUnboundActionReference.SetPrivateData(data);
            }
            catch
            {
                _privateData = oldPrivateData;
                throw;
            }
        }

        /// <summary>
        /// Gets a copy of the bytes representing the public data of this node in NOAH.
        /// </summary>
        /// <returns>A byte[] representing the data of this node.</returns>
        public byte[] GetPublicData()
        {
            if (_publicData == null)
            {
                return null;
            }
            return (byte[])_publicData.Clone();
        }

        /// <summary>
        /// Packs the ids as manufacturer × 10000 + module, for comparison with the configured
        /// CombinedModuleId. For example, manufacturer 12 with module 7 gives 120007.
        /// </summary>
        static int GetCombinedModuleId(IManufacModulIds manufacturerModuleIds)
        {
            return (10000 * manufacturerModuleIds.ManufactId) + manufacturerModuleIds.ModulId;
        }

        /// <summary>
        /// Removal needs three things: the action is not archived, no action in Parent references
        /// it, and its remove ids match this module.
        /// </summary>
        internal bool CanModuleRemoveAction()
        {
            if ((!IsArchived() && !IsReferenced()))
            {
                return GetCombinedModuleId(_noahUnboundActionReference.GetRemoveEraseModulIds()) == Module.GetInstance().ModuleConfiguration.CombinedModuleId;
            }
            
            return false;
        }

        /// <summary>
        /// Archived actions are never editable; otherwise the insert/change ids must match this
        /// module. An action the module made and has not added to NOAH yet is its own.
        /// </summary>
        bool CanModuleEditAction()
        {
            if (_noahUnboundActionReference == null) return true;
            if (!IsArchived())
            {
                return GetCombinedModuleId(_noahUnboundActionReference.GetInsertChangeModulIds()) == Module.GetInstance().ModuleConfiguration.CombinedModuleId;
            }
            
            return false;
        }

        /// <summary>
        /// Scans every action in Parent, this one included, so Parent must be set. Each
        /// ReferencedActions read returns a copy.
        /// </summary>
        bool IsReferenced()
        {
            foreach (UnboundAction action in Parent)
            {
                int[] references = action.ReferencedActions;
                
                if (references != null)
                {
                    foreach (int referenceId in references)
                    {
                        if (referenceId == Id)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        bool IsActionEditable()
        {
            return CanModuleEditAction() == true && (_actionGroup > DateTime.Now || IsArchived());
        }

        /// <summary>
        /// Sets the public data of this node in NOAH with the byte[] data.
        /// </summary>
        /// <param name="data">A byte[] representing the data to set.</param>
        public void SetPublicData(byte[] data)
        {
            // Unlike SetPrivateData, null is ignored and never clears the data. A host failure
            // restores the old array and rethrows.
            if (data == null) return;
            if (HasDifferentContent(_publicData, data))
            {
                byte[] oldPublicData = _publicData;
                try
                {
                    _publicData = data;
                    if (!preventInternalUpdates) _noahUnboundActionReference.SetPublicData(data);
                }
                catch
                {
                    _publicData = oldPublicData;
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets a copy of the bytes representing the ids of the actions that this action references.
        /// </summary>
        /// <returns>A int[] representing the data of this node.</returns>
        public int[] ReferencedActions
        {
            get
            {
                // Returns a copy so callers cannot alter the stored ids; null stays null.
                if (_referencedActions == null)
                {
                    return null;
                }
                return (int[])_referencedActions.Clone();
            }
            set
            {
                // The new array is stored without copying. A host failure restores the previous
                // array and is swallowed.
                if ((CanModuleEditAction() || IsActionEditable()) && HasDifferentContent(_referencedActions, value))
                {
                    int[] originalContents = _referencedActions;

                    try
                    {
                        _referencedActions = value;
                        if (!preventInternalUpdates) _noahUnboundActionReference.SetReferencedActions(value);
                    }
                    catch
                    {
                        _referencedActions = originalContents;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the initials of the user of this object in NOAH.
        /// </summary>
        public string UserInitials
        {
            get
            {
                return _userInitials;
            }
            internal set
            {
                _userInitials = value;
            }
        }

        /// <summary>
        /// The unique GUID for this action.
        /// </summary>
        public Guid ActionGUID
        {
            get
            {
                return _actionGUID;
            }
        }
        
        bool IsArchived()
        {
            return _isArchived;
        }
        #endregion
        
        /// <summary>
        /// Invalidates a specific cashed property.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        internal void InvalidateCashedProperty(string propertyName)
        {
            // Flags are keyed by property name; an unknown name simply adds a new entry.
            _propertyCached[propertyName] = false;
        }

        internal void InvalidateAllCashedProperties()
        {
            // Reflection covers every public instance property, so new properties are included
            // without changes here.
            foreach (string propertyName in typeof(UnboundAction).GetProperties(BindingFlags.Public | BindingFlags.Instance).Select(p => p.Name))
            {
                _propertyCached[propertyName] = false;
            }
        }

        /// <summary>
        /// Orders by module id first, then by index. For example, module 3 with index 9 sorts
        /// before module 4 with index 1.
        /// </summary>
        public int CompareTo(UnboundAction other)
        {
            var result = _moduleId.CompareTo(other._moduleId);

            if (result != 0) return result;

            return index.CompareTo(other.index);
        }
    }
}
