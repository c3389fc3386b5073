/*
 * Extends BasicObject with an action's owner (ID, initials, GUID), module ID, description, device
 * and data type and format codes, last-modified date, removed and hidden flags, version number and
 * GUIDs.
 */
using System;

namespace Privevex.Noah.NoahServerRESTModel
{
    public class UnBoundAction : BasicObject
    {
        public int UserID { get; set; }
        public string UserInitials { get; set; }
        public int ModuleID { get; set; }
        public string Description { get; set; }
        public short DeviceType { get; set; }
        public short DataTypeCode { get; set; }
        public short DataFmtStd { get; set; }
        public short DataFmtExt { get; set; }
        public DateTime LastModifiedDate { get; set; }
        public bool Removed { get; set; }
        public bool Hidden { get; set; }
        public DateTime ActionGroup { get; set; }
        public int VersionNo { get; set; }
        public Guid ActionGUID { get; set; }
        public Guid UserGUID { get; set; }
        /// <summary>
        /// Nullable, unlike ActionGUID and UserGUID, so an action may carry no group GUID.
        /// </summary>
        public Guid? ActionGroupGUID { get; set; }
    }
}
