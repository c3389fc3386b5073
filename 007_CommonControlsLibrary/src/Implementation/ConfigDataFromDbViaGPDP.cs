using NoahSystemCS_SharedLib;

namespace CommonControlsLibrary.Implementation
{
    /// <summary>
    /// Reads and writes one configuration blob, keyed by data type, user and locale, in the
    /// server's configuration table through the BusinessAPI data commands.
    /// </summary>
    public class ConfigDataFromDbViaGPDP
    {
        private readonly Privevex.Noah.BusinessAPI.BusinessAPI _businessApi;

        public ConfigDataFromDbViaGPDP(Privevex.Noah.BusinessAPI.BusinessAPI businessApi)
        {
            _businessApi = businessApi;
        }

        /// <summary>
        /// The stored blob; null when nothing is stored.
        /// </summary>
        public byte[] GetConfigData(string dataType, int userID, int localeID)
        {
            return Send(Noah4SystemCommandEnum.GetConfigurationData, new Noah4ConfigData { DataType = dataType, Key1 = userID, Key2 = localeID }) as byte[];
        }

        /// <summary>
        /// Stores the blob; returns the server's answer.
        /// </summary>
        public object PutConfigData(string dataType, int userID, int localeID, byte[] data)
        {
            return Send(Noah4SystemCommandEnum.PutConfigurationData, new Noah4ConfigData { DataType = dataType, Key1 = userID, Key2 = localeID, Data = data });
        }

        /// <summary>
        /// The answer replaces the command, or comes back as the command's Data.
        /// </summary>
        private object Send(Noah4SystemCommandEnum command, Noah4ConfigData data)
        {
            object obj = new Noah4SystemCommand { Command = command, Data = data };
            _businessApi.HandleNoahDataWrapper(ref obj);
            Noah4SystemCommand answer = obj as Noah4SystemCommand;
            return answer != null ? answer.Data : obj;
        }
    }
}
