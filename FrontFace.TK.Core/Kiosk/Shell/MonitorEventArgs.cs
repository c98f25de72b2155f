/*
 * Event data for a connection attempt, holding source, target and message text, a result read
 * through Succeeded, retry and handled flags a handler can set, and an error assigned only within
 * the assembly.
 */
using System;

namespace Kiosk.Shell
{
    internal class MonitorEventArgs : EventArgs
    {
        /// <summary>
        /// Static, so these flags are shared by every instance.
        /// </summary>
        internal static bool EnableLogging = true; internal static bool EnableTracing = true;
        internal bool connected; internal bool shouldRetry; internal bool handled; internal Exception error;
        public string SourceName; public string TargetName; public string Message;
        public MonitorEventArgs() { }
        public bool Succeeded { get { return connected; } }
        public bool ShouldRetry { get { return shouldRetry; } set { shouldRetry = value; } }
        public bool Handled { get { return handled; } set { handled = value; } }
        public Exception Error { get { return error; } }
        /// <summary>
        /// Writes the static flag, so setting it on one instance changes logging for all instances.
        /// </summary>
        public bool LoggingEnabled { get { return EnableLogging; } set { EnableLogging = value; } }
        public bool TracingEnabled { get { return EnableTracing; } set { EnableTracing = value; } }
    }
}
