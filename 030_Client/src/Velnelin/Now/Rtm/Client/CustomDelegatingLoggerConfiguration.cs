/*
 * Holds the settings a delegating logger reads on every call: the minimum level, which defaults to
 * Warning, and the callback that receives each message.
 */
using System;

namespace Velnelin.Now.Rtm.Client
{
    public class CustomDelegatingLoggerConfiguration
    {
        public CustomDelegatingLoggerLogLevel LogLevel { get; set; } = CustomDelegatingLoggerLogLevel.Warning;
        public Action<CustomDelegatingLoggerLogLevel, int, string, object, Exception, string> LogCallBack { get; set; }
    }
}
