using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading;
using System.Windows;

namespace branolix.m.Gui
{
    /// <summary>
    /// An application that is told the command line of a second start.
    /// </summary>
    public interface ISingleInstanceApp
    {
        bool SignalExternalCommandLineArgs(IList<string> args);
    }

    /// <summary>
    /// Keeps one instance of an application: the first start owns a named mutex and listens on a
    /// pipe of the same name; a second start hands its command-line arguments to the first
    /// through that pipe and ends.
    /// </summary>
    public static class SingleInstance<TApplication> where TApplication : Application, ISingleInstanceApp
    {
        private static Mutex mutex;
        private static string pipeName;

        public static bool InitializeAsFirstInstance(string uniqueName)
        {
            pipeName = uniqueName + Environment.UserName;
            bool first;
            mutex = new Mutex(true, pipeName, out first);
            if (first)
                new Thread(Listen) { IsBackground = true }.Start();
            else
                SignalFirstInstance(Environment.GetCommandLineArgs());
            return first;
        }

        public static void Cleanup()
        {
            if (mutex != null)
            {
                mutex.Close();
                mutex = null;
            }
        }

        private static void SignalFirstInstance(string[] args)
        {
            using (var pipe = new NamedPipeClientStream(".", pipeName, PipeDirection.Out))
            {
                pipe.Connect(5000);
                using (var writer = new StreamWriter(pipe))
                    foreach (string arg in args)
                        writer.WriteLine(arg);
            }
        }

        private static void Listen()
        {
            while (mutex != null)
            {
                using (var pipe = new NamedPipeServerStream(pipeName, PipeDirection.In))
                {
                    pipe.WaitForConnection();
                    var args = new List<string>();
                    using (var reader = new StreamReader(pipe))
                        for (string line; (line = reader.ReadLine()) != null;)
                            args.Add(line);

                    var application = Application.Current as TApplication;
                    if (application != null)
                        application.Dispatcher.BeginInvoke(new Action(() => application.SignalExternalCommandLineArgs(args)));
                }
            }
        }
    }
}
