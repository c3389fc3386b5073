/*
 * Declares the partial ClientRoot's private state enums and a static accessor that fetches a
 * NoahClient once and caches it.
 */
using System;

namespace Privevex.Noah.ClientCore
{
    public partial class ClientRoot : MarshalByRefObject, NoahServerProxy.IServerEvents
    {
        private enum ObjectType { Simple, Patient, GenericList };
        private enum RootState { Normal, SwicthingPatient, ApplicationsMustDisconnect };
    }


    public class NoahClientSingleton
    {
        private static object locker = new object();

        ClientRoot m_Root;

        private static volatile NoahClient instance;

        private NoahClientSingleton()
        {
        }

        public static NoahClient Instance
        {
            get
            {
                Exception exc;
                // Only a null field triggers GetInstance, so a null result makes the next read try
                // again.
                if (instance == null)
                {
                    instance = NoahClient.GetInstance(out exc);

                }
                return instance;
            }
        }
    }
}
