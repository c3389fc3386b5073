/*
 * Implements IManufacturerDataAccess over the BusinessAPI manufacturer data store. Each call
 * fetches the manufacturer object for the given ID, then saves, reads or deletes the entry under
 * Key. A failed save or delete is reported to the user in a message box, not thrown, and a failed
 * read returns null. User initials come from the constructor's argument or, without one, from the
 * logged-in user.
 */
using System;
using System.Windows;
using Privevex.Noah;
using Privevex.Noah.InternalComponents;
using Privevex.Noah.BusinessAPI;
using ManufacturerData = Privevex.Noah.BusinessAPI.ManufacturerData;

namespace BusinessSystemPrintLibrary
{
    public class PrintManufacturerDataAccess : IManufacturerDataAccess
    {
        private BusinessAPI _businessApi;
        private string _userInitials;

        #region Constructors
        /// <summary>
        /// With this constructor, the initials are taken from the current user on each call.
        /// </summary>
        public PrintManufacturerDataAccess(BusinessAPI businessApi)
        {
            _businessApi = businessApi;
        }

        /// <summary>
        /// Reads and writes the data of another user, the one with these initials (the signature of
        /// an action's creator).
        /// </summary>
        public PrintManufacturerDataAccess(BusinessAPI businessApi, string userInitials)
            : this(businessApi)
        {
            _userInitials = userInitials;
        }
        #endregion Constructors

        #region IManufacturerDataAccess Members

        public void PutData(int ManufacturerID, string Key, byte[] Configuration)
        {
            ManufacturerData factoryData = (ManufacturerData)_businessApi.GetManufacturerFactory(ManufacturerID);
            // A result that converts to false counts as failure and shows an error box; the method
            // returns either way.
            if (Convert.ToBoolean(factoryData.SaveManufacturerData(1, 1, Key, Configuration)) == false)
            {
                CustomMessageBox.Show("Insert failed for customizeddata in manufacturer!", PrintConfiguration.GetString("Error"), MessageBoxButton.OK, MessageBoxImage.Error);
            }

        }

        public byte[] GetData(int ManufacturerID, string Key)
        {
            ManufacturerData factoryData = (ManufacturerData)_businessApi.GetManufacturerFactory(ManufacturerID);

            int returnValue = factoryData.GetManufacturerData(1, 1, Key);

            // Only a result of 1 returns the data, cast to a byte array; every other result gives
            // null.
            if (returnValue == 1)
            {
                return (byte[])factoryData.Data;
            }
            else
            {
                return null;
            }

        }

        public void DeleteData(int ManufacturerID, string Key)
        {
            ManufacturerData factoryData = (ManufacturerData)_businessApi.GetManufacturerFactory(ManufacturerID);
            // Only a result of -1 counts as failure; other results pass silently.
            if (factoryData.DeleteManufacturerData(1, 1, Key) == -1)
            {
                CustomMessageBox.Show("Delete failed for customizeddata in manufacturer!", PrintConfiguration.GetString("Error"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #endregion IManufacturerDataAccess Members

        #region IManufacturerDataAccess Members
        /// <summary>
        /// The initials given to the constructor, else those of the logged-in user (empty without
        /// one): print settings and signatures are kept per user.
        /// </summary>
        string IManufacturerDataAccess.GetCurrentUserInitials()
        {
            // Null means no initials were given. An empty string passed to the constructor is
            // returned as it is.
            if (_userInitials != null)
            {
                return _userInitials;
            }
            NoahClientUser user = _businessApi.CurrentUser;
            return user == null ? string.Empty : user.Initials;
        }
        #endregion
    }
}
