using System;
using System.IO;
using System.Windows.Threading;

namespace App.Dialogs
{
    /// <summary>
    /// Hands every unhandled exception of the program to ExceptionThrown; a handler that sets
    /// Cancel lets the program go on.
    /// </summary>
    public static class ErrorReporter
    {
        public static event EventHandler<ItemEventArgs> ExceptionThrown;

        public static void Initialize()
        {
            AppDomain.CurrentDomain.UnhandledException += (s, e) => ReportException(e.ExceptionObject as Exception);
            Dispatcher.CurrentDispatcher.UnhandledException += (s, e) => e.Handled = ReportException(e.Exception);
        }

        /// <summary>
        /// Reports an exception once, whatever the context it is reported from; gives whether a
        /// handler cancelled it.
        /// </summary>
        public static bool ReportException(Exception exception, params object[] context)
        {
            if (exception == null || exception.Data.Contains("ErrorReporter.Reported"))
                return exception != null;
            exception.Data["ErrorReporter.Reported"] = true;
            var args = new ItemEventArgs(exception);
            ExceptionThrown?.Invoke(null, args);
            return args.Cancel;
        }

        /// <summary>
        /// Writes the report of an exception to a file; false when it cannot be written.
        /// </summary>
        public static bool SaveReport(Exception exception, string path)
        {
            try
            {
                File.WriteAllText(path, DateTime.Now.ToString("u") + Environment.NewLine + exception);
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
