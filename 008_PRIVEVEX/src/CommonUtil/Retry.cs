/*
 * Runs an action up to retryCount times, sleeping retryInterval before each retry, and returns the
 * first result that comes back without an exception; the void overload wraps the action in a Func
 * that returns null.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace CommonUtil
{
    public static class Retry
    {
        public static void Do(
            Action action, TimeSpan retryInterval,
            int retryCount = 3)
        {
            Do<object>(() =>
            {
                action();
                return null;
            }, retryInterval, retryCount);
        }

        public static T Do<T>(
            Func<T> action, TimeSpan retryInterval,
            int retryCount = 3)
        {
            // Every failure is kept; after the last try they are thrown together.
            var exceptions = new List<Exception>();
            // With retryCount 3, the action runs, then sleep and run, then sleep and run, then
            // throw; a count of zero or less runs nothing and throws an empty AggregateException.
            for (int attempted = 0; attempted < retryCount; attempted++)
            {
                try
                {
                    if (attempted > 0)
                        Thread.Sleep(retryInterval);
                    return action();
                }
                catch (Exception ex)
                {
                    exceptions.Add(ex);
                }
            }
            throw new AggregateException(exceptions);
        }
    }
}
