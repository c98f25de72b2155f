namespace App.Dialogs {
    public class SingleInstanceApp : System.Windows.Application, branolix.m.Gui.ISingleInstanceApp, System.Windows.Markup.IComponentConnector {
        private const string UniqueAppName = "branolixFrontFaceTkConfiguratorApp";
        private bool _contentLoaded;
        private System.Threading.Mutex instanceMutex = new System.Threading.Mutex(true, PluginSupport.StringPool.ReadString(6650));
        public SingleInstanceApp() {
        }
        [System.STAThread()]
        [System.LoaderOptimizationAttribute(System.LoaderOptimization.MultiDomainHost)]
        private static void Main() {
            ErrorReporter.Initialize();
            bool canRun = branolix.m.Gui.SingleInstance<SingleInstanceApp>.InitializeAsFirstInstance(PluginSupport.StringPool.ReadString(6650));
            if (canRun) {
                SingleInstanceApp app = new SingleInstanceApp();
                app.InitializeComponent();
                app.Run();
                branolix.m.Gui.SingleInstance<SingleInstanceApp>.Cleanup();
            }
        }
        
        public static string AppDirectory {
            get {
                return System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
            }
        }
        
        public static string CoreDirectory {
            get {
                string corePath = branolix.FrontFace.TK.Configurator.Properties.Settings.Default.CorePath;
                bool isRooted = !string.IsNullOrEmpty(corePath) && System.IO.Path.IsPathRooted(corePath);
                if (!isRooted) {
                    corePath = System.IO.Path.Combine(AppDirectory, corePath);
                    corePath = System.IO.Path.GetFullPath(corePath);
                }
                return corePath;
            }
        }
        
        protected override void OnStartup(System.Windows.StartupEventArgs e) {
            ErrorReporter.ExceptionThrown += this.ExceptionHandler_ExceptionThrown;
            base.OnStartup(e);
        }
        
        private void ExceptionHandler_ExceptionThrown(object sender, ItemEventArgs e) {
            System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager(PluginSupport.StringPool.ReadString(92), GetType().Assembly);
            LaunchErrorReport(resourceManager.GetString(PluginSupport.StringPool.ReadString(6719)), e.Exception);
            e.Cancel = true;
        }
        
        public static void LaunchErrorReport(string userMessage, System.Exception e) {
            string content = string.Empty;
            if (e != null) {
                if (userMessage != string.Empty) {
                    content = content + userMessage + PluginSupport.StringPool.ReadString(6762);
                }
                content = content + PluginSupport.StringPool.ReadString(6771) + e.Message;
                if (e.InnerException != null) {
                    content = content + PluginSupport.StringPool.ReadString(6796) + e.InnerException.Message;
                }
                if (e.GetBaseException() != null) {
                    content = content + PluginSupport.StringPool.ReadString(6841) + e.GetBaseException().Message;
                }
                if (e.StackTrace != string.Empty) {
                    content = content + PluginSupport.StringPool.ReadString(6884) + e.StackTrace;
                }
            }
            else {
                content = userMessage;
            }
            content = content.Trim();
            string tempPath = System.IO.Path.GetTempPath();
            string tempPathFormat = PluginSupport.StringPool.ReadString(6921);
            System.Guid guid = System.Guid.NewGuid();
            string tempFileName = System.IO.Path.Combine(tempPath, string.Format(tempPathFormat, guid.ToString(PluginSupport.StringPool.ReadString(6956))));
            ErrorReporter.SaveReport(e, tempFileName);
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), PluginSupport.StringPool.ReadString(6959)));
            string crashFileName = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), PluginSupport.StringPool.ReadString(7032));
            System.IO.File.WriteAllText(crashFileName, content);
            string[] crashTraceFileContent = new string[] {
                    PluginSupport.StringPool.ReadString(7119),
                    new System.Version(System.Windows.Forms.Application.ProductVersion).ToString(),
                    PluginSupport.StringPool.ReadString(7140),
                    System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName.ToLower(),
                    PluginSupport.StringPool.ReadString(7147),
                    crashFileName,
                    PluginSupport.StringPool.ReadString(7182),
                    tempFileName,
                    PluginSupport.StringPool.ReadString(7189)};
            string argument = string.Concat(crashTraceFileContent);
            if (System.IO.File.Exists(System.IO.Path.Combine(AppDirectory, PluginSupport.StringPool.ReadString(7192)))) {
                System.Diagnostics.Process.Start(System.IO.Path.Combine(AppDirectory, PluginSupport.StringPool.ReadString(7192)), argument);
            }
        }
        
        public bool SignalExternalCommandLineArgs(System.Collections.Generic.IList<string> args) {
            return true;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            this.StartupUri = new System.Uri(PluginSupport.StringPool.ReadString(7251), System.UriKind.Relative);
            if ((this._contentLoaded == false)) {
                this._contentLoaded = true;
                System.Uri resourceLocater = new System.Uri(PluginSupport.StringPool.ReadString(7282), System.UriKind.Relative);
                System.Windows.Application.LoadComponent(this, resourceLocater);
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            this._contentLoaded = true;
        }
    }
}
