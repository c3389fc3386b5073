using System;
using CommonControlsLibrary.Implementation;
using Privevex.Noah.BusinessAPI;

namespace BusinessSystemControlsLibrary.Implementation
{
    /// <summary>
    ///     Used to save the neverShowmeAgain state in the database.
    /// </summary>
    public class NeverShowMeAgainPromptConfiguration
    {
        /// <summary>
        ///     The data type
        /// </summary>
        private const string DATA_TYPE = "MRPP";

        /// <summary>
        ///     The configuration data from database via GPDP
        /// </summary>
        private readonly ConfigDataFromDbViaGPDP _configDataFromDbViaGPDP;

        /// <summary>
        /// The locale is always 0, so the flag is stored per user and is the same for every
        /// language.
        /// </summary>
        private readonly int _localeID;
        private readonly int _userID;


        /// <summary>
        ///     Initializes a new instance of the <see cref="NeverShowMeAgainPromptConfiguration" /> class.
        ///     Initilize config and configDataFromDbViaGPDP
        /// </summary>
        /// <param name="businessServer">The business server.</param>
        /// <param name="userID">The user identifier.</param>
        public NeverShowMeAgainPromptConfiguration(BusinessAPI businessServer, int userID)
        {
            // Any failure building the database access is logged and rethrown to the caller.
            try
            {
                _configDataFromDbViaGPDP = new ConfigDataFromDbViaGPDP(businessServer);
                _userID = userID;
                _localeID = 0;
            }
            catch (Exception ex)
            {
                log4net.l.log.Error("BusinessSystemControlsLibrary.Implementation.NeverShowMeAgainPromptConfiguration.ctor() " + ex);
                throw;
            }
        }

        /// <summary>
        ///     Loads the neverShowmeAgain state from the database.
        /// </summary>
        public bool GetConfigData()
        {
            try
            {
                // No stored data means false. Otherwise only the first byte is read, and any
                // nonzero value gives true. An empty array makes BitConverter throw, and that
                // exception is logged and rethrown.
                byte[] data = _configDataFromDbViaGPDP.GetConfigData(DATA_TYPE, _userID, _localeID);
                bool dataResult = false;
                if (data != null)
                {

                    dataResult = BitConverter.ToBoolean(data, 0);
                }
                return dataResult;
            }
            catch (Exception ex)
            {
                log4net.l.log.Error("BusinessSystemControlsLibrary.Implementation.NeverShowMeAgainPromptConfiguration.GetConfigData() " + ex);
                throw;
            }
        }

        /// <summary>
        ///     Saves the config data.
        /// </summary>
        public object SaveConfigData(bool data)
        {
            try
            {
                // The byte form written here must stay readable by GetConfigData, which reads only
                // the first byte as a boolean.
                var byteData = ObjectConverter.ConvertToByeArray(data);
                // Returns whatever PutConfigData returns, without checking it.
                return _configDataFromDbViaGPDP.PutConfigData(DATA_TYPE, _userID, _localeID, byteData);
            }
            catch (Exception ex)
            {
                log4net.l.log.Error("BusinessSystemControlsLibrary.Implementation.NeverShowMeAgainPromptConfiguration.SaveConfigData() " + ex);
                throw;
            }
        }
    }
}
