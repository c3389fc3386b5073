using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Configuration;
using System.Runtime.CompilerServices;
namespace NoahWebIntegration
{
    /// <summary>
    /// One shared instance handles calls one at a time, so a slow call delays every other client.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = System.ServiceModel.ConcurrencyMode.Single, InstanceContextMode = System.ServiceModel.InstanceContextMode.Single, ReleaseServiceInstanceOnTransactionComplete = true)]
    public class NoahServiceHost : ServiceHost
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NoahServiceHost()
        {
        }

        /// <summary>
        /// The constructor body is empty, so singletonInstance is not stored and Instance does not
        /// return it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NoahServiceHost(object singletonInstance, params Uri[] baseAddresses)
        {
        }

        public object Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Always null, so callers cannot get the hosted singleton back from this property.
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void ApplyConfiguration()
        {
        }
    }
}
