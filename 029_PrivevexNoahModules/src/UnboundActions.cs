using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Privevex.Noah.ClientIF;

using log4net;

namespace Privevex.Noah.Modules
{
    /// <summary>
    /// Represents a collection of UnboundAction objects.
    /// </summary>
    public sealed class UnboundActions : NoahSortedObjectCollection<UnboundAction>
    {
        private readonly string _ens;
        private readonly string _lns;
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// While set, InternalAdd and InternalRemove change the collection.
        /// </summary>
        internal bool UpdateAllowed { get; set; }

        #region constructors
        
        /// <summary>
        /// Initialises a new instance of the UnboundActions class.
        /// </summary>
        public UnboundActions()
        {
        }

        /// <summary>  
        /// Initializes a new instance of the UnboundActions class clone based on a copying another instance of the UnboundActions class.  
        /// </summary>  
        /// <param name="clone">The UnboundActions to copy.</param>  
        internal UnboundActions(UnboundActions clone)
        {
            foreach (UnboundAction item in clone)
            {
                base.Add(new UnboundAction(item));
            }
        }
        #endregion

        /// <summary>
        /// Gets the UnboundAction object in the collection with the specified index.
        /// </summary>
        /// <param name="index">Index of the UnboundAction object to find.</param>
        /// <returns>The UnboundAction object with the specified index or null if not found.</returns>
        public UnboundAction this[int index]
        {
            get
            {
                // Looks up by action Id, not by position; returns null when no action has that Id.
                return this.FirstOrDefault(cp => cp.Id == index);
            }
        }

        /// <summary>
        /// Each check passes its condition to NoahException.TryThrowNoahException. The last check
        /// covers all required parts: empty arrays pass, but null arrays, an empty description or a
        /// missing module do not.
        /// </summary>
        static void CheckMandatoryProperties(UnboundAction item)
        {
            if (item.DataType == null)
            {
                NoahException.TryThrowNoahException(object.ReferenceEquals(item.DataType, null), NoahErrorDefInt.ncErrNoDataType);
            }

            if (item.Module == null)
            {
                NoahException.TryThrowNoahException(object.ReferenceEquals(item.Module, null), NoahErrorDefInt.ncErrIncompleteModule);
            }

            NoahException.TryThrowNoahException((object.ReferenceEquals(item, null) || string.IsNullOrEmpty(item.Description) || item.GetPrivateData() == null || item.Module == null || item.GetPublicData() == null || item.ReferencedActions == null || object.ReferenceEquals(item.DataType, null)), NoahErrorDefInt.ncErrInvalidParameter);
        }

        /// <summary>
        /// Adds the specified item to the UnboundActions collection.
        /// </summary>
        /// <param name="item">An UnboundAction object.</param>
        /// <exception cref="NoahException">Thrown if the action couldn't be added.</exception>
        public void Add(UnboundAction item)
        {
            // UpdateAllowed enables the final InternalAdd and is reset to false even when a step
            // fails.
            UpdateAllowed = true;
            try
            {
                CheckMandatoryProperties(item);

                var module = Module.GetInstance();

                // The client names this module itself as the one that may edit or remove it.
                var rawUnboundAction = module._noahUnboundActionCollectionReference.Add();
                rawUnboundAction.Description = item.Description;
                rawUnboundAction.DataTypeCode = item.DataType.DataTypeCode;
                rawUnboundAction.DataFmtStd = item.DataType.DataFormatStd;
                rawUnboundAction.DataFmtExt = item.DataType.DataFormatExt;
                rawUnboundAction.ActionGroup = item.ActionGroup;
                rawUnboundAction.DeviceType = item.DeviceType;
                rawUnboundAction.Hidden = item.Hidden;
                rawUnboundAction.SetPrivateData(item.GetPrivateData());
                rawUnboundAction.SetPublicData(item.GetPublicData());
                rawUnboundAction.SetReferencedActions(item.ReferencedActions);
                rawUnboundAction.Write();
                // Number and Index exist only after Write. The collection receives a new wrapper
                // around the host object, not the item passed in.
                item.Id = rawUnboundAction.Number;
                item.index = rawUnboundAction.Index;
                InternalAdd(new UnboundAction(rawUnboundAction, this));
            }
            finally
            {
                UpdateAllowed = false;
            }
        }
        
        internal void InternalAdd(UnboundAction item)
        {
            // Outside an update window this call does nothing.
            if (UpdateAllowed)
            {
                base.Add(item);
            }
        }

        UnboundAction GetItemByKey(int key)
        {
            return this[key];
        }

        UnboundActions GetReferencedUnboundActions(UnboundAction item)
        {
            var result = new UnboundActions();

            foreach (var action in this)
            {
                foreach (int actionId in action.ReferencedActions)
                {
                    if (item.Id == actionId)
                    {
                        result.Add(action);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// With exitOnFirstItem the list holds at most one action. Without it, an action that lists
        /// the id twice is added twice.
        /// </summary>
        List<UnboundAction> GetReferences(UnboundAction item, bool exitOnFirstItem)
        {
            var references = new List<UnboundAction>();

            foreach (var action in this)
            {
                foreach (int actionId in action.ReferencedActions)
                {
                    if (item.Id == actionId)
                    {
                        references.Add(action);

                        if (exitOnFirstItem)
                        {
                            return references;
                        }
                    }
                }
            }

            return references;
        }

        /// <summary>
        /// Removes all UnboundAction objects in the collection that has the specified index.
        /// </summary>
        /// <param name="index">Index of the UnboundAction object to find.</param>
        /// <exception cref="NoahException">Thrown if the action is locked.</exception>
        public void RemoveAt(int index)
        {
            // The argument is an action id, not a position.
            if (GetItemByKey(index) != null)
            {
                Remove(index);
            }
        }

        /// <summary>
        /// Removes all UnboundAction objects in the collection that has the specified index.
        /// </summary>
        /// <param name="actionId">Index of the UnboundAction object to find.</param>
        /// <exception cref="NoahException">Thrown if the action is locked.</exception>
        public void Remove(int actionId)
        {
            var module = Module.GetInstance();

            // Iterates a snapshot because InternalRemove changes the collection. A removable
            // action is deleted and saved on the host, and its local entry is left in place.
            // Otherwise only the local entry is dropped, and only while UpdateAllowed is set.
            foreach (UnboundAction item in this.ToArray())
            {
                if (item.Id == actionId)
                {
                    if (item.CanModuleRemoveAction())
                    {
                        module._noahUnboundActionCollectionReference.RemoveAt(item.index);
                        module._noahUnboundActionCollectionReference.Save();
                    }
                    else {
                        InternalRemove(item);
                    }
                }
            }
        }

        internal bool InternalRemove(UnboundAction item)
        {
            if (UpdateAllowed)
            {
                return base.Remove(item);
            }

            return false;
        }
    }
}
