using System;
using System.Windows;
using Privevex.Noah;
using Privevex.Noah.InternalComponents;
using Privevex.Noah.BusinessAPI;

namespace BusinessSystemPrintLibrary
{
    /// <summary>
    /// Adapts manufacturer data storage to IManufacturerDataAccess. Every call passes 1 and 1 as
    /// its first two arguments, and a failure is reported with a message box instead of an
    /// exception.
    /// </summary>
    public class PrintManufacturerDataAccess : IManufacturerDataAccess
    {
        private BusinessAPI _businessApi;

        #region Constructors
        public PrintManufacturerDataAccess(BusinessAPI businessApi)
        {
            _businessApi = businessApi;
        }
        #endregion Constructors

        #region IManufacturerDataAccess Members

        public void PutData(int ManufacturerID, string Key, byte[] Configuration)
        {
            ManufacturerData factoryData = (ManufacturerData)_businessApi.GetManufacturerFactory(ManufacturerID);
            // The result is converted to a boolean, so any non-zero value counts as success.
            if (Convert.ToBoolean(factoryData.SaveManufacturerData(1, 1, Key, Configuration)) == false)
            {
                Global.ShowMessageBox("Insert failed for customizeddata in manufacturer!", Translator.Translate(1033,"Error", 0), MessageBoxButton.OK, MessageBoxImage.Error);
            }

        }

        public byte[] GetData(int ManufacturerID, string Key)
        {
            ManufacturerData factoryData = (ManufacturerData)_businessApi.GetManufacturerFactory(ManufacturerID);

            // Only a return value of exactly 1 counts as found; any other value makes GetData
            // return null.
            int returnValue = factoryData.GetManufacturerData(1, 1, Key);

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
            // Only -1 is treated as a delete failure; any other return value passes silently.
            if (factoryData.DeleteManufacturerData(1, 1, Key) == -1)
            {
                Global.ShowMessageBox("Delete failed for customizeddata in manufacturer!", Translator.Translate(1033,"Error", 0), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #endregion IManufacturerDataAccess Members

        #region IManufacturerDataAccess Members
        /// <summary>
        /// This always returns an empty string, never actual initials.
        /// </summary>
        string IManufacturerDataAccess.GetCurrentUserInitials()
        {
            return string.Empty;
        }
        #endregion
    }
}
