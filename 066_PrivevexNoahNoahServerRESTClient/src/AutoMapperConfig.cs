using AutoMapper;
using NoahDataObjects;
using System;
using RESTModel = Privevex.Noah.NoahServerRESTModel;

namespace Privevex.Noah.NoahServerRESTClient
{
    /// <summary>
    /// The client's side of the server's mappings (065 AutoMapperConfig): the REST model's objects
    /// the server answers with become the data objects the client's callers take, and back.
    /// </summary>
    internal static class AutoMapperConfig
    {
        private static bool initialized = false;
        private static readonly Object initializedLock = new Object();

        // AutoMapper's static mapper takes one configuration a process.
        internal static void RegisterMappings()
        {
            lock (initializedLock)
            {
                if (initialized)
                {
                    return;
                }
                initialized = true;
            }

            Mapper.Initialize(cfg =>
            {
                #region Patient
                cfg.CreateMap<RESTModel.NoahDataObjects.Patient, Patient>().
                    ForMember(opt => opt.patientID, o => o.MapFrom(rn => rn.ID)).
                    ForMember(opt => opt.midInit, o => o.MapFrom(rn => rn.MiddleName)).
                    ForMember(opt => opt.sex, o => o.MapFrom(rn => rn.Gender)).
                    ForMember(opt => opt.Active, o => o.MapFrom(rn => (short)(rn.ActivePatient ? 0 : 1))).
                    ForMember(opt => opt.birthday, o => o.MapFrom(rn => rn.BirthDate == DateTime.MinValue ? null : new DateTimeStamp { Type = DateTimeStamp.dtposType.Exact, Date = rn.BirthDate }));

                cfg.CreateMap<Patient, RESTModel.NoahDataObjects.Patient>().
                    ForMember(opt => opt.ID, o => o.MapFrom(rn => rn.patientID)).
                    ForMember(opt => opt.MiddleName, o => o.MapFrom(rn => rn.midInit)).
                    ForMember(opt => opt.Gender, o => o.MapFrom(rn => rn.sex)).
                    ForMember(opt => opt.ActivePatient, o => o.MapFrom(rn => rn.Active == 0)).
                    ForMember(opt => opt.BirthDate, o => o.MapFrom(rn => rn.birthday != null && rn.birthday.Type == DateTimeStamp.dtposType.Exact && rn.birthday.Date.HasValue ? rn.birthday.Date.Value : DateTime.MinValue));
                #endregion

                #region Sessions, actions, users and setups
                cfg.CreateMap<RESTModel.Session, Session>();
                cfg.CreateMap<RESTModel.NoahDataObjects.Action, NoahDataObjects.Action>().ReverseMap();
                cfg.CreateMap<RESTModel.NoahDataObjects.UnBoundAction, UnBoundAction>().ReverseMap();
                cfg.CreateMap<RESTModel.NoahDataObjects.FastView, FastView>().ReverseMap();
                cfg.CreateMap<RESTModel.PatientSetup, PatientSetup>();
                cfg.CreateMap<RESTModel.NoahDataObjects.User, User>().
                    ForMember(opt => opt.Name, o => o.MapFrom(rn => rn.UserName));
                #endregion

                #region HIPAALogRecord
                cfg.CreateMap<RESTModel.HIPAALogRecord, HIPAALogRec>().
                    ForMember(opt => opt.UserID, o => o.MapFrom(rn => rn.userid)).
                    ForMember(opt => opt.Computer, o => o.MapFrom(rn => rn.computer)).
                    ForMember(opt => opt.Association, o => o.MapFrom(rn => rn.association));

                cfg.CreateMap<HIPAALogRec, RESTModel.NoahDataObjects.HIPAALogRec>().
                    ForMember(opt => opt.userid, o => o.MapFrom(rn => rn.UserID)).
                    ForMember(opt => opt.computer, o => o.MapFrom(rn => rn.Computer)).
                    ForMember(opt => opt.association, o => o.MapFrom(rn => rn.Association));
                #endregion

                #region Server, global objects and mobile
                cfg.CreateMap<RESTModel.ServerVersion, NoahServerLib.ServerVersion>();
                cfg.CreateMap<RESTModel.ServerProperties, NoahServerLib.ServerProperties>();
                cfg.CreateMap<RESTModel.NoahDataObjects.LicenseInfo, LicenseInfo>();
                cfg.CreateMap<RESTModel.NoahGlobalFiles, NoahServerProxy.NoahGlobalFiles>();
                cfg.CreateMap<RESTModel.ActionCategory, NoahGlobalObjects.ActionCategory>();
                cfg.CreateMap<RESTModel.ModuleCategory, NoahGlobalObjects.ModuleCategory>();
                cfg.CreateMap<RESTModel.Protocol, NoahGlobalObjects.Protocol>();
                cfg.CreateMap<RESTModel.DataType, NoahGlobalObjects.DataType>();
                cfg.CreateMap<RESTModel.Manufacturer, NoahGlobalObjects.Manufacturer>();
                cfg.CreateMap<RESTModel.NoahDataObjects.DataProcessingAgreement, NoahServerLib.DataProcessingAgreement>().ReverseMap();
                cfg.CreateMap<NoahServerLib.AcceptDataProcessingAgreement, RESTModel.NoahDataObjects.AcceptDataProcessingAgreement>();
                cfg.CreateMap<RESTModel.ManufacturerSetup, ManufacturerSetup>().ReverseMap();
                cfg.CreateMap<RESTModel.ConnectedClientInfo, NoahServerLib.ConnectedClientInfo>();
                cfg.CreateMap<AppPermission, RESTModel.Domain.AppPermission>();
                cfg.CreateMap<MobileCnf, RESTModel.MobileCnf>().
                    ForMember(opt => opt.VersionSopImports, o => o.MapFrom(rn => rn.VersionSopImportsString));
                cfg.CreateMap<DashboardAlert, RESTModel.DashboardAlert>();
                cfg.CreateMap<DashboardAlertSearchOptions, RESTModel.DashboardAlertSearchOptions>();
                cfg.CreateMap<AppAcceptState, RESTModel.AppAcceptState>();
                cfg.CreateMap<AppDataRequirements, RESTModel.AppDataRequirements>();
                cfg.CreateMap<AppDataRequirements.RequiredDataType, RESTModel.AppDataRequirements.RequiredDataType>();
                #endregion
            });
        }
    }
}
