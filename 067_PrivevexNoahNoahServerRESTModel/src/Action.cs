using System;

namespace Privevex.Noah.NoahServerRESTModel
{
    /// <summary>
    /// An action of a session; its data is read through the action's data route.
    /// </summary>
    public class Action
    {
        public int ActionId { get; set; }
        public int SessionId { get; set; }
        public int PatientId { get; set; }
        public int ModuleId { get; set; }
        public int UserId { get; set; }
        public int Opcode { get; set; }
        public DateTime ActionTime { get; set; }
        public DateTime ActionDate { get; set; }
        public string Name { get; set; }
        public short DeviceType { get; set; }
        public short DataFmtStd { get; set; }
        public short DataFmtExt { get; set; }
        public bool Deleted { get; set; }
        public bool Archived { get; set; }
    }

    /// <summary>
    /// The printable view of an action; Format: 0 unknown, 1 pdf, 2 rtf, 3 jpg, 4 flow document.
    /// </summary>
    public class FastView
    {
        public DateTime CreateDate { get; set; }
        public byte[] Data { get; set; }
        public int Format { get; set; }
        public DateTime LastModifiedDate { get; set; }
        public int Version { get; set; }
    }
}
