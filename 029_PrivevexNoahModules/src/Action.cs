using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Privevex.Noah.ClientIF;
using Privevex.Noah.Linq;
using Privevex.Noah.Modules;
using ModuleAPI2;

namespace Privevex.Noah.Modules
{
    /// <summary>
    /// Sealed, so no subclass can change how an action compares, copies or handles chained
    /// requests.
    /// </summary>
    public sealed class Action : NoahObjectBase, IChain, IComparable<Action>
    {
        #region Private constant Fields

        private object ActionLock;
		/// <summary>
		/// Static and shared by every action, so it is created once by the static constructor.
		/// </summary>
		private static readonly log4net.ILog log;
        private bool preventInternalUpdates;
		
		#endregion

        #region Constructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        static Action()
        {
			log = log4net.LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
        }

        #endregion

        #region private Fields

        /// <summary>
        /// A new action starts as not archived until something sets this flag.
        /// </summary>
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
        /// <summary>
        /// Nullable because an action need not belong to a group identified by a GUID.
        /// </summary>
        private Guid? _actionGroupGUID;
        private Guid _userGUID;
        private DateTime _ETag;
        /// <summary>
        /// Readonly, so it can be assigned only in a constructor and stays the same for the life of
        /// the action.
        /// </summary>
        private readonly IAction _noahActionReference;
        /// <summary>
        /// Readonly holds only the dictionary reference fixed, and its entries can still be added,
        /// changed or removed.
        /// </summary>
        private readonly Dictionary<string, bool> _propertyCached;
        #endregion

        #region constructors

        /// <summary>
        /// Public only for creating an action from outside; actions bound to a parent collection or
        /// to an existing IAction are built within this assembly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Action()
        {}

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Action(Actions parent)
        {}

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Action(IAction action, Actions parent)
        {}

        /// <summary>
        /// Builds an action from another one, and only code in this assembly can call it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Action(Action clone)
        {}

        #endregion

        #region Private Helper Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RetriveProperties()
        {}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool HasDifferentContent<T>(T[] array1, T[] array2)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool EqualFastViews(FastView a, FastView b)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(Action item)
        {}

        /// <summary>
        /// The collection below is read-only, so callers cannot add or remove archived actions
        /// through it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetArchivedActionsCount()
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ReadOnlyCollection<Action> GetArchivedActions()
        {
            return null;
        }

        /// <summary>
        /// Value-type parameters are nullable, so a caller can pass null for any of them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Update(string description, short? deviceType, int? moduleId, byte[] publicData, byte[] privateData,
            FastView fastView, int[] refactionIds, short? dataTypeCode, short? dataFormatStd, short? dataFormatExt,
            bool? hidden, DateTime? actionGroup, Guid? actionGroupGUID)
        {}

        #endregion

        #region Public Methods


        #region Public Properties

        /// <summary>
        /// Id and the other properties with internal setters can be read by any caller but assigned
        /// only within this assembly.
        /// </summary>
        public int Id
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {}
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Action Copy()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Action ConvertData(short convertToFormat)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ValidateData()
        {
            
        }

        /// <summary>
        /// ActionGroup, ActionGroupGUID, DataType, Description, DeviceType, Hidden and
        /// ReferencedActions are the properties any caller may assign.
        /// </summary>
        public DateTime ActionGroup
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(DateTime);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {}
        }

        public Guid? ActionGroupGUID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {}
        }

        public DateTime CreateDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(DateTime);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {}
        }

        public DataType DataType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {}
        }

        public string Description
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {}
        }

        public short DeviceType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {}
        }

        public bool Hidden
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return true;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {}
        }

        public DateTime LastModifiedDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(DateTime);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {}
        }

        public Module Module
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {}
        }

        public int ModuleId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {}
        }

        public Actions Parent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {}
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GetPrivateData()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPrivateData(byte[] data)
        {}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GetPublicData()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int GetCombinedModuleId(IManufacModulIds manufacturerModuleIds)
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool CanModuleRemoveAction()
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanModuleEditAction()
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsReferenced()
        {
            return true;
        }

        /// <summary>
        /// Static, so it checks the ids without reading this action's state, which suits an action
        /// that does not exist yet; the instance overload below can also use its own fields.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool ValidateReferencedActionsForNewAction(int[] referencedActionIds)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ValidateReferencedActionIds(int[] referencedActionIds)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsActionEditable()
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPublicData(byte[] data)
        {}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FastView GetFastView()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetFastView(FastView fastView)
        {}

        public int[] ReferencedActions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {}
        }

        public string UserInitials
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {}
        }

        /// <summary>
        /// ActionGUID, UserGUID and ETag have no setter, so only code inside this class can change
        /// them, through their backing fields.
        /// </summary>
        public Guid ActionGUID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
			{
                return new Guid();
            }
        }

        public Guid UserGUID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
			{
                return new Guid();
            }
        }

        internal DateTime ETag
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
			{
                return default(DateTime);
            }
        }

        /// <summary>
        /// The getter exposes the readonly reference set in a constructor, and only this assembly
        /// can read it.
        /// </summary>
        internal IAction NoahActionReference
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        #endregion Public Properties

        #endregion Public Methods

        #region Retrival Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InvalidateCashedProperty(string propertyName)
        {}

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InvalidateAllCashedProperties()
        {}

        #endregion

        #region IChain Members

        /// <summary>
        /// Explicit implementation, so HandleRequest is reachable only through an IChain reference
        /// and is not part of Action's public surface.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IChain.HandleRequest(INCEventArgs args)
        {
            return true;
        }
        #endregion

        #region IComparable<Action> Members

        /// <summary>
        /// Implementing IComparable&lt;Action&gt; lets List&lt;Action&gt;.Sort and similar calls
        /// order actions without a separate comparer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int CompareTo(Action other)
        {
            return 0;
        }

        #endregion
    }
}
