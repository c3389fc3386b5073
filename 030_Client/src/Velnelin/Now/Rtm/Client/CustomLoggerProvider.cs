/*
 * Supplies one shared logger for every category, namely the instance given at construction.
 * Disposal follows the standard dispose pattern but releases nothing, and the wrapped logger is
 * left undisposed.
 */
using System;
using Microsoft.Extensions.Logging;
using static System.Runtime.CompilerServices.MethodImplOptions;

namespace Velnelin.Now.Rtm.Client
{
    public class CustomLoggerProvider : ILoggerProvider
    {
        readonly ILogger _logger;

        [System.Runtime.CompilerServices.MethodImpl(NoInlining)]
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        [System.Runtime.CompilerServices.MethodImpl(NoInlining)]
        protected virtual void Dispose(bool disposing)
        {
            
        }
        
        [System.Runtime.CompilerServices.MethodImpl(NoInlining)]
        public CustomLoggerProvider(ILogger logger)
        {
            _logger = logger;
        }

        [System.Runtime.CompilerServices.MethodImpl(NoInlining)]
        public ILogger CreateLogger(string categoryName)
        {
            // The category name is ignored, so messages from different categories cannot be told
            // apart downstream.
            return _logger;
        }
    }
}
