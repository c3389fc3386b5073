/*
 * Carries one console-to-plugin message: its PluginMsgType and a payload whose meaning depends on
 * that type.
 */
namespace NOAHConsoleLib.Common
{
    public class PluginMsg
    {
        public PluginMsg(PluginMsgType msg, object data)
        {
            this.Msg = msg;
            this.Data = data;
        }

        public PluginMsgType Msg { get; private set; }
        public object Data { get; private set; }
    }
}
