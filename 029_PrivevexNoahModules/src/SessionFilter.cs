using System;
using System.Linq;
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
            _dataTypes = null;
            _module = null;
            Apply();
        }

        /// <summary>
        /// Performs a shallow copy of the filter
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SessionFilter Copy()
        {
            return new SessionFilter { _dataTypes = _dataTypes, _module = _module };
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
                return _dataTypes;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _dataTypes = value;
                Apply();
            }
        }

        /// <summary>
        /// Gets or sets the current application modules to filter on, if this is not set
        /// or given as an empty set, all actions are included in the filter.
        /// </summary>
        public Module Module
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _module; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _module = value;
                Apply();
            }
        }

        /// <summary>
        /// Checks if this item is to be included as a note in this filter
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool IncludeItem(Action item)
        {
            return (_dataTypes == null || _dataTypes.Count == 0 || _dataTypes.Any(d => item.DataType != null && d.DataTypeCode == item.DataType.DataTypeCode))
                && (_module == null || item.ModuleId == _module.ModuleId);
        }

        private void Apply()
        {
            if (_parent != null)
                _parent.ApplyFilter(this);
        }

        /// <summary>
        /// Gets or sets the parent of the filter
        /// </summary>
        internal Sessions Parent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _parent; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _parent = value; }
        }
    }
}
