using System;
using System.Runtime.Remoting.Lifetime;
using System.Reflection;

using Privevex.Noah.ClientIF;

namespace Privevex.Noah.Modules
{
	/// <summary>
	/// Privevex.Noah.ClientIF.IMSCallBack template object
	/// </summary>
    internal class CallbackHandler : MarshalByRefObject, IMSCallBack
    {
        private readonly string _ens;
        private readonly string _lns;
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly ICallbackHandler _callback;

		public CallbackHandler(ICallbackHandler callback)
        {
            _callback = callback;
        }

        #region Methods

        /// <summary>
        /// Returning null gives this remoting object an unlimited lease, so the host's proxy to it
        /// does not expire.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// The module's answer; a module without a callback lets the host switch patient.
        /// </summary>
        public bool CanSwitchPatient()
        {
            bool result = _callback == null || _callback.CanSwitchPatient();

            return result;
        }

        /// <summary>
        /// The module's answer; a module without a callback accepts to disconnect.
        /// </summary>
        public bool AcceptToDisconnect()
        {
            bool result = _callback == null || _callback.AcceptToDisconnect();

            return result;
        }

        #endregion
    }
}
