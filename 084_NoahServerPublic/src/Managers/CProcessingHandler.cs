using System;

namespace NoahServerPublic.Managers
{
    /// <summary>
    /// Carries one message (a server lock notice, a service-app event, ...) to the clients it is
    /// sent to.
    /// </summary>
    [Serializable]
    public class CProcessingHandler<T>
    {
        public CProcessingHandler(T data)
        {
            Data = data;
        }

        public T Data { get; private set; }
    }
}
