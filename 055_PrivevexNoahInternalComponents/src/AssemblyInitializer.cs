/// <summary>
/// Runs Protection.RuntimeLoader.Bootstrapper.Initialize from its static constructor, before the
/// class is first used.
/// </summary>
internal class AssemblyInitializer
{
    static AssemblyInitializer()
    {
        Protection.RuntimeLoader.Bootstrapper.Initialize();
    }
}
