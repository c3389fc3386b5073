// Stand-in for IMCLauncher, the COM/native launcher through which NOAH starts IMC modules and hands
// them their IMC client object. No COM server runs here: only what the Module API (029) names is
// declared; a print handler gets no print parameters from it.
namespace IMCLauncher
{
    /// <summary>
    /// The IMC client object a module is started with.
    /// </summary>
    public interface IMC
    {
    }

    /// <summary>
    /// The launcher of a module's IMC server.
    /// </summary>
    public class Launch
    {
    }

    public static class ModuleParams
    {
        /// <summary>
        /// Reads the print parameters the IMC client carries; without the COM launcher there are none.
        /// </summary>
        public static void RetrievePrintParameters(IMC imc)
        {
        }
    }
}
