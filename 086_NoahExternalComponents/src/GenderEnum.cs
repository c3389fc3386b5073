namespace Privevex.Noah.ExternalComponents
{
    /// <summary>
    /// A patient's gender as the Noah database stores it (0 unknown, 1 male, 2 female).
    /// </summary>
    public enum GenderEnum
    {
        Unknown = 0,
        Male = 1,
        Female = 2
    }
}
