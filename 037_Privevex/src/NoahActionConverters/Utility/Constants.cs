/*
 * Holds two shared short constants for code elsewhere in the namespace.
 */
namespace NoahActionConverters.Utility
{
    public class Constants
    {
        public const short UndefInt = -32767;
        public const short UnKnown = 0;
    }
}
