/*
 * Shows one application's user settings for editing and, when the batch begins, writes the whole
 * application list to a file under the core directory.
 */
namespace App.Dialogs {
    
    
    public partial class ApplicationSettingsView : System.Windows.Controls.UserControl, IBatchProcessor {
        
        private branolix.m.Sdk.ApplicationsList applications;
        
        public ApplicationSettingsView(branolix.m.Sdk.ApplicationsList applications) {
            this.InitializeComponent();
            this.applications = applications;
            // Only the first entry's settings are bound.
            ContentPanel.BindSettings(applications[0].UserSettings);
        }
        
        public void Begin() {
            // The file name comes from the string pool.
            branolix.m.Sdk.ApplicationsList.Save(applications, null, System.IO.Path.Combine(SingleInstanceApp.CoreDirectory, PluginSupport.StringPool.ReadString(5101)), true, false);
        }
        
        public void Finish() {
        }
    }
}
