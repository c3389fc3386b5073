using AutoMapper;
using Privevex.Noah.NoahServerRESTModel;
using Privevex.Noah.Util;
using NoahDataObjects;
using System;
using System.Web;

namespace Privevex.Noah.NoahServerRESTApi
{
    public static class AutoMapperConfig
    {
        private static bool initialized = false;
        private static readonly Object initializedLock = new Object();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void RegisterMappings()
        {
            AutoMapper.Mapper.Initialize(cfg =>
            {
                #region MobileCnf
                cfg.CreateMap<NoahDataObjects.MobileCnf, NoahServerRESTModel.MobileCnf>().
                    ForMember(opt => opt.VersionSopImports, o => o.MapFrom(rn => HelperMethodsCore.Misc.ByteArrayToString(rn.VersionSopImports)));

                cfg.CreateMap<NoahServerRESTModel.MobileCnf, NoahDataObjects.MobileCnf>().
                    ForMember(opt => opt.VersionSopImportsString, o => o.MapFrom(rn => rn.VersionSopImports));
                #endregion

                #region HIPAALogRecord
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
                cfg.CreateMap<NoahDataObjects.Patient, NoahServerRESTModel.Patient>().
                    ForMember(opt => opt.active, o => o.MapFrom(rn => MapToRESTActivePatient(rn.Active))).
                    ForMember(opt => opt.DateOfBirth, o => o.MapFrom(rn => ICM.NoahRESTDateTime((rn.DateOfBirthStamp == null) ? "" : (rn.DateOfBirthStamp.Type == NoahDataObjects.DateTimeStamp.dtposType.Exact) ? (rn.DateOfBirthStamp.Date.HasValue) ? rn.DateOfBirthStamp.Date.Value.ToShortDateString() : null : (rn.DateOfBirthStamp.Type == NoahDataObjects.DateTimeStamp.dtposType.Special) ? HelperMethodsCore.Misc.PBDateTimeSpecialString(rn.DateOfBirthStamp.SpecialCode + "") : null, "d")));

                cfg.CreateMap<NoahServerRESTModel.Patient, NoahDataObjects.Patient>().
                    ForMember(opt => opt.Active, o => o.MapFrom(rn => MapFromRESTActivePatient(rn.active))).
                    ForMember(opt => opt.DateOfBirth, o => o.MapFrom(rn => HelperMethodsCore.Misc.PBDateTimeString(rn.DateOfBirth)));
                #endregion
            });
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static Int16 MapFromRESTActivePatient(bool active)
        {
            return (Int16)(active ? 0 : 1);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool MapToRESTActivePatient(Int16 active)
        {
            return active == 0;
        }
    }
}
