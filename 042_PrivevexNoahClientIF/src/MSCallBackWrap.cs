/*
 * Passes the two IMSCallBack questions through to the wrapped callback. It uses a
 * MarshalByRefObject with an unlimited remoting lifetime, so the server can call back at any time.
 */
using System;

namespace Privevex.Noah.ClientIF
{
    internal class MSCallBackWrap : MarshalByRefObject, IMSCallBack
    {
        private IMSCallBack CBFct;

        public MSCallBackWrap(IMSCallBack cb)
        {
            CBFct = cb;
        }

        public bool CanSwitchPatient()
        {
            return CBFct.CanSwitchPatient();
        }

        public bool AcceptToDisconnect()
        {
            return CBFct.AcceptToDisconnect();
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
