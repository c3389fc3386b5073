namespace NoahLib
{
    public static class Constant
    {
        // Servers that may run on one licence at a time, whatever number of licences it grants.
        public const int MaximumRunningServers = 5;
    }
}
