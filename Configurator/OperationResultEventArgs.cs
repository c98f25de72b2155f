/*
 * Event data that reports whether an operation succeeded and the exception that made it fail; the
 * read-only properties return the two fields set in the constructor.
 */
using System;

namespace App.Dialogs
{
    internal class OperationResultEventArgs : EventArgs
    {
        internal bool Succeeded;
        internal Exception Failure;

        public OperationResultEventArgs(bool succeeded, Exception failure)
        {
            this.Succeeded = succeeded;
            this.Failure = failure;
        }

        public bool Success
        {
            get { return Succeeded; }
        }

        public Exception Error
        {
            get { return Failure; }
        }
    }
}
