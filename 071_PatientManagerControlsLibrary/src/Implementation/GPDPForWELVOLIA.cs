using System;
using System.Collections.Generic;
using log4net;

namespace PatientManagerControlsLibrary.Implementation
{
    /// <summary>
    /// Asks the business layer, through system commands, whether the WELVOLIA module is on and whether
    /// patients are waiting to be resolved. Failures are logged and turned into false or null
    /// rather than thrown.
    /// </summary>
    public class GPDPForWELVOLIA
    {
        private Privevex.Noah.BusinessAPI.BusinessAPI _businessApi;
        private bool? _IsWELVOLIAEnabled;

        /// <summary>
        /// Throws when no business API was supplied. Every caller catches this and logs it, so a
        /// null API reads as "disabled".
        /// </summary>
        private object DatabaseCommandHandler(object cmd)
        {
            if(_businessApi != null)
            {
                object command = cmd;

                // The command goes in by ref and the handler replaces it with its result. That
                // result is returned and cast by the caller.
                _businessApi.HandleNoahDataWrapper(ref command);

                return command;
            }
            else
            {
                throw new ApplicationException("BusinessAPI object not set in GPDPForWELVOLIA");
            }
        }


        public GPDPForWELVOLIA(Privevex.Noah.BusinessAPI.BusinessAPI businessApi)
        {
            _businessApi = businessApi;
        }


        public bool IsWELVOLIAEnabled
        {
            get 
            {
                try
                {
                    // The first successful answer is cached for the object's lifetime.
                    // ResetIsWELVOLIAEnabled clears it so the next read queries the business layer
                    // again.
                    if (!_IsWELVOLIAEnabled.HasValue)
                    {
                        // A failed query or failed cast leaves the cache empty, so the next read
                        // tries again instead of keeping false.
                        _IsWELVOLIAEnabled = (bool)DatabaseCommandHandler(new NoahSystemCS_SharedLib.Noah4SystemCommand()
                        {
                            Command = NoahSystemCS_SharedLib.Noah4SystemCommandEnum.IsWELVOLIAEnabled,
                            SkipSendEvent = true,
                        });
                    }

                    return _IsWELVOLIAEnabled.Value;
                }
                catch (Exception e)
                {
                    ILog log = log4net.l.log;
                    log.Error("PatientManagerControlsLibrary.Implementation.GPDPForWELVOLIA.IsWELVOLIAEnabled: " + e);

                    return false;

                }
            }
        }

        public bool IsResolveNeeded
        {
            get
            {
                try
                {
                    // The resolve query is sent only when WELVOLIA is enabled. Its result is never
                    // cached and is fetched on every read.
                    if (IsWELVOLIAEnabled)
                    {
                        return (bool)DatabaseCommandHandler(new NoahSystemCS_SharedLib.Noah4SystemCommand()
                        {
                            Command = NoahSystemCS_SharedLib.Noah4SystemCommandEnum.IsResolveNeeded,
                            SkipSendEvent = true,
                        });
                    }
                    
                    return false;
                }
                catch(Exception e)
                {
                    ILog log = log4net.l.log;
                    log.Error("PatientManagerControlsLibrary.Implementation.GPDPForWELVOLIA.IsResolveNeeded: " + e);

                    return false;

                }
            }
        }

        public void ResetIsWELVOLIAEnabled()
        {
            _IsWELVOLIAEnabled = null;
        }

        /// <summary>
        /// Returns null on any failure, and also when the result is not that list type, because of
        /// the "as" cast. Callers must handle null separately from an empty list.
        /// </summary>
        public List<NoahSystemCS_SharedLib.Noah4WELVOLIAPatientActions> GetPatientToResolve()
        {
            try
            {
                return DatabaseCommandHandler(new NoahSystemCS_SharedLib.Noah4SystemCommand()
                {
                    Command = NoahSystemCS_SharedLib.Noah4SystemCommandEnum.GetPatientsToResolve,
                    SkipSendEvent = true,
                }) as List<NoahSystemCS_SharedLib.Noah4WELVOLIAPatientActions>;
            }
            catch (Exception e)
            {
                ILog log = log4net.l.log;
                log.Error("PatientManagerControlsLibrary.Implementation.GPDPForWELVOLIA.GetPatientToResolve(): " + e);

                return null;

            }
        }
    }
}
