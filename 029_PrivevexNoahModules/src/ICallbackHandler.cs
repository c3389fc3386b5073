/*
 * Lets an implementer answer two yes-or-no questions: can the patient switch, and will it
 * disconnect.
 */
namespace Privevex.Noah.Modules
{
    public interface ICallbackHandler
    {
        bool CanSwitchPatient();
        bool AcceptToDisconnect();
    }
}
