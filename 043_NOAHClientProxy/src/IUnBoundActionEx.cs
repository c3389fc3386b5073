using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;


namespace NOAHClientProxy
{
    #region IUnboundAction interface and struct defintion

    [ComVisible(true), Guid("24753996-7932-49f5-B64F-999CD98EF8F6")]
    public interface IUnBoundActionEx
    {
        #region Properties
        /// <summary>
        /// Gets a date and time when this Unbound Action was created (database Creation time)
        /// </summary>
        /// <value>The create date.</value>
        System.DateTime CreateDate { get;}
        /// <summary>
        /// Gets an extended data format for this Action.
        /// </summary>
        /// <value>The data FMT ext.</value>
        ushort DataFmtExt { get;}
        /// <summary>
        /// Gets a data format standard for this Action.
        /// </summary>
        /// <value>The data FMT STD.</value>
        ushort DataFmtStd { get;}
        /// <summary>
        /// Gets the server-side, unique data type identifier for data in this 
        /// Action.
        /// </summary>
        /// <value>The type of the data.</value>
        ushort DataTypeCode { get;}

        /// <summary>
        /// Gets a user-supplied description for this Action.
        /// </summary>
        /// <value>The description.</value>
        string Description { get;}
        /// <summary>
        /// Gets the server-side, unique data type identifier for data in this 
        /// Action.
        /// </summary>
        /// <value>The type of the device.</value>
        ushort DeviceType { get;}
        /// <summary>
        /// Gets if this action should not be shown in the default Action List 
        /// views, for example. Retrieved Actions from the CNOAHClient.GetActions method(s) will 
        /// Have the ActionIsHidden flag cleared by default.
        /// </summary>
        /// <value>The hidden.</value>
        int Hidden { get;}

        /// <summary>
        /// Sets if this action should not be shown in the default Action List 
        /// views.
        /// </summary>
        /// <value> The value of the hidden parameter: true if it should be hidden, false if it should be shown.
        /// </value>
        /// <param name="cookie">Unique user permission.  Retrieved from CNOAHClient.GetCookie</param>
        /// <param name="newVal">The new val.</param>
        void PutHidden([MarshalAs(UnmanagedType.IUnknown)] object cookie, ushort newVal);
        /// <summary>
        /// Gets the unique ID this Action object manages.
        /// </summary>
        /// <value>The ID.</value>
        uint ID { get;}
        /// <summary>
        /// Gets a date and time when this Unbound Action was last modified 
        /// (database last updated time).
        /// </summary>
        /// <value>The last modified date.</value>
        System.DateTime LastModifiedDate { get;}
        /// <summary>
        /// Gets the module ID that owns this Action.  This may be an on-Client
        /// computer module or it may be the ID of the Device Manager module.
        /// </summary>
        /// <value>The module I dx.</value>
        int moduleIDx { get;}

        /// <summary>
        /// Sets an array of Action ID references for this Unbound Action.
        /// </summary>
        /// <param name="cookie">Unique user permission.  Retrieved from CNOAHClient.GetCookie</param>
        /// <param name="actionReferenceIDs">The action reference I ds.</param>
        void PutActionReferences([MarshalAs(UnmanagedType.IUnknown)] object cookie, 
            [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_I4)] Int32[] actionReferenceIDs);

