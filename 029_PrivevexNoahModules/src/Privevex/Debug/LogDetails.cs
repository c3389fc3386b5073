using System.Diagnostics;

namespace Privevex.Debug
{
    /// <summary>
    /// A debug log entry: where it was written (TopMostMessage) and what it says.
    /// </summary>
    internal class LogDetails
    {
        internal string TopMostMessage { get; set; }
        internal string Message { get; set; }

        public override string ToString()
        {
            return TopMostMessage + ": " + Message;
        }
    }

    internal static class StackFrameExtensions
    {
        /// <summary>
        /// "Type.Method" of the frame.
        /// </summary>
        internal static string GetStackPath(this StackFrame frame)
        {
            var method = frame.GetMethod();
            return method == null ? string.Empty : method.DeclaringType.Name + "." + method.Name;
        }
    }
}
