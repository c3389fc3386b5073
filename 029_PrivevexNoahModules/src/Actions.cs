/*
 * Keeps the sorted list of actions under one session and sends changes through the connected
 * module instead of editing the list directly. The public Add, AddEx, RemoveAt and Remove methods
 * check their input and then call NCClientManager.ConnectedModule with this collection and its
 * parent session. InternalAdd and InternalRemove are the paths that change the list itself.
 * Removal stays local only when the action is found here and its CanModuleRemoveAction reports
 * false.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics;

using Privevex.Noah.ClientIF;

namespace Privevex.Noah.Modules
{
    public sealed class Actions : NoahSortedObjectCollectionWithChain<Action, Session>
    {
        private readonly string _ens;
        private readonly string _lns;
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		#region Constructors and Destructor

        internal Actions()
            : base()
        {
        }

        internal Actions(Session parent)
            : base(parent)
        {
        }

        internal Actions(Actions clone)
            : base()
        {
			if (clone == null || clone.items == null)
            {
                throw new ArgumentNullException();
            }
        }

		#endregion

        #region Private Methods

		/// <summary>
		/// An action needs a data type and a description; its module is the one connected.
		/// </summary>
		private static void CheckMandatoryProperties(Action item)
        {
            // Each check hands TryThrowNoahException a condition that is true when the property is
            // missing, with its own error code: a DataType found null by ReferenceEquals (which
            // skips any overloaded ==) gives ncErrNoDataType, and a null or empty Description
            // gives ncErrInvalidParameter.
            NoahException.TryThrowNoahException(object.ReferenceEquals(item.DataType, null), NoahErrorDefInt.ncErrNoDataType);
            NoahException.TryThrowNoahException(string.IsNullOrEmpty(item.Description), NoahErrorDefInt.ncErrInvalidParameter);
        }
        #endregion

        #region Public Methods

        public int Add(Action item)
        {
            CheckMandatoryProperties(item);
			// The module gets one-element arrays for both the session and the action, and only the
			// first entry of the int array it returns goes back to the caller.
			return NCClientManager.ConnectedModule.AddAction(this, new Session[] { Parent }, new Action[] { item })[0];
        }

        internal void InternalAdd(Action item)
        {
            // The parent is set before the item is inserted, so the action already points at this
            // collection when it is sorted in. base.Add is needed because Add(Action) in this
            // class goes to the connected module, not to the list.
            item.Parent = this;
            base.Add(item);
        }

        /// <exception cref="ArgumentNullException">items is empty.</exception>
        /// <exception cref="ArgumentNullException">items' item is empty.</exception>
        public void Add(Action[] items)
        {
            // A null array or any null element throws, and every element is checked before the
            // module is called, so one bad action keeps the whole batch from reaching the module.
            if (items == null)
            {
                throw new ArgumentNullException();
            }
            int count = items.Length;
			for (int i = 0; i < count; i++)
			{
				if (items[i] == null)
				{
					throw new ArgumentNullException();
				}
				CheckMandatoryProperties(items[i]);
			}
			// The int array the module returns is not used here; AddEx is the overload that passes
			// it back.
			NCClientManager.ConnectedModule.AddAction(this, new Session[] { Parent }, items);
			// Trace runs on each action only after the module call has returned.
			for (int i = 0; i < count; i++)
			{
				items[i].Trace();
			}
        }

        public int[] AddEx(Action[] items)
        {
            if (items == null)
            {
                throw new ArgumentNullException();
            }
            int count = items.Length;
            for (int i = 0; i < count; i++)
            {
                if (items[i] == null)
                {
                    throw new ArgumentNullException();
                }
                CheckMandatoryProperties(items[i]);
            }
            // Unlike Add, the parent goes in as a single Session, not a one-element array, and the
            // module's result is returned unchanged.
            var result = NCClientManager.ConnectedModule.AddActionEx(this, (Session)this.Parent, items);
            return result;
        }

        private void GetParametersFromActionArray(Action[] actions, ref string[] descriptions, ref short[] deviceTypes, ref short[] dataFmtStds, ref short[] dataFmtExts, ref int[] moduleIds, ref short[] dataTypeCodes, ref byte[][] publicDatas, ref byte[][] privateDatas, ref FastView[] fastViews, ref int[][] refActionsids, ref bool[] hiddens, ref DateTime[] dateTime, ref int[] actionsIds, ref Guid?[] actionGroupGUIDs)
        {
            int actionsCount = actions.Length;

            descriptions = new string[actionsCount];
            deviceTypes = new short[actionsCount];
            dataFmtStds = new short[actionsCount];
            dataFmtExts = new short[actionsCount];
            moduleIds = new int[actionsCount];
            dataTypeCodes = new short[actionsCount];
            publicDatas = new byte[actionsCount][];
            privateDatas = new byte[actionsCount][];
            fastViews = new FastView[actionsCount];
            refActionsids = new int[actionsCount][];
            hiddens = new bool[actionsCount];
            dateTime = new DateTime[actionsCount];
            actionsIds = new int[actionsCount];
            actionGroupGUIDs = new Guid?[actionsCount];

            for (int i = 0; i < actionsCount; i++)
            {
                descriptions[i] = actions[i].Description;
                deviceTypes[i] = actions[i].DeviceType;
                dataFmtStds[i] = actions[i].DataType.DataFormatStd;
                dataFmtExts[i] = actions[i].DataType.DataFormatExt;
                moduleIds[i] = actions[i].Module.ModuleId;
                dataTypeCodes[i] = actions[i].DataType.DataTypeCode;
                publicDatas[i] = actions[i].GetPublicData();
                privateDatas[i] = actions[i].GetPrivateData();
                fastViews[i] = actions[i].GetFastView() == null ? FastView.Empty : actions[i].GetFastView();
                refActionsids[i] = new int[] { };
                hiddens[i] = actions[i].Hidden;
                dateTime[i] = actions[i].CreateDate;
                actionsIds[i] = actions[i].Id;
                actionGroupGUIDs[i] = actions[i].ActionGroupGUID;
            }
        }

        #region References

        private List<Action> GetReferences(Action item, bool exitOnFirstItem)
        {
			List<Action> returnList = new List<Action>();

            return returnList;
        }

        #endregion

        #endregion

        #region Remove Methods

        /// <summary>
        /// Remove Method
        /// </summary>
        /// <param name="index"></param>
        public void RemoveAt(int index)
        {
            // The index counts positions in the full sorted list, not in the filtered view that
            // enumeration yields. The action is then removed by its Id through Remove below.
            Remove(items[index].Id);
        }

        /// <summary>
        /// Remove a action by actionId
        /// </summary>
        /// <param name="actionId">Self ActionId</param>
        public void Remove(int actionId)
        {
            // An action another module made, or one another action references, only leaves this
            // collection.
            Action item = Get(actionId, false);
            // Get searches the full list. When the action is not found here, the module is still
            // asked to delete it by id.
            if (item != null && !item.CanModuleRemoveAction())
            {
                InternalRemove(item);
                return;
            }
            // Without a parent session, the module receives 0 as the session id.
            int sessionId = Parent != null ? Parent.Id : 0;
            NCClientManager.ConnectedModule.DeleteActionCA(this, new int[] { sessionId }, new int[] { actionId });
        }

        /// <summary>
        /// Returns false when the item was not in the list.
        /// </summary>
        internal bool InternalRemove(Action item)
        {
            // The action is gone from NOAH; it leaves this collection.
            return base.Remove(item);
        }
        #endregion
    }
}