        /// <summary>
        /// Sets the server-side, unique data type identifier for data in this 
        /// Action.
        /// </summary>
        /// <param name="cookie">Unique user permission.  Retrieved from CNOAHClient.GetCookie</param>
        /// <param name="Code">The code.</param>
        /// <param name="FormatStd">The format STD.</param>
        /// <param name="FormatExt">The format ext.</param>
        void PutDataType([MarshalAs(UnmanagedType.IUnknown)] object cookie, ushort Code, ushort FormatStd, ushort FormatExt);
        /// <summary>
        /// Sets an array of product ID references for this Unbound Action.
        /// </summary>
        /// <param name="cookie">Unique user permission.  Retrieved from CNOAHClient.GetCookie</param>
        /// <param name="productReferenceIDs">The product reference I ds.</param>
        void PutProductReferences([MarshalAs(UnmanagedType.IUnknown)] object cookie, 
            [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_I4)] Int32[] productReferenceIDs);

        /// <summary>
        /// Gets a date and time when this Unbound Action was removed (database 
        /// Deleted/Hidden time)
        /// </summary>
        /// <value>The removed.</value>
        int Removed { get;}

        /// <summary>
        /// Gets the user ID of the user who created this Unbound Action.
        /// </summary>
        /// <value>The user ID.</value>
        uint UserID { get;}

        /// <summary>
        /// Gets the (locale dependent) user initials of the specified 
        /// user ID.See IUser.UserInitials
        /// </summary>
        /// <value>The user initials.</value>
        string UserInitials { get;}

        /// <summary>
        /// Gets the date and time assigned to this Unbound Action
        /// </summary>
        /// <value>The action group.</value>
        System.DateTime actionGroup { get;}


        /// <summary>
        /// Gets the private data associated with this Unbound Action. (Actionee's 
        /// private data.)
        /// </summary>
        /// <param name="PrivateData">The private data.</param>
        void GetPrivateData([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)] out byte[] PrivateData);
        /// <summary>
        /// Gets the "Public Data" where this Action has been created or updated 
        /// by an Actionee.
        /// </summary>
        /// <param name="PublicData">The public data.</param>
        void GetPublicData([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)] out byte[] PublicData);
        /// <summary>
        /// Gets an array of Action IDs referenced by this Unbound Action.  These will be Action 
        /// IDs that this Unbound Action is directly referring to.
        /// </summary>
        /// <param name="actionArray">The action array.</param>
        void GetReferencedActionIDs([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_I4)] out Int32[] actionArray);
        /// <summary>
        /// Gets an array of product IDs referenced by this Unbound Action.
        /// </summary>
        /// <param name="ReferencedProductIDs">The referenced product I ds.</param>
        void GetReferencedProductIDs([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_I4)] out Int32[] ReferencedProductIDs);

        /// <summary>
        /// As an optimization, the Purge method will assume IUnboundAction.Remove has 
        /// already been called.  Therefore, it does not need to search for 
        /// any parent containers as Remove has done.  Instead it calls OnRemovingAction 
        /// for ONLY the container this action object was created for (the 
        /// slide that owns it).  After firing the event, it then deletes the 
        /// object from the datastore.
        /// </summary>
        /// <param name="cookie">Unique user permission.  Retrieved from CNOAHClient.GetCookie</param>
        void Purge([MarshalAs(UnmanagedType.IUnknown)] object cookie);

        /// <summary>
        /// Sets a new date and time assigned to this Unbound Action.
        /// </summary>
        /// <param name="cookie">Unique user permission.  Retrieved from NOAH</param>
        /// <param name="vaDate">The va date.</param>
        void PutActionGroup([MarshalAs(UnmanagedType.IUnknown)] object cookie, DateTime vaDate);

        /// <summary>
        /// Sets the user-supplied description for this Unbound Action.
        /// </summary>
        /// <param name="cookie">Unique user permission.  Retrieved from NOAH.</param>
        /// <param name="Val">The val.</param>
        void PutDescription([MarshalAs(UnmanagedType.IUnknown)] object cookie, string Val);

        /// <summary>
        /// Sets the server-side, unique data type identifier for data in this 
        /// Unbound Action.
        /// </summary>
        /// <param name="cookie">Unique user permission.  Retrieved from NOAH.</param>
        /// <param name="Val">The val.</param>
        void PutDeviceType([MarshalAs(UnmanagedType.IUnknown)] object cookie, ushort Val);

        /// <summary>
        /// Sets if this action should not be shown in the default Action List 
        /// views.
        /// </summary>
        /// <param name="cookie">Unique user permission.  Retrieved from NOAH.</param>
        /// <param name="Val">The val.</param>
        void PutHidden([MarshalAs(UnmanagedType.IUnknown)] object cookie, int Val);

        /// <summary>
        /// Sets the private data associated with this Unbound Action. (Actionee's 
        /// private data.)
        /// </summary>
        /// <param name="cookie">Unique user permission.  Retrieved from NOAH.</param>
        /// <param name="vaPrivateData">The va private data.</param>
        void PutPrivateData(
              [MarshalAs(UnmanagedType.IUnknown)] object cookie
            , [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)] byte[] vaPrivateData);

        /// <summary>
        /// Sets the  "Public Data" where this Unbound Action has been created 
        /// or updated by an Actionee.
        /// </summary>
        /// <param name="cookie">Unique user permission.  Retrieved from NOAH.</param>
        /// <param name="vaPublicData">The va public data.</param>
        void PutPublicData(
              [MarshalAs(UnmanagedType.IUnknown)] object cookie
            , [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)] byte[] vaPublicData);

        /// <summary>
        /// Removes the specified action.  This is similar to the corresponding 
        /// IPatientExam method we get this from.
        /// </summary>
        /// <param name="cookie">Unique user permission.  Retrieved from NOAH.</param>
        void Remove([MarshalAs(UnmanagedType.IUnknown)] object cookie);

        /// <summary>
        /// Restores the specified UnboundAction.  This method is similar to the corresponding 
        /// IAction
        /// method we get this from.
        /// </summary>
        /// <param name="cookie">Unique user permission.  Retrieved from NOAH.</param>
        void Restore([MarshalAs(UnmanagedType.IUnknown)] object cookie);

        /// <summary>
        /// Updates the specified UnboundAction within the database.  This method is similar to 
        /// the corresponding IUnboundAction method we get this from.
        /// </summary>
        /// <param name="cookie">Unique user permission.  Retrieved from NOAH.</param>
        /// <param name="Description">The description.</param>
        /// <param name="DeviceType">Type of the device.</param>
        /// <param name="moduleID">The module ID.</param>
        /// <param name="PublicData">The public data.</param>
        /// <param name="PrivateData">The private data.</param>
        /// <param name="actionIDs">The action I ds.</param>
        /// <param name="productIDs">The product I ds.</param>
        /// <param name="actionGroup">The action group.</param>
        void Update([MarshalAs(UnmanagedType.IUnknown)] object cookie, 
                    string Description, 
                    UInt16 DeviceType, 
                    UInt32 moduleID,
                    [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)] byte[] PublicData,
                    [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)] byte[] PrivateData,
                    [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_I4)] Int32[] actionIDs,
                    [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_I4)] Int32[] productIDs,
                    System.DateTime actionGroup 
                    
        );
        #endregion
    }
    #endregion
}
