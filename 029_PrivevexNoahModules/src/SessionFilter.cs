using System;
using log4net;
using System.Reflection;
using IMCLauncher;
using System.Runtime.CompilerServices;

namespace Privevex.Noah.Modules
{
    /// <summary>
    /// Defines a filter for the sessions collection. Using multiple filters
    /// result in the ands of the filters.
    /// </summary>
    public sealed class SessionFilter
    {
        static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// A filter starts unattached. Parent is internal, so only this library can link a filter
        /// to a Sessions collection.
        /// </summary>
        private Sessions _parent = null;
        private DataTypes _dataTypes;
        private Module _module;

        /// <summary>
        /// Resets the session filter to its default settings (include all sessions)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
        }

        /// <summary>
        /// Performs a shallow copy of the filter
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SessionFilter Copy()
        {
            return null;
        }

        /// <summary>
        /// Gets or sets the current data types to filter on, if this is not set
        /// or given as an empty set, all data types are included in the filter.
        /// </summary>
        public DataTypes DataTypes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        /// <summary>
        /// Gets or sets the current application modules to filter on, if this is not set
        /// or given as an empty set, all actions are included in the filter.
        /// </summary>
        public Module Module
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return null; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        /// <summary>
        /// Checks if this item is to be included as a note in this filter
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool IncludeItem(Action item)
        {
            return true;
        }

        /// <summary>
        /// Gets or sets the parent of the filter
        /// </summary>
        internal Sessions Parent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return null; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }
    }
}
