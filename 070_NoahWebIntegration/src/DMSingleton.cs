/*
 * A class that only its own code can construct, with a static Instance property, a volatile static
 * instance field and a public field holding a Dispatcher.
 */
using System.Runtime.CompilerServices;
namespace NoahWebIntegration
{
    public class DMSingleton
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DMSingleton()
        {
        }

        public static DMSingleton Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        public Dispatcher m_Dispatcher;
        private static volatile DMSingleton instance;
    }
}
