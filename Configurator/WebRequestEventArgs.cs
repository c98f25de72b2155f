/*
 * Event data that pairs an HTTP web request with the exception it raised, if any; the read-only
 * properties return the two fields set by the internal constructor.
 */
using System;
using System.Net;

namespace App.Dialogs
{
    internal class WebRequestEventArgs : EventArgs
    {
        internal HttpWebRequest WebRequest;
        internal Exception Failure;

        internal WebRequestEventArgs(HttpWebRequest webRequest, Exception failure)
        {
            this.WebRequest = webRequest;
            this.Failure = failure;
        }

        public HttpWebRequest Request
        {
            get { return WebRequest; }
        }

        public Exception Error
        {
            get { return Failure; }
        }
    }
}
