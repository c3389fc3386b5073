using System;
using System.Collections.Generic;
using Privevex.Noah.ClientIF;

namespace Privevex.Noah.Modules
{
    /// <summary>
    /// The module's connection in the NOAH client (ModuleConnect), made over the application
    /// connection Root holds.
    /// </summary>
    internal static class NCClientManager
    {
        private static ConnectedModule _connectedModule;

        /// <summary>
        /// The module connected last; null while none is.
        /// </summary>
        internal static ConnectedModule ConnectedModule
        {
            get { return _connectedModule; }
        }

        internal static NCRCode Connect(int moduleId, ICallbackHandler callback, bool connectAsPrintHandler, bool switchPatientWithoutDisconnect, out int moduleHandle, out object imc)
        {
            Root root = Global.Root;
            NCRCode code = root.NoahClientInstance.ModuleConnect(root.InstanceId, moduleId, connectAsPrintHandler, switchPatientWithoutDisconnect, out imc, out moduleHandle);
            _connectedModule = code == NCRCode.NCR_OK ? new ConnectedModule(root, moduleId, moduleHandle) : null;
            return code;
        }

        internal static void Disconnect()
        {
            ConnectedModule module = _connectedModule;
            _connectedModule = null;
            if (module != null)
            {
                module.Root.NoahClientInstance.ModuleDisconnect(module.Root.InstanceId, module.Handle);
            }
        }
    }

    /// <summary>
    /// A module running in the NOAH client: its calls for patients and actions go through the
    /// application connection with the module's handle.
    /// </summary>
    internal sealed class ConnectedModule
    {
        internal readonly Root Root;
        internal readonly int ModuleId;
        internal readonly int Handle;
        internal readonly ActiveUsers UserCollection = new ActiveUsers();
        internal readonly UnboundActionList _noahUnboundActionCollectionReference;
        private UnboundActions _unboundActions;

        internal ConnectedModule(Root root, int moduleId, int handle)
        {
            Root = root;
            ModuleId = moduleId;
            Handle = handle;
            _noahUnboundActionCollectionReference = new UnboundActionList(this);
        }

        private INoahClient Client
        {
            get { return Root.NoahClientInstance; }
        }

        /// <summary>
        /// The client names the module of an unbound action by its module id (manufacturer 0).
        /// </summary>
        internal ModuleConfiguration ModuleConfiguration
        {
            get { return new ModuleConfiguration(0, ModuleId); }
        }

        /// <summary>
        /// The unbound actions in NOAH, read from the client when first asked after connecting or an unbound-action event.
        /// </summary>
        internal UnboundActions UnboundActions
        {
            get
            {
                if (_unboundActions == null)
                {
                    UnboundActions actions = new UnboundActions();
                    actions.UpdateAllowed = true;
                    foreach (IUnBoundAction action in Client.GetUnBoundActions(Root.InstanceId) ?? new List<IUnBoundAction>())
                    {
                        actions.InternalAdd(new UnboundAction(action, actions));
                    }
                    actions.UpdateAllowed = false;
                    _unboundActions = actions;
                }
                return _unboundActions;
            }
        }

        /// <summary>
        /// The unbound actions are read again when next asked.
        /// </summary>
        internal void FlushUnboundActions()
        {
            _unboundActions = null;
        }

        internal ClientIF.SwitchPatientRes SetPatientByInfo(int service, int room, int pid, out NCRCode code, out int patientId, out int lockedByUserId)
        {
            return Client.SetPatientByInfo(Root.InstanceId, service, room, pid, out code, out patientId, out lockedByUserId);
        }

        internal int[] GetPatientIDsByInfo(object patientInfo, out NCRCode code)
        {
            return Client.GetPatientIDsByInfo(Root.InstanceId, patientInfo, out code);
        }

        /// <summary>
        /// Stores each action in its session (one session for all, or one each); a session with id 0
        /// is the current one, made when there is none, and gets the id the client gives it. The
        /// actions are added to the collection with their new ids.
        /// </summary>
        internal int[] AddAction(Actions actions, Session[] sessions, Action[] items)
        {
            int[] ids = new int[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                Session session = sessions[sessions.Length == 1 ? 0 : i];
                Action item = items[i];
                int sessionId;
                ids[i] = Client.AddAction(Root.InstanceId, session == null ? 0 : session.Id, item.DataType.DataTypeCode, item.DataType.DataFormatStd,
                    item.Description, item.GetPublicData(), item.GetPrivateData(), item.ReferencedActions, item.Hidden, out sessionId);
                if (session != null)
                {
                    session.Id = sessionId;
                }
                item.Id = ids[i];
                item.ModuleId = ModuleId;
                item.CreateDate = item.LastModifiedDate = DateTime.Now;
                actions.InternalAdd(item);
            }
            return ids;
        }

        internal int[] AddActionEx(Actions actions, Session session, Action[] items)
        {
            return AddAction(actions, new Session[] { session }, items);
        }

        internal void DeleteActionCA(Actions actions, int[] sessionIds, int[] actionIds)
        {
            for (int i = 0; i < actionIds.Length; i++)
            {
                Client.DeleteAction(Root.InstanceId, sessionIds[i], actionIds[i]);
                Action item = actions.Get(actionIds[i], false);
                if (item != null)
                {
                    actions.InternalRemove(item);
                }
            }
        }

        /// <summary>
        /// The client's unbound actions as the collection writes them: Add makes a new one, RemoveAt
        /// marks the one at that index, Save deletes the marked ones.
        /// </summary>
        internal sealed class UnboundActionList
        {
            private readonly ConnectedModule _module;
            private readonly List<int> _removed = new List<int>();

            internal UnboundActionList(ConnectedModule module)
            {
                _module = module;
            }

            internal IUnBoundAction Add()
            {
                return _module.Client.AddUnBoundAction(_module.Root.InstanceId);
            }

            internal void RemoveAt(int index)
            {
                _removed.Add(_module.Client.GetUnBoundActions(_module.Root.InstanceId)[index].Number);
            }

            internal void Save()
            {
                foreach (int number in _removed)
                {
                    _module.Client.DeleteUnBoundAction(_module.Root.InstanceId, number);
                }
                _removed.Clear();
            }
        }

        /// <summary>
        /// The users the API holds; UpdateActiveUsers has it read them again.
        /// </summary>
        internal sealed class ActiveUsers
        {
            internal event System.Action Updated;

            internal void UpdateActiveUsers()
            {
                System.Action updated = Updated;
                if (updated != null)
                {
                    updated();
                }
            }
        }
    }

    /// <summary>
    /// The ids under which the client knows the connected module; CombinedModuleId packs them as
    /// manufacturer × 10000 + module.
    /// </summary>
    internal sealed class ModuleConfiguration
    {
        internal ModuleConfiguration(int manufacturerId, int moduleId)
        {
            ManufacturerId = manufacturerId;
            ModuleId = moduleId;
        }

        internal int ManufacturerId { get; private set; }
        internal int ModuleId { get; private set; }

        internal int CombinedModuleId
        {
            get { return 10000 * ManufacturerId + ModuleId; }
        }
    }
}
