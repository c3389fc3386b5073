/*
 * Carries records as six mutable objects, each implementing its own matching interface, so other
 * code can fill them and hand them on through that interface. Every property is a plain get and
 * set over its own private field, with no checks, conversion or side effects, so whatever a caller
 * assigns is returned unchanged. The classes hold no references to one another; records relate
 * only through int values such as ID, ActionID and OrderItemDetailsID, and nothing here checks
 * that those values match. A new object starts with the language defaults: 0 for int, false for
 * Boolean, null for string and byte[], Guid.Empty for Guid and DateTime.MinValue for DateTime.
 */
using System;

namespace NoahDatabaseCommon
{
    /// <summary>
    /// Two-value record made of an int ID and a byte array; with no constructor, these start as 0
    /// and null until a caller sets them.
    /// </summary>
    public class eTonaAddressMigrate : IeTonaAddressMigrate
    {
        int internal_variable_ID;   
        public int ID
        {
            get { return internal_variable_ID; }
            set { internal_variable_ID = value; }
        }
        /// <summary>
        /// The array is stored and returned by reference, not copied, so changing its elements
        /// through the getter, or through the array the caller passed in, changes what this object
        /// holds; assigning null keeps null.
        /// </summary>
        byte[] internal_variable_AddressBlob;   
        public byte[] AddressBlob
        {
            get { return internal_variable_AddressBlob; }
            set { internal_variable_AddressBlob = value; }
        }
    }
    /// <summary>
    /// Five fields, each set independently; UserID, ActionID and NotifType are plain ints with no
    /// range checks, so any value, negatives included, is accepted.
    /// </summary>
    public class eTonaNotificationMigrate : IeTonaNotificationMigrate
    {
        int internal_variable_ID;   
        public int ID
        {
            get { return internal_variable_ID; }
            set { internal_variable_ID = value; }
        }
        /// <summary>
        /// If never set, this reads as Guid.Empty, which cannot be told apart here from a caller
        /// assigning Guid.Empty on purpose.
        /// </summary>
        Guid internal_variable_DBGuid;   
        public Guid DBGuid
        {
            get { return internal_variable_DBGuid; }
            set { internal_variable_DBGuid = value; }
        }
        int internal_variable_UserID;   
        public int UserID
        {
            get { return internal_variable_UserID; }
            set { internal_variable_UserID = value; }
        }
        int internal_variable_ActionID;   
        public int ActionID
        {
            get { return internal_variable_ActionID; }
            set { internal_variable_ActionID = value; }
        }
        int internal_variable_NotifType;   
        public int NotifType
        {
            get { return internal_variable_NotifType; }
            set { internal_variable_NotifType = value; }
        }
    }
    /// <summary>
    /// Three strings plus an int ID; none is trimmed, validated or checked for format, so empty
    /// strings and null are stored exactly as given.
    /// </summary>
    public class eTonaOrderItemDetailMigrate : IeTonaOrderItemDetailMigrate
    {
        int internal_variable_ID;   
        public int ID
        {
            get { return internal_variable_ID; }
            set { internal_variable_ID = value; }
        }
        string internal_variable_ShippingService;   
        public string ShippingService
        {
            get { return internal_variable_ShippingService; }
            set { internal_variable_ShippingService = value; }
        }
        string internal_variable_TrackingNumber;   
        public string TrackingNumber
        {
            get { return internal_variable_TrackingNumber; }
            set { internal_variable_TrackingNumber = value; }
        }
        string internal_variable_URL;   
        public string URL
        {
            get { return internal_variable_URL; }
            set { internal_variable_URL = value; }
        }
    }
    /// <summary>
    /// Nine independent properties; the three Boolean flags are separate fields, so any combination
    /// is allowed, for example Acknowledged true while WaitingTransmit is also true, and no order
    /// between them is kept.
    /// </summary>
    public class eTonaStatusUpdateMigrate : IeTonaStatusUpdateMigrate
    {
        int internal_variable_ID;   
        public int ID
        {
            get { return internal_variable_ID; }
            set { internal_variable_ID = value; }
        }
        int internal_variable_ActionID;   
        public int ActionID
        {
            get { return internal_variable_ActionID; }
            set { internal_variable_ActionID = value; }
        }
        int internal_variable_ItemID;   
        public int ItemID
        {
            get { return internal_variable_ItemID; }
            set { internal_variable_ItemID = value; }
        }
        int internal_variable_Status;   
        public int Status
        {
            get { return internal_variable_Status; }
            set { internal_variable_Status = value; }
        }
        Boolean internal_variable_HighImportance;   
        public Boolean HighImportance
        {
            get { return internal_variable_HighImportance; }
            set { internal_variable_HighImportance = value; }
        }
        Boolean internal_variable_WaitingTransmit;   
        public Boolean WaitingTransmit
        {
            get { return internal_variable_WaitingTransmit; }
            set { internal_variable_WaitingTransmit = value; }
        }
        string internal_variable_Message;   
        public string Message
        {
            get { return internal_variable_Message; }
            set { internal_variable_Message = value; }
        }
        /// <summary>
        /// AcknowledgeID and Acknowledged are separate fields; setting one never updates the other,
        /// so an AcknowledgeID of 0 with Acknowledged true is a state this class accepts.
        /// </summary>
        int internal_variable_AcknowledgeID;   
        public int AcknowledgeID
        {
            get { return internal_variable_AcknowledgeID; }
            set { internal_variable_AcknowledgeID = value; }
        }
        Boolean internal_variable_Acknowledged;   
        public Boolean Acknowledged
        {
            get { return internal_variable_Acknowledged; }
            set { internal_variable_Acknowledged = value; }
        }
    }
    /// <summary>
    /// Largest record here, with nineteen properties; each has its own field, so setting State
    /// leaves Status alone, and setting Orphan does not clear or change ClientID.
    /// </summary>
    public class eTonaTransMigrate : IeTonaTransMigrate
    {
        int internal_variable_ID;   
        public int ID
        {
            get { return internal_variable_ID; }
            set { internal_variable_ID = value; }
        }
        int internal_variable_ActionID;   
        public int ActionID
        {
            get { return internal_variable_ActionID; }
            set { internal_variable_ActionID = value; }
        }
        int internal_variable_State;   
        public int State
        {
            get { return internal_variable_State; }
            set { internal_variable_State = value; }
        }
        int internal_variable_Status;   
        public int Status
        {
            get { return internal_variable_Status; }
            set { internal_variable_Status = value; }
        }
        string internal_variable_ManufacturerName;   
        public string ManufacturerName
        {
            get { return internal_variable_ManufacturerName; }
            set { internal_variable_ManufacturerName = value; }
        }
        int internal_variable_ClientID;   
        public int ClientID
        {
            get { return internal_variable_ClientID; }
            set { internal_variable_ClientID = value; }
        }
        Boolean internal_variable_Orphan;   
        public Boolean Orphan
        {
            get { return internal_variable_Orphan; }
            set { internal_variable_Orphan = value; }
        }
        string internal_variable_ClientFirstName;   
        public string ClientFirstName
        {
            get { return internal_variable_ClientFirstName; }
            set { internal_variable_ClientFirstName = value; }
        }
        string internal_variable_ClientLastName;   
        public string ClientLastName
        {
            get { return internal_variable_ClientLastName; }
            set { internal_variable_ClientLastName = value; }
        }
        int internal_variable_UserType;   
        public int UserType
        {
            get { return internal_variable_UserType; }
            set { internal_variable_UserType = value; }
        }
        string internal_variable_NoahUserName;   
        public string NoahUserName
        {
            get { return internal_variable_NoahUserName; }
            set { internal_variable_NoahUserName = value; }
        }
        int internal_variable_OrderType;   
        public int OrderType
        {
            get { return internal_variable_OrderType; }
            set { internal_variable_OrderType = value; }
        }
        string internal_variable_DataFile;   
        public string DataFile
        {
            get { return internal_variable_DataFile; }
            set { internal_variable_DataFile = value; }
        }
        /// <summary>
        /// Like AddressBlob, both address arrays are held by reference; if one array is assigned to
        /// both RecipientAdr and UpdatesAdr, a change to its elements shows through both
        /// properties.
        /// </summary>
        byte[] internal_variable_RecipientAdr;   
        public byte[] RecipientAdr
        {
            get { return internal_variable_RecipientAdr; }
            set { internal_variable_RecipientAdr = value; }
        }
        byte[] internal_variable_UpdatesAdr;   
        public byte[] UpdatesAdr
        {
            get { return internal_variable_UpdatesAdr; }
            set { internal_variable_UpdatesAdr = value; }
        }
        /// <summary>
        /// DateTime is a value type, so this reads as DateTime.MinValue until set; no Kind or time
        /// zone is applied, and the value comes back exactly as it was assigned.
        /// </summary>
        DateTime internal_variable_ClosedDate;   
        public DateTime ClosedDate
        {
            get { return internal_variable_ClosedDate; }
            set { internal_variable_ClosedDate = value; }
        }
        int internal_variable_CreatedByModuleID;   
        public int CreatedByModuleID
        {
            get { return internal_variable_CreatedByModuleID; }
            set { internal_variable_CreatedByModuleID = value; }
        }
        DateTime internal_variable_LastReceivedUpdate;   
        public DateTime LastReceivedUpdate
        {
            get { return internal_variable_LastReceivedUpdate; }
            set { internal_variable_LastReceivedUpdate = value; }
        }
        /// <summary>
        /// Only an int is held here, not an object; nothing checks that a record with this ID
        /// exists, and the default 0 looks the same as an explicit 0.
        /// </summary>
        int internal_variable_OrderItemDetailsID;   
        public int OrderItemDetailsID
        {
            get { return internal_variable_OrderItemDetailsID; }
            set { internal_variable_OrderItemDetailsID = value; }
        }
    }

