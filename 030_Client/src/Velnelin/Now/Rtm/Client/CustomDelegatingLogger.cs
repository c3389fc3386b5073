/*
 * Adapts the logging abstraction to a callback supplied through configuration. Each log call is
 * first filtered against the configured minimum level. Calls that pass are forwarded with the
 * event id and name, the raw state, the exception and the formatted message. BeginScope returns no
 * scope object.
 */
using System;
using Microsoft.Extensions.Logging;
using static System.Runtime.CompilerServices.MethodImplOptions;

namespace Velnelin.Now.Rtm.Client
{
    public class CustomDelegatingLogger : ILogger
    {
        readonly CustomDelegatingLoggerConfiguration _config;

        [System.Runtime.CompilerServices.MethodImpl(NoInlining)] 
        public CustomDelegatingLogger(CustomDelegatingLoggerConfiguration config)
        {
            _config = config;
        }

        [System.Runtime.CompilerServices.MethodImpl(NoInlining)] 
        public IDisposable BeginScope<TState>(TState state)
        {
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(NoInlining)] 
        public bool IsEnabled(LogLevel logLevel)
        {
            // Compares the numeric values of the framework level and the configured level, so the
            // two enums must use matching numbers for filtering to line up.
            return (int)logLevel >= (int)_config.LogLevel;
        }

        [System.Runtime.CompilerServices.MethodImpl(NoInlining)] 
        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            if (!IsEnabled(logLevel))
            {
                return;
            }
            // The formatter runs only after the level check, so disabled levels skip formatting.
            // LogCallBack must be set before any enabled message arrives.
            _config.LogCallBack((CustomDelegatingLoggerLogLevel)logLevel,
                                eventId.Id,
                                eventId.Name,
                                state,
                                exception,
                                formatter(state, exception));
        }
    }
}
