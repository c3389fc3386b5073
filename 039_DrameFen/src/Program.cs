/*
 * Starts the Windows Forms app: sets up logging, then runs the NoahBSIntegServerMDI form's message
 * loop.
 */
using System;
using System.Windows.Forms;
using CommonUtil;

namespace DrameFen
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // Must run before any window is created, or it throws.
            Application.SetCompatibleTextRenderingDefault(false);

            NoahBSIntegServerCFG.getInstance().initLogger();
            Application.Run(new NoahBSIntegServerMDI());
        }
    }
}
