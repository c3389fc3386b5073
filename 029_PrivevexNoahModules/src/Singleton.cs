using System.Runtime.CompilerServices;

namespace Privevex.Noah.Modules
{
    /// <summary>
    /// Encapsulates singleton pattern. Singleton object must have a parameterless constructor
    /// </summary>
    internal static class Singleton<T> where T : new()
    {
        /// <summary>
        /// Encapsulation of inner holder class to ensure thread safety.
        /// </summary>
        private class SingletonInternal
        {
            /// <summary>
            /// Holder of the singleton instance
            /// </summary>
            internal static readonly T instance = new T();
        }

        /// <summary>
        /// Gets the singleton instance to work with.
        /// </summary>
        public static T Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The CLR runs the nested type's initializer once, under its own lock, so
                // concurrent first reads all get the same instance without explicit locking.
                return SingletonInternal.instance;
            }
        }
    }
}
