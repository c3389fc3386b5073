using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace NOAHClientProxy
{
    /// <summary>
    /// This interface is COM-visible with a fixed Guid, so its members must keep their order and
    /// new members go at the end. PutUserSetup changes only the in-memory user object. The setup
    /// reaches the database only when the object is passed to IClient.ApplyUser, so a PutUserSetup
    /// without that call is lost. Setup data is kept per module ID and travels as a SAFEARRAY of
    /// VT_UI1 bytes. Refresh takes the cookie as an IUnknown COM reference.
    /// </summary>
    [ComVisible(true), Guid("DC3DBDE8-F033-43c9-B348-00B8117E6F83")]
    public interface IUserEx
    {
        #region Properties
        /// <summary>
        /// Gets the (locale dependent) user initials of the user.This set is the same as the initials for CLIA purposes.
        /// </summary>
        /// <value>The user initials.</value>
        string UserInitials { get;}

        /// <summary>
        /// Gets the name of the user.
        /// </summary>
        /// <value>The name of the user.</value>
        string UserName { get;}
        /// <summary>
        /// Gets the unique ID for this user.
        /// </summary>
        /// <value>The ID.</value>
        int ID { get; }

        #endregion
        #region Methods
        /// <summary>
        /// Gets the user setup for the specified module from the user object.
        /// </summary>
        /// <param name="ModuleID">The module ID.</param>
        /// <param name="userSetup">The user setup.</param>
        void GetUserSetup(int ModuleID,
            [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)] out byte[] userSetup);

        /// <summary>
        /// Puts the user setup data into the user object.  This does not save it 
        /// to the database.  
        /// Use IClient.ApplyUser to put the user object.
        /// </summary>
        /// <param name="ModuleID">The module ID.</param>
        /// <param name="newUserSetupVal">The new user setup val.</param>
        void PutUserSetup(int ModuleID,
            [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)] byte[] newUserSetupVal);

        /// <summary>
        /// Refreshes the specified cookie.
        /// </summary>
        /// <param name="cookie">Unique user permission.  Retrieved from CNOAHClient.GetCookie</param>
        void Refresh([MarshalAs(UnmanagedType.IUnknown)] object cookie);

        #endregion

    }

}
