namespace Privevex.Noah.ExternalComponents.Model
{
    /// <summary>
    /// What a Noah Mobile app may read: nothing, the default permissions, or every permission.
    /// </summary>
    public enum AccessLevel
    {
        Block,
        Default,
        GrantAll
    }
}