    /// <summary>
    /// Ten independent properties; ID, ActionID, DataFile, LastReceivedUpdate and
    /// OrderItemDetailsID share names with eTonaTransMigrate, but no field or reference here links
    /// the two objects, so their values can differ freely.
    /// </summary>
    public class eTonaTransItemMigrate : IeTonaTransItemMigrate
    {
        int internal_variable_ID;   
        public int ID
        {
            get { return internal_variable_ID; }
            set { internal_variable_ID = value; }
        }
        int internal_variable_ActionID;   
        public int ActionID
        {
            get { return internal_variable_ActionID; }
            set { internal_variable_ActionID = value; }
        }
        /// <summary>
        /// TransactionID is a plain int; holding it keeps no transaction object alive, and an unset
        /// value reads as 0.
        /// </summary>
        int internal_variable_TransactionID;   
        public int TransactionID
        {
            get { return internal_variable_TransactionID; }
            set { internal_variable_TransactionID = value; }
        }
        int internal_variable_CurrentStatus;   
        public int CurrentStatus
        {
            get { return internal_variable_CurrentStatus; }
            set { internal_variable_CurrentStatus = value; }
        }
        int internal_variable_ItemType;   
        public int ItemType
        {
            get { return internal_variable_ItemType; }
            set { internal_variable_ItemType = value; }
        }
        /// <summary>
        /// FileName and FilePath are stored in separate fields and are never combined or checked
        /// against each other, so they can disagree, or both be null.
        /// </summary>
        string internal_variable_FileName;   
        public string FileName
        {
            get { return internal_variable_FileName; }
            set { internal_variable_FileName = value; }
        }
        string internal_variable_FilePath;   
        public string FilePath
        {
            get { return internal_variable_FilePath; }
            set { internal_variable_FilePath = value; }
        }
        string internal_variable_DataFile;   
        public string DataFile
        {
            get { return internal_variable_DataFile; }
            set { internal_variable_DataFile = value; }
        }
        DateTime internal_variable_LastReceivedUpdate;   
        public DateTime LastReceivedUpdate
        {
            get { return internal_variable_LastReceivedUpdate; }
            set { internal_variable_LastReceivedUpdate = value; }
        }
        int internal_variable_OrderItemDetailsID;   
        public int OrderItemDetailsID
        {
            get { return internal_variable_OrderItemDetailsID; }
            set { internal_variable_OrderItemDetailsID = value; }
        }
    }
}
