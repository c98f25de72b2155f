/*
 * Event data exposing a web request and any exception raised with it, both supplied through the
 * internal constructor.
 */
using System;
using System.Net;

namespace Kiosk.Shell
{
    internal class WebRequestEventArgs : EventArgs
    {
        internal HttpWebRequest request; internal Exception error;
        internal WebRequestEventArgs(HttpWebRequest request, Exception error)
        { this.request = request; this.error = error; }
        public HttpWebRequest Request { get { return request; } }
        public Exception Error { get { return error; } }
    }
}
