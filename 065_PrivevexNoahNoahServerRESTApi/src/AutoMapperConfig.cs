/*
 * Builds the one AutoMapper configuration that converts between the server's data objects and the
 * REST model types sent to and received from web clients. WebApiConfig.Register calls
 * RegisterMappings during startup. A lock and flag ensure the static Mapper is configured only
 * once. Most type pairs map by matching member names. The explicit ForMember rules cover renamed
 * members, a byte array shown as a string, the patient birthday text and the patient active flag,
 * which is stored inverted as an Int16 and converted by the two private helpers.
 */
using AutoMapper;
using Privevex.Noah.NoahServerRESTModel;
using Privevex.Noah.Util;
using NoahDataObjects;
using System;

namespace Privevex.Noah.NoahServerRESTApi
{
    public static class AutoMapperConfig
    {
        /// <summary>
        /// Set by the first caller to reach the lock and never reset, so every later call in the
        /// process returns without touching the mapper.
        /// </summary>
        private static bool initialized = false;
        /// <summary>
        /// Private, so only code in this class can lock on it.
        /// </summary>
        private static readonly Object initializedLock = new Object();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void RegisterMappings()
        {
            // AutoMapper's static mapper takes one configuration a process; a second REST host
            // started in the same process keeps it.
            lock (initializedLock)
            {
                // The check and the set happen under one lock, so of two concurrent callers
                // exactly one goes on to call Initialize.
                if (initialized)
                {
                    return;
                }
                initialized = true;
            }

            // Initialize runs outside the lock; every CreateMap below is declared on the
            // configuration expression passed to this lambda.
            AutoMapper.Mapper.Initialize(cfg =>
            {
                #region MobileCnf
                // Outgoing direction: the VersionSopImports byte array is replaced by the text
                // ByteArrayToString returns for it.
                cfg.CreateMap<NoahDataObjects.MobileCnf, NoahServerRESTModel.MobileCnf>().
                    ForMember(opt => opt.VersionSopImports, o => o.MapFrom(rn => HelperMethodsCore.Misc.ByteArrayToString(rn.VersionSopImports)));

                // Incoming direction: the REST text goes into VersionSopImportsString, and Ignore
                // stops AutoMapper from filling the byte array VersionSopImports by name from that
                // same text.
                cfg.CreateMap<NoahServerRESTModel.MobileCnf, NoahDataObjects.MobileCnf>().
                    ForMember(opt => opt.VersionSopImportsString, o => o.MapFrom(rn => rn.VersionSopImports)).
                    ForMember(opt => opt.VersionSopImports, o => o.Ignore());
                #endregion

                #region HIPAALogRecord
                // The REST log record uses lower-case member names, so the three differing members
                // are paired by hand in both directions; the other members map by name.
                cfg.CreateMap<HIPAALogRecord, NoahDataObjects.HIPAALogRec>().
                  ForMember(opt => opt.UserID, o => o.MapFrom(rn => rn.userid)).
                  ForMember(opt => opt.Computer, o => o.MapFrom(rn => rn.computer)).
                  ForMember(opt => opt.Association, o => o.MapFrom(rn => rn.association));

                cfg.CreateMap<NoahDataObjects.HIPAALogRec, HIPAALogRecord>().
                  ForMember(opt => opt.userid, o => o.MapFrom(rn => rn.UserID)).
                  ForMember(opt => opt.computer, o => o.MapFrom(rn => rn.Computer)).
                  ForMember(opt => opt.association, o => o.MapFrom(rn => rn.Association));
                #endregion

                #region Patient
                // Patient to REST: patientID, midInit and sex are renamed, and the Int16 Active
                // value becomes a bool through MapToRESTActivePatient. For BirthDate, a null
                // birthday gives an empty string. An Exact stamp gives its date as
                // ToShortDateString text, or null when it has no date. A Special stamp gives
                // PBDateTimeSpecialString of its SpecialCode, made text by adding an empty string.
                // Any other type gives null. The chosen value then goes to ICM.NoahRESTDateTime
                // with the "d" format.
                cfg.CreateMap<NoahDataObjects.Patient, NoahServerRESTModel.Patient>().
                    ForMember(opt => opt.ID, o => o.MapFrom(rn => rn.patientID)).
                    ForMember(opt => opt.MiddleName, o => o.MapFrom(rn => rn.midInit)).
                    ForMember(opt => opt.Gender, o => o.MapFrom(rn => rn.sex)).
                    ForMember(opt => opt.ActivePatient, o => o.MapFrom(rn => MapToRESTActivePatient(rn.Active))).
                    ForMember(opt => opt.BirthDate, o => o.MapFrom(rn => ICM.NoahRESTDateTime((rn.birthday == null) ? "" : (rn.birthday.Type == NoahDataObjects.DateTimeStamp.dtposType.Exact) ? (rn.birthday.Date.HasValue) ? rn.birthday.Date.Value.ToShortDateString() : null : (rn.birthday.Type == NoahDataObjects.DateTimeStamp.dtposType.Special) ? HelperMethodsCore.Misc.PBDateTimeSpecialString(rn.birthday.SpecialCode + "") : null, "d")));

                // REST to patient reverses the same renames, turns ActivePatient back into an
                // Int16 through MapFromRESTActivePatient, and fills birthday with what
                // PBDateTimeString returns for the BirthDate value.
                cfg.CreateMap<NoahServerRESTModel.Patient, NoahDataObjects.Patient>().
                    ForMember(opt => opt.patientID, o => o.MapFrom(rn => rn.ID)).
                    ForMember(opt => opt.midInit, o => o.MapFrom(rn => rn.MiddleName)).
                    ForMember(opt => opt.sex, o => o.MapFrom(rn => rn.Gender)).
                    ForMember(opt => opt.Active, o => o.MapFrom(rn => MapFromRESTActivePatient(rn.ActivePatient))).
                    ForMember(opt => opt.birthday, o => o.MapFrom(rn => HelperMethodsCore.Misc.PBDateTimeString(rn.BirthDate)));
                #endregion

                #region Sessions, actions, users and setups
                // These pairs map one way, from server object to REST model, and rely only on
                // members with the same names.
                cfg.CreateMap<NoahDataObjects.Session, NoahServerRESTModel.Session>();
                cfg.CreateMap<NoahDataObjects.Action, NoahServerRESTModel.Action>();
                cfg.CreateMap<NoahDataObjects.UnBoundAction, NoahServerRESTModel.UnBoundAction>();
                // ReverseMap also registers the REST-to-server direction with the same name
                // matching.
                cfg.CreateMap<NoahDataObjects.FastView, NoahServerRESTModel.FastView>().ReverseMap();
                cfg.CreateMap<NoahDataObjects.PatientSetup, NoahServerRESTModel.PatientSetup>();
                // The one renamed user member: the server's Name fills the REST UserName.
                cfg.CreateMap<NoahDataObjects.User, NoahServerRESTModel.User>().
                    ForMember(opt => opt.UserName, o => o.MapFrom(rn => rn.Name));
                #endregion

                #region Server, global objects and mobile
                cfg.CreateMap<NoahServerLib.ServerVersion, NoahServerRESTModel.ServerVersion>();
                cfg.CreateMap<NoahServerLib.ServerProperties, NoahServerRESTModel.ServerProperties>();
                cfg.CreateMap<NoahServerLib.ConnectedClientInfo, NoahServerRESTModel.ConnectedClientInfo>();
                // The type names differ, which is allowed because AutoMapper matches members, not
                // type names.
                cfg.CreateMap<NoahServerLib.ClientRemotingCnf, NoahServerRESTModel.ClientRemotingConfig>();
                cfg.CreateMap<NoahDataObjects.LicenseInfo, NoahServerRESTModel.LicenseInfo>();
                cfg.CreateMap<NoahGlobalObjects.ActionCategory, NoahServerRESTModel.ActionCategory>();
                cfg.CreateMap<NoahGlobalObjects.ModuleCategory, NoahServerRESTModel.ModuleCategory>();
                cfg.CreateMap<NoahGlobalObjects.Protocol, NoahServerRESTModel.Protocol>();
                cfg.CreateMap<NoahGlobalObjects.DataType, NoahServerRESTModel.DataType>();
                cfg.CreateMap<NoahGlobalObjects.Manufacturer, NoahServerRESTModel.Manufacturer>();
                cfg.CreateMap<NoahDataObjects.ManufacturerSetup, NoahServerRESTModel.ManufacturerSetup>().ReverseMap();
                cfg.CreateMap<NoahDataObjects.DashboardAlert, NoahServerRESTModel.DashboardAlert>().ReverseMap();
                // Search options, accept state, data requirements and agreement acceptance map
                // only from the REST model to the server object.
                cfg.CreateMap<NoahServerRESTModel.DashboardAlertSearchOptions, NoahDataObjects.DashboardAlertSearchOptions>();
                cfg.CreateMap<NoahDataObjects.AppPermission, NoahServerRESTModel.Domain.AppPermission>().ReverseMap();
                cfg.CreateMap<NoahDataObjects.MobileApp, NoahServerRESTModel.MobileApp>();
                cfg.CreateMap<NoahServerRESTModel.AppAcceptState, NoahDataObjects.AppAcceptState>();
                cfg.CreateMap<NoahServerRESTModel.AppDataRequirements, NoahDataObjects.AppDataRequirements>();
                // The nested RequiredDataType needs its own pair so AutoMapper can convert values
                // of that type inside AppDataRequirements.
                cfg.CreateMap<NoahServerRESTModel.AppDataRequirements.RequiredDataType, NoahDataObjects.AppDataRequirements.RequiredDataType>();
                cfg.CreateMap<NoahServerLib.DataProcessingAgreement, NoahServerRESTModel.DataProcessingAgreement>().ReverseMap();
                cfg.CreateMap<NoahServerRESTModel.AcceptDataProcessingAgreement, NoahServerLib.AcceptDataProcessingAgreement>();
                #endregion
            });
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static Int16 MapFromRESTActivePatient(bool active)
        {
            // 0 is the stored value for active, so true gives 0 and false gives 1.
            return (Int16)(active ? 0 : 1);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool MapToRESTActivePatient(Int16 active)
        {
            // Only 0 counts as active, so a stored 1, or any other non-zero value such as 2, comes
            // out false; a stored 2 run through both helpers therefore comes back as 1.
            return active == 0;
        }
    }
}
