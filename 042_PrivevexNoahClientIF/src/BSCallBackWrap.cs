/*
 * Forwards each IBSCallBack call unchanged to the wrapped callback. It derives from
 * MarshalByRefObject, so a remote caller reaches this process through a proxy instead of getting a
 * serialized copy.
 */
using System;

namespace Privevex.Noah.ClientIF
{
    internal class BSCallBackWrap : MarshalByRefObject, IBSCallBack
    {
        private IBSCallBack CBFct;

        public BSCallBackWrap(IBSCallBack cb)
        {
            CBFct = cb;
        }

        public bool Login(out int UserID)
        {
            return CBFct.Login(out UserID);
        }

        public bool SetPatientIDByInfo(int[] PatientIDs, out int PatientID)
        {
            return CBFct.SetPatientIDByInfo(PatientIDs, out PatientID);
        }

        public bool GetPatientIDsByInfo(Object PatientInfo, out int[] PatientID)
        {
            return CBFct.GetPatientIDsByInfo(PatientInfo, out PatientID);
        }

        /// <summary>
        /// Null means no lease, so the remoting runtime never expires this object while the server
        /// still holds a reference to it.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
