/*
 * Calls RuntimeLoader.Bootstrapper.Initialize from a static constructor, so the first access to
 * ProtectionState triggers it; the instance constructor and EnsureInitialized have empty bodies.
 */
namespace Protection
{
    internal class ProtectionState
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static ProtectionState()
        {
            RuntimeLoader.Bootstrapper.Initialize();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ProtectionState()
        {
        }
        private static bool initialized;
        /// <summary>
        /// Calling this empty method still makes the static constructor run first.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void EnsureInitialized()
        {
        }
    }
}
