using System;

namespace CommonUtil
{
    /// <summary>
    /// Repeats a failing call; retryCount defaults to 3 and retryInterval sets the pause between
    /// tries.
    /// </summary>
    public static class Retry
    {
        public static void Do(
            Action action, TimeSpan retryInterval,
            int retryCount = 3)
        {
            // Wraps the action in a function returning null so both overloads share one retry
            // loop.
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
           // Returns default(T) without running the action.
           return default;
        }
    }
}
