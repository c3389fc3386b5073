/*
 * Passes a client's engine configuration request to the configuration database of the shared
 * NoahEngineDataManager. When the request is a configuration write, it then queues a
 * ConfigurationChanged event for every connection through NoahDataManagerIF.NotifyAll. IsWrite
 * decides which commands count as writes.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Contexts;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Services;
using System.Runtime.CompilerServices;

using log4net;
using log4net.Config;

using NoahServerLib;

namespace NoahServerCore
{

    public class NoahEngineDataManagerIF : ManagerIF, INoahEngineDataManager
    {
        private NoahEngineDataManager noahEngineDataManager;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public                      NoahEngineDataManagerIF ( INoahClient noahClient, NoahEngineDataManager noahEngineDataManager )
            : base(noahClient)
        {
            this.noahEngineDataManager = noahEngineDataManager;
        }

        /// <summary>
        /// The object is passed by ref, so the caller may get back a replaced object. A command
        /// that writes configuration is announced to every client unless it asks to skip that.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleNoahEngineDataObject(ref Object noahEngineDataObject)
        {
            // Taken before the call, because the ref call may replace noahEngineDataObject. The as
            // cast gives null for any other object, which then never raises an event.
            var command = noahEngineDataObject as NoahSystemCS_SharedLib.Noah4EngineCommand;
            noahEngineDataManager.NoahCfgDatabase.HandleNoahEngineDataObject(ref noahEngineDataObject);

            if (command != null && !command.SkipSendEvent && IsWrite(command.Command))
            {
                // Reached only when the handler returns without throwing; Param4 carries the
                // command's numeric value.
                NoahDataManagerIF.NotifyAll(new NotifyEventArgs(EventType.ConfigurationChanged) { Param4 = (int)command.Command });
            }
        }

        /// <summary>
        /// These seven commands count as writes; every other command returns false and raises no
        /// event.
        /// </summary>
        private static bool IsWrite(NoahSystemCS_SharedLib.Noah4EngineCommandEnum command)
        {
            switch (command)
            {
                case NoahSystemCS_SharedLib.Noah4EngineCommandEnum.DeleteConfigurationData:
                case NoahSystemCS_SharedLib.Noah4EngineCommandEnum.DeleteConfigurationDatabyScope:
                case NoahSystemCS_SharedLib.Noah4EngineCommandEnum.PutConfigurationData:
                case NoahSystemCS_SharedLib.Noah4EngineCommandEnum.PutConfigurationDataByPropertyValue:
                case NoahSystemCS_SharedLib.Noah4EngineCommandEnum.DeleteConfigurationById:
                case NoahSystemCS_SharedLib.Noah4EngineCommandEnum.UpdateConfigurrationDataById:
                case NoahSystemCS_SharedLib.Noah4EngineCommandEnum.PutConfigurationdataByScope:
                    return true;
                default:
                    return false;
            }
        }
    }
}
