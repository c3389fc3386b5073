using Privevex.Noah.ClientIF;
using NoahSystemCS_SharedLib;
using System;

namespace Privevex.Noah.NoahAPI
{
    public class NoahAPI
    {

        private int InstanceID;
        private ClientIF.NoahClientConnect NCConnect;
        private ClientIF.INoahClient NoahClient;

        public void NoahExtensionConnect(NoahEventDelegate EventDel, string ServerName, int? ServerTCPPort)
        {
            NCEventDelegate ed = null;
            if (EventDel != null)
                ed = delegate(INCEventArgs ea) { EventDel(new EventArgs { NoahEvent = new NoahEvent(ea) }); };

            NCConnect = new ClientIF.NoahClientConnect();
            NoahClient = NCConnect.Connect(ed, ServerName, ServerTCPPort, NoahAppType.USER4, null, null, null, 0, out InstanceID);
        }

        public void Disconnect()
        {
            if (NoahClient != null)
                NCConnect.Disconnect(InstanceID);
            NoahClient = null;
        }


        public bool StartsGUI()
        {
            return NoahClient.StartNoahGUI(InstanceID);
        }


        /// <summary>
        /// Makes the patient with this back-end id the current one; returns its id, or -1.
        /// </summary>
        public int SetPatientByInfo(string bespid)
        {
            int id = GetPatientIdFromBespid(bespid);
            if (id == -1)
                return -1;

            int lockedByUserID;
            return NoahClient.SetCurrentPatientID(InstanceID, id, out lockedByUserID) == SwitchPatientRes.Success ? id : -1;
        }

        /// <summary>
        /// The back-end ids of the patients with this name (empty when there is none).
        /// </summary>
        public string[] GetPatientByFirstLastName(string firstname, string lastname)
        {
            int[] ids = GetPatientIdsFromFirstLastName(firstname, lastname);
            if (ids == null)
                return new string[0];
            return Array.ConvertAll(ids, id => GetNoah4Patient(id)?.BackEndSystemPatientId);
        }

        private int GetPatientIdFromBespid(string bespid)
        {
            object id = DatabaseCommandHandler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetPatientIdByBackEndSystemPatientId, Data = bespid });
            return id is int && (int)id > 0 ? (int)id : -1;
        }

        private int[] GetPatientIdsFromFirstLastName(string firstName, string lastName)
        {
            return DatabaseCommandHandler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetPatientIdsByPatientFirstLastName, Data = new string[] { firstName, lastName } }) as int[];
        }



        /// <summary>
        /// Get a Noah patient class given an id 
        /// </summary>
        /// <param name="id">Noah Patient Id</param>
        /// <returns>Noah Patient Class</returns>
        private Noah4Patient GetNoah4Patient(int id)
        {

            Noah4Patient currentPatient;

            // The connection must be made before this call, or it throws
            // NullReferenceException. The id is passed to the server unchecked.
            currentPatient = DatabaseCommandHandler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetPatient, Data = id }) as Noah4Patient;

            return currentPatient;
        }



        private object DatabaseCommandHandler(object cmd)
        {
            object retValue = cmd;
            NoahClient.HandleNoahDataWrapper(InstanceID, ref retValue);
            return retValue;
        }

    }

}
