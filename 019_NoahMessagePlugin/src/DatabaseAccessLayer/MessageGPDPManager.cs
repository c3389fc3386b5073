/*
 * Turns message database operations into command objects run by the business API. Each public
 * method builds a Noah4SystemCommand and passes it to DatabaseCommandHandler. That method hands
 * the command by reference to HandleNoahDataWrapper and returns whatever object the API leaves in
 * that reference.
 */
using System.Collections.Generic;
using Privevex.Noah.BusinessAPI;
using NoahSystemCS_SharedLib;
using log4net;

namespace NoahMessagePlugin.DatabaseAccessLayer
{
    public class MessageGPDPManager
    {
        #region Private Filed
        
        private BusinessAPI _businessApi= new BusinessAPI();
        
        #endregion
        public MessageGPDPManager(BusinessAPI businessApi)
        {
            _businessApi = businessApi;
        }


        public List<Noah4Message> GetAllMessages()
        {
            var obj = new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetAllMessages };
            return DatabaseCommandHandler(obj) as List<Noah4Message>;
        }

        public void DeleteMessage(int id)
        {
            Noah4SystemCommand cmd = new Noah4SystemCommand { Command = Noah4SystemCommandEnum.DeleteMessage, Data = id, SkipSendEvent = false };
            DatabaseCommandHandler(cmd);
        }
                
        /// <summary>
        /// With no API this returns null, so GetAllMessages then yields null; the as cast also
        /// yields null for any result of another type.
        /// </summary>
        private object DatabaseCommandHandler(object cmd)
        {
            if (_businessApi != null)
            {
                var noahCmd = cmd;
                _businessApi.HandleNoahDataWrapper(ref noahCmd);
                return noahCmd;
            }
            return null;
        }
    }
}
