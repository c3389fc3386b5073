/*
 * Configures log4net once, in the static constructor, and exposes a general logger and a separate
 * logger for lock events.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using log4net.Repository;
using log4net;

namespace Privevex.Noah.ClientIF
{
    static class Log
    {
        public static ILog Logger;
        public static ILog lLock;

        static Log()
        {
            // For X.dll, the file X.dll.xml is looked for first in the common application data
            // folder and then beside the assembly. ConfigureAndWatch reloads the file when it
            // changes; if neither file exists, no configuration is applied.
            String s = Assembly.GetExecutingAssembly().Location + ".xml";

            FileInfo fi = new FileInfo(Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                Path.GetFileName(s)
                ));

            if (fi.Exists == false)
                fi = new FileInfo(s);

            if (fi.Exists == true)
                log4net.Config.XmlConfigurator.ConfigureAndWatch(log4net.LogManager.GetRepository(), fi);

            Logger = LogManager.GetLogger("Privevex.NOAHClientIF");
            lLock = LogManager.GetLogger("Privevex.NOAHClientIF.Lock");

            Logger.InfoFormat("NOAHClientIF log initialized");
        }
    }
}
