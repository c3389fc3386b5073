/*
 * Extends ServiceHost around one service object created beforehand. The second constructor hosts
 * that instance at the given base addresses, and Instance returns it through SingletonInstance.
 * ApplyConfiguration adds nothing to the base class.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Configuration;
using System.Runtime.CompilerServices;
namespace NoahWebIntegration
{
    [ServiceBehavior(ConcurrencyMode = System.ServiceModel.ConcurrencyMode.Single, InstanceContextMode = System.ServiceModel.InstanceContextMode.Single, ReleaseServiceInstanceOnTransactionComplete = true)]
    public class NoahServiceHost : ServiceHost
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NoahServiceHost()
        {
        }

        /// <summary>
        /// Hosts the one instance; without base addresses the endpoints come from the host program's
        /// configuration (system.serviceModel).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NoahServiceHost(object singletonInstance, params Uri[] baseAddresses) : base(singletonInstance, baseAddresses)
        {
        }

        public object Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Null when the host was built with the parameterless constructor, since no
                // instance was passed.
                return SingletonInstance;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void ApplyConfiguration()
        {
            base.ApplyConfiguration();
        }
    }
}
