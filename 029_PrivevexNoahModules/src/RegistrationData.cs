namespace Privevex.Noah.Modules
{
    /// <summary>
    /// What a module registers with NOAH (Registration.RegisterModule).
    /// </summary>
    public class RegistrationData
    {
    }
}
