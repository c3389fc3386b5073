using System;

namespace Velnelin.Cloud.App.Public.Model
{
    public class ActionPublicDataContent { }

    public class ManufacturerBase { }

    public class PatientIdentificationBase
    {
        public string Identification { get; set; }
    }

    public class PatientSetupBase
    {
        public int ModuleId { get; set; }
        public byte[] Setup { get; set; }
    }

    /// <summary>
    /// A patient's data as the Noah database keeps it; the birthday is exact (BirthdayDate) or one of
    /// Noah's special date codes.
    /// </summary>
    public class PatientBase
    {
        public int PatientType { get; set; }
        public string FirstName { get; set; }
        public string MidInit { get; set; }
        public string LastName { get; set; }
        public string Title { get; set; }
        public int BirthdayType { get; set; }
        public DateTime? BirthdayDate { get; set; }
        public int BirthdaySpecialCode { get; set; }
        public short Sex { get; set; }
        public bool? CanBeHearingAid { get; set; }
        public bool? CanBeTinnitusMaskerDevice { get; set; }
        public short Active { get; set; }
        public int ModuleId { get; set; }
        public int UserId { get; set; }
    }

    /// <summary>
    /// An action's public part; its private data is kept apart.
    /// </summary>
    public class ActionBase
    {
        public int LegacySessionId { get; set; }
        public int LegacyPatientId { get; set; }
        public int ModuleId { get; set; }
        public int UserId { get; set; }
        public DateTime ActionTime { get; set; }
        public DateTime ActionDate { get; set; }
        public string Name { get; set; }
        public short DeviceType { get; set; }
        public short DataTypeCode { get; set; }
        public short DataFmtStd { get; set; }
        public short DataFmtExt { get; set; }
        public bool Deleted { get; set; }
        public bool Archived { get; set; }
        public byte[] PublicData { get; set; }
    }

    public class AppPermissionBase
    {
        public string Name { get; set; }
        public int Type { get; set; }
        public bool Required { get; set; }
        public bool Default { get; set; }
        public bool ReadOnly { get; set; }
        public int MinLength { get; set; }
        public int MaxLength { get; set; }
    }

    public class ActivityLogBase
    {
        public DateTime Date { get; set; }
        public string UserID { get; set; }
        public string Computer { get; set; }
        public string PatientNo { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string Activity { get; set; }
        public string Version { get; set; }
        public string Notes { get; set; }
        public string Association { get; set; }
    }

    /// <summary>
    /// A value stored under a name for the tenant, a patient or a user.
    /// </summary>
    public class MetadataBase
    {
        public string Name { get; set; }
        public byte[] Value { get; set; }
    }
}
