using System;
using System.Linq;
using log4net;
using System.Reflection;
using IMCLauncher;
using System.Runtime.CompilerServices;

namespace Privevex.Noah.Modules
{
    /// <summary>
    /// Represents a collection of sessions which is a subset of the sessions Root holds
    /// </summary>
    public sealed class Sessions : NoahSortedObjectCollectionWithChain<Session, Patient>
    {
        static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private SessionFilter _currentFilter;
        /// <summary>
        /// This lock is private and per instance, so each collection, including a filtered clone,
        /// locks on its own. Outside code cannot take it because the object is never exposed.
        /// </summary>
        private readonly object _filterLock = new object();

        #region constructors

        /// <summary>
        /// Constructs a new sessions collection
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Sessions()
        {
        }

        /// <summary>
        /// Constructs a clone of another sessions collection. Used when applying a filter
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Sessions(Sessions clone)
        {
        }
        /// <summary>
        /// A collection built this way belongs to a single Patient, the parent type given to the
        /// base collection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Sessions(Patient parent)
            : base(parent)
        {
        }

        #endregion

        /// <summary>
        /// Internal use only
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ApplyFilter(SessionFilter filter)
        {
            lock (_filterLock)
            {
                // The sessions, and in each its actions, that the filter includes.
                foreach (Session session in items)
                    session.Actions.FilterPredicate = filter == null ? null : new Predicate<Action>(filter.IncludeItem);
                FilterPredicate = filter == null ? null : new Predicate<Session>(s => s.Actions.Any());
            }
        }

        /// <summary>
        /// Gets the current filter of this collection
        /// </summary>
        public SessionFilter Filter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _currentFilter; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_currentFilter != null)
                    _currentFilter.Parent = null;
                _currentFilter = value;
                if (value != null)
                    value.Parent = this;
                ApplyFilter(value);
            }
        }
    }
}
