using System;
using System.Windows;

namespace branolix.FrontFace.TK.UI.Metro
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            var application = new Application();
            new Main().LoadUI();
            application.Run();
        }
    }
}
