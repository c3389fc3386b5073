// Stand-in for IMCLauncher, the COM/native launcher through which NOAH starts IMC modules and hands
// them their IMC client object. No COM server runs here: only what the Module API (029) names is
// declared; a launch is logged with its command line and starts nothing, and a print handler gets no
// print parameters from it.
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
        private string _path;

        /// <summary>
        /// Starts the module's program with the Module API command line, handing it the IMC client.
        /// </summary>
        public void LaunchModule(string path, string commandLine, object imcClient)
        {
            _path = path;
            log4net.l.log.InfoFormat("IMC launcher (stand-in, nothing started): {0} {1}", path, commandLine);
        }

        public void Close()
        {
            log4net.l.log.InfoFormat("IMC launcher (stand-in): {0} closed", _path);
        }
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
