using System;

namespace NoahDataObjects
{
    /// <summary>
    /// An action of a session; the camel-case fields are the ones the database core reads into its
    /// change notifications. Not sealed: the client core casts its action interfaces to it.
    /// </summary>
    [Serializable]
    public class Action
    {
        public int actionId;
        public Guid actionGuid;
        public int sessionId;
        public int patientId;
        public int moduleId;
        public int userId;
        public int opcode;
        public DateTime actionTime;
        public DateTime actionDate;
        public string name;
        public short deviceType;
        public short dataFmtStd;
        public short dataFmtExt;
        public bool deleted;
        public bool hidden;
        public bool archived;
        public byte[] publicData;
        public byte[] privateData;
    }

    /// <summary>
    /// An action together with the patient it belongs to, as returned by the updated-actions query.
    /// </summary>
    [Serializable]
    public class ActionEx
    {
        public int PatientID { get; set; }
        public Action Action { get; set; }
    }

    /// <summary>
    /// Narrows the actions of a patient; a null member does not filter.
    /// </summary>
    [Serializable]
    public class ActionFilter
    {
        public DateTime? StartDateTime { get; set; }
        public DateTime? EndDateTime { get; set; }
        public int[] DataTypes { get; set; }
    }

    [Serializable]
    public class Session
    {
        public int Id { get; set; }
        public int PatientId { get; set; }
        public DateTime CreateDate { get; set; }
    }

    /// <summary>
    /// An action that belongs to no session.
    /// </summary>
    [Serializable]
    public class UnBoundAction
    {
        public int ID { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime LastModifiedDate { get; set; }
        public int UserID { get; set; }
        public string UserInitials { get; set; }
        public int ModuleID { get; set; }
        public string Description { get; set; }
        public short DeviceType { get; set; }
        public short DataTypeCode { get; set; }
        public short DataFmtStd { get; set; }
        public short DataFmtExt { get; set; }
        public bool Removed { get; set; }
        public bool Hidden { get; set; }
        public DateTime ActionGroup { get; set; }
        public int VersionNo { get; set; }
        public Guid ActionGUID { get; set; }
        public Guid UserGUID { get; set; }
        public Guid? ActionGroupGUID { get; set; }
    }
}
