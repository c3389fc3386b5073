namespace NoahServerCore
{
    /// <summary>
    /// The server's hidden strings (messages, names and formats the code keeps from a reader). They
    /// are not decoded here: every one reads as an empty string.
    /// </summary>
    internal static class ProtectedStrings
    {
        public static string Get(int index)
        {
            return string.Empty;
        }

        public static string Get(int index, int key)
        {
            return string.Empty;
        }
    }
}
