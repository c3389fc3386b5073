/*
 * Keeps the shared UnboundActions collection in step with action events from NOAH. HandleRequest
 * opens the collection's UpdateAllowed gate, then loads the list, adds an action, swaps a changed
 * one for a fresh instance, or drops a deleted one. It always closes the gate again in the finally
 * block. Subscribers are told later through BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Privevex.Noah.ClientIF;

using log4net;

namespace Privevex.Noah.Modules
{
    /// <summary>
    /// Handles events of interest to the UnboundActions class. 
    /// Inverse dependency and communication with the help of a method Handle(bool INCEventargs).
    /// </summary>
    internal class UnboundActionManager : IChain
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private UnboundActions _unboundActions;
        
        public UnboundActions UnboundActions
        {
            get
            {
                return _unboundActions;
            }
        }

        /// <summary>
        /// Strips a deleted id from every action's reference list; for example [3, 7] becomes [7]
        /// when 3 is removed. The new array is written through the ReferencedActions setter, which
        /// takes it only where this module may edit that action.
        /// </summary>
        public void UpdateAllUnboundActionReferences(int removedUnboundActionId)
        {
            foreach (UnboundAction action in UnboundActions)
            {
                List<int> actions = new List<int>(action.ReferencedActions);
                if (actions.Contains(removedUnboundActionId))
                {
                    actions.Remove(removedUnboundActionId);
                    action.ReferencedActions = actions.ToArray();
                }
            }
        }

        /// <summary>
        /// Saves and restores UpdateAllowed around Update, so a caller that already had the gate
        /// open keeps it open.
        /// </summary>
        public void UpdateUnboundActionsInstance()
        {
            var prevAction = UnboundActions.UpdateAllowed;

            UnboundActions.UpdateAllowed = true;
            
            UnboundActions.Update();
            
            UnboundActions.UpdateAllowed = prevAction;
        }

		bool IChain.HandleRequest(INCEventArgs args)
		{
		    try
		    {
				IUnBoundAction noahObject = args.NoahObject as IUnBoundAction;
				// An event about any other kind of NOAH object is answered with true and not
				// touched.
				if (noahObject == null) return true;

                // InternalAdd and InternalRemove do nothing unless this flag is set.
                UnboundActions.UpdateAllowed = true;

			    int addedUnboundActionId;
				
                switch (args.NoahEvent)
				{
					case NCEvents.nceLoadUnboundActionList:
						UnboundActions.Update();
                        break;
					case NCEvents.nceAddUnboundAction:
						UnboundActions.InternalAdd(new UnboundAction(noahObject, UnboundActions));
	                    addedUnboundActionId = noahObject.Number;

                        Module.GetInstance().GarbageCollector.CheckNewItem(UnboundActions[addedUnboundActionId]);

                        // The added action is looked up again by id when the notification runs, so
                        // a subscriber may get null if it is gone by then.
                        UnboundActions.BeginInvoke(() =>
							                       UnboundActions.SubscribersNotifyOnNewItem(UnboundActions.SingleOrDefault(cp => cp.Id == addedUnboundActionId)));
						break;
					case NCEvents.nceChangedUnboundAction:
						var changedUnboundAction = UnboundActions.SingleOrDefault(cp => cp.Id == noahObject.Number);
						if (changedUnboundAction == null) return true;
						// A changed action is not updated in place: the old instance is removed
						// and a new one is built from the host object.
						UnboundActions.InternalRemove(changedUnboundAction);
						UnboundActions.InternalAdd(new UnboundAction(noahObject, UnboundActions));
						addedUnboundActionId = noahObject.Number;
                        Module.GetInstance().GarbageCollector.CheckNewItem(UnboundActions[addedUnboundActionId]);
                        UnboundActions.BeginInvoke(() =>
							                       UnboundActions.SubscribersNotifyOnModifiedItem(UnboundActions.SingleOrDefault(cp => cp.Id == addedUnboundActionId)));
                        break;
				    case NCEvents.nceDeletedUnboundAction:
				        var removedUnboundAction = UnboundActions.SingleOrDefault(cp => cp.Id == noahObject.Number);
						if (removedUnboundAction == null) return true;
						addedUnboundActionId = noahObject.Number;
						
						// References to the deleted id are cleared before it leaves the
						// collection.
						if (Module.GetInstance().EnableGarbageCollection)
						{
						    UpdateAllUnboundActionReferences(addedUnboundActionId);
						}

						UnboundActions.InternalRemove(removedUnboundAction);
						// The removed instance is captured here, because a lookup by id after
						// InternalRemove would find nothing.
						UnboundActions.BeginInvoke(() =>
                                                   UnboundActions.SubscribersNotifyOnRemovedItem(removedUnboundAction));
						break;
				}

				return false;
			}
			#region catch
			catch (Exception exc)
			{
				log.ErrorFormat("Handling NOAH message failed - {0}", args.NoahEvent);
				log.Warn("Exception", exc);
				// Failures are logged and answered with true rather than thrown.
				return true;
			}
			#endregion
			finally
			{
				UnboundActions.UpdateAllowed = false;
			}
		}
    }
}
