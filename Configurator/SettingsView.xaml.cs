/*
 * Shows a list of Setting items grouped by a property and lets a file-path setting be chosen
 * through an open-file dialog. It also updates shared help text when the selection changes.
 * BindSettings must be called to supply the items and set the grouping. A selection change builds
 * a resource name from the setting's key and writes the matching string, or a default one, to
 * ConfigHost.Instance.Settings.InfoText.
 */
using System.ComponentModel;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using branolix.m.Sdk;
using Microsoft.Win32;

namespace App.Dialogs
{
  public partial class SettingsView : UserControl
  {
    public SettingsView()
    {
      this.InitializeComponent();
    }

    private void btnSelectFile_Click(object sender, RoutedEventArgs e)
    {
      OpenFileDialog openFileDialog = new OpenFileDialog();
      Setting dataContext = (sender as Button).DataContext as Setting;
      FilePath path = dataContext.ConvertedValue as FilePath;
      try
      {
        // A missing FilePath or an unusable path throws here, and the empty catch lets the dialog
        // open at its default folder.
        openFileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(path.Path);
      }
      catch
      {
      }
      bool? dialogResult = openFileDialog.ShowDialog();
      if (dialogResult != true)
        return;
      // A new FilePath is created and set rather than changing the old one.
      path = new FilePath();
      path.Path = openFileDialog.FileName;
      dataContext.SetValue(path);
    }

    public void BindSettings(SettingsList settings)
    {
      this.SettingsListBox.ItemsSource = settings;
      ListCollectionView defaultView = (ListCollectionView) CollectionViewSource.GetDefaultView(this.SettingsListBox.ItemsSource);
      if (defaultView == null)
        return;
      // Clearing first keeps repeated calls from stacking duplicate groupings.
      defaultView.GroupDescriptions.Clear();
      defaultView.GroupDescriptions.Add(new PropertyGroupDescription(PluginSupport.StringPool.ReadString(1776)));
    }

    private void listBoxSettings_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // With no host or no settings object, there is nowhere to write the help text.
      if (ConfigHost.Instance == null)
        return;
      var instance = ConfigHost.Instance;
      if (instance.Settings == null)
        return;
      ResourceManager resourceManager = new ResourceManager(PluginSupport.StringPool.ReadString(92), this.GetType().Assembly);
      if (this.SettingsListBox.SelectedItem is Setting)
      {
        Setting selectedItem = this.SettingsListBox.SelectedItem as Setting;
        string str = string.Format(PluginSupport.StringPool.ReadString(5366), selectedItem.Key);
        string infoText = resourceManager.GetString(str);
        // A missing or empty per-key string falls back to the default text.
        if (!string.IsNullOrEmpty(infoText))
          instance.Settings.InfoText = infoText;
        else
          instance.Settings.InfoText = resourceManager.GetString(PluginSupport.StringPool.ReadString(5389));
      }
      else
        instance.Settings.InfoText = resourceManager.GetString(PluginSupport.StringPool.ReadString(5389));
      // The help area is expanded on every selection change, including when nothing is selected.
      instance.HelpControl.IsExpanded = true;
    }
  }
}
