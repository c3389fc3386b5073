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
        /// Always answers true, so the host may switch patient at any time.
        /// </summary>
        public bool CanSwitchPatient()
        {
            bool result = true;

            return result;
        }

        /// <summary>
        /// Always answers true, so a disconnect request is never refused here.
        /// </summary>
        public bool AcceptToDisconnect()
        {
            bool result = true;

            return result;
        }

        #endregion
    }
}
