using System;
using System.Collections.Generic;
using System.Linq;
using Privevex.Noah.ClientIF;
using log4net;
using System.Reflection;
using IMCLauncher;
using System.Runtime.CompilerServices;

namespace Privevex.Noah.Modules
{
    /// <summary>
    /// A clinical session with one or more patients. Each session can have one or more
    /// actions which describe the actions performed in the session. A session is only
    /// describing the metadata about a clinical session, and not the clinical information
    /// connected to the session.
    /// </summary>
    public sealed class Session : NoahObjectBase, IChain, IComparable<Session>
    {
        #region constants
        /// <summary>
        /// Engine type server
        /// </summary>
        private readonly string _ens = EngineTypeServer.ToString();
        /// <summary>
        /// Log type server
        /// </summary>
        private readonly string _lns = LogTypeServer.ToString();
        #endregion
        #region fields
        /// <summary>
        /// Log the messages from this instance
        /// </summary>
        static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private ISession _noahSessionReference;
        private Sessions _parent;
        private Actions _actions;
        /// <summary>
        /// readonly fixes only the reference. Entries can still be added or changed after
        /// construction.
        /// </summary>
        private readonly Dictionary<string, bool> _propertyCached;
        private DateTime _createDate;

        #endregion
        #region constructors

        /// <summary>
        /// All constructors are internal, so only this library can create sessions; module code
        /// cannot.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Session()
        {
            _propertyCached = new Dictionary<string, bool>();
            _actions = new Actions(this);
        }

        /// <summary>
        /// Constructs a new session; NOAH makes it (and gives it its id) when its first action is
        /// stored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Session(Sessions parent)
            : this()
        {
            _parent = parent;
            _createDate = DateTime.Now;
        }
        /// <summary>
        /// Constructs a new session wrapper, used when doing calls
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Session(ISession session, Sessions parent)
            : this()
        {
            int instanceId = Global.Root.InstanceId;
            _noahSessionReference = session;
            _parent = parent;
            _createDate = session.CreateDate(instanceId);
            foreach (IAction action in session.ActionsIF(instanceId) ?? new List<IAction>())
            {
                _actions.InternalAdd(new Action(action, _actions));
                // The client's session tells its id through its actions.
                Id = action.SessionID;
            }
        }

        /// <summary>
        /// Constructs a session which is a clone of this session
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Session(Session clone)
            : this()
        {
            Id = clone.Id;
            _noahSessionReference = clone._noahSessionReference;
            _parent = clone._parent;
            _createDate = clone._createDate;
            foreach (Action action in clone._actions)
            {
                _actions.InternalAdd(new Action(action));
            }
        }

        #endregion

        #region properties
        /// <summary>
        /// Gets the id of this session
        /// </summary>
        public int Id
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return base.Id;
            }
            // Public callers can read Id, but only code in this assembly can set it.
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set { base.Id = value; }
        }

        /// <summary>
        /// Gets the actions related to this session
        /// </summary>
        public Actions Actions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _actions;
            }
            // Same rule as Id: Actions and CreateDate are read-only outside this assembly.
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set { _actions = value; }
        }

        /// <summary>
        /// Get the creation date of the session
        /// </summary>
        public DateTime CreateDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _createDate;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set { _createDate = value; }
        }

        /// <summary>
        /// Gets the parent 
        /// </summary>
        public Sessions Parent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _parent;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateAllActionReferences(int removedActionId)
        {
        }


        #endregion

        #region IChain Members

        /// <summary>
        /// This is an explicit interface implementation, so it can only be called through an IChain
        /// reference, not on a Session variable.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IChain.HandleRequest(INCEventArgs args)
        {
            return true;
        }

        #endregion

        #region IComparable<Session> Members

        /// <summary>
        /// By the .NET convention for IComparable, any instance compares greater than null. The
        /// ordering must stay consistent between calls, because sorted collections rely on it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int CompareTo(Session other)
        {
            if (other == null)
                return 1;
            int result = _createDate.CompareTo(other._createDate);
            return result != 0 ? result : Id.CompareTo(other.Id);
        }

        #endregion
    }
}
