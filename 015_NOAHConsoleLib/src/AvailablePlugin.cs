/*
 * Records one discovered plugin class: its assembly path, class name and which interfaces matched.
 */
namespace NOAHConsoleLib
{
    public class AvailablePlugin
    {
        public string AssemblyPath { get; set; }
        public string ClassName { get; set; }
        public bool HasINOAHEngineObject { get; set; }
        public bool HasIPlugin { get; set; }
    }
}
