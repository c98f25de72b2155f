/*
 * Lets the user add, edit and delete entries in a string-to-string dictionary held by the Setting
 * that is the clicked button's DataContext. Add and edit open a modal LoginDialog owned by the
 * containing window. They read its user-name box as the key and its password box as the value, and
 * go on only when ShowDialog returns true. Each handler changes the dictionary and then passes it
 * back through SetValue. Add and edit show the exception message in an error box if the update
 * throws. Delete acts on the list's selected pair without a dialog.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using branolix.m.Sdk;

namespace App.Dialogs
{
  public partial class KeyValueEditorView : UserControl
  {
    public KeyValueEditorView()
    {
      this.InitializeComponent();
    }

    private void btnAddKeyValueItem_Click(object sender, RoutedEventArgs e)
    {
      LoginDialog addKeyValueDialog = new LoginDialog(false);
      addKeyValueDialog.Owner = Window.GetWindow(this);
      bool? dialogResult = addKeyValueDialog.ShowDialog();
      // ShowDialog returns a nullable bool, so both false and null skip the update.
      if (dialogResult != true)
        return;
      // The resource manager is built only after confirmation and supplies the error box title.
      ResourceManager resourceManager = new ResourceManager(PluginSupport.StringPool.ReadString(92), this.GetType().Assembly);
      try
      {
        Setting dataContext = (e.Source as Button).DataContext as Setting;
        Dictionary<string, string> convertedValue = dataContext.ConvertedValue as Dictionary<string, string>;
        // A setting with no dictionary yet starts from an empty one, so the first entry can be
        // added.
        if (convertedValue == null)
          convertedValue = new Dictionary<string, string>();
        // Add throws on a key that is already present, and the catch below reports that instead of
        // overwriting.
        convertedValue.Add(addKeyValueDialog.userNameTextBox.Text, addKeyValueDialog.passwordTextBox.Text);
        dataContext.SetValue(convertedValue);
      }
      catch (Exception ex)
      {
        MessageBox.Show(Window.GetWindow(this), ex.Message, resourceManager.GetString(PluginSupport.StringPool.ReadString(1816)), MessageBoxButton.OK, MessageBoxImage.Hand);
      }
    }

    private void btnEditKeyValueItem_Click(object sender, RoutedEventArgs e)
    {
      // The type test also rejects a null selection, so the cast below cannot fail.
      if (!(this.KeyValueList.SelectedItem is KeyValuePair<string, string>))
        return;
      KeyValuePair<string, string> selectedItem = (KeyValuePair<string, string>) this.KeyValueList.SelectedItem;
      LoginDialog addKeyValueDialog = new LoginDialog(true);
      addKeyValueDialog.Owner = Window.GetWindow(this);
      // The dialog is prefilled with the selected pair so the user edits the current key and
      // value.
      addKeyValueDialog.userNameTextBox.Text = selectedItem.Key;
      addKeyValueDialog.passwordTextBox.Text = selectedItem.Value;
      bool? dialogResult = addKeyValueDialog.ShowDialog();
      if (dialogResult != true)
        return;
      ResourceManager resourceManager = new ResourceManager(PluginSupport.StringPool.ReadString(92), this.GetType().Assembly);
      try
      {
        Setting dataContext = (e.Source as Button).DataContext as Setting;
        Dictionary<string, string> convertedValue = dataContext.ConvertedValue as Dictionary<string, string>;
        // The indexer stores the value under the dialog's key and adds the key if it is not
        // present.
        convertedValue[addKeyValueDialog.userNameTextBox.Text] = addKeyValueDialog.passwordTextBox.Text;
        dataContext.SetValue(convertedValue);
      }
      catch (Exception ex)
      {
        MessageBox.Show(Window.GetWindow(this), ex.Message, resourceManager.GetString(PluginSupport.StringPool.ReadString(1816)), MessageBoxButton.OK, MessageBoxImage.Hand);
      }
    }

    private void btnDeleteKeyValueItem_Click(object sender, RoutedEventArgs e)
    {
      if (!(this.KeyValueList.SelectedItem is KeyValuePair<string, string>))
        return;
      KeyValuePair<string, string> selectedItem = (KeyValuePair<string, string>) this.KeyValueList.SelectedItem;
      Setting dataContext = (e.Source as Button).DataContext as Setting;
      Dictionary<string, string> convertedValue = dataContext.ConvertedValue as Dictionary<string, string>;
      // Remove returns false for a missing key rather than throwing.
      convertedValue.Remove(selectedItem.Key);
      dataContext.SetValue(convertedValue);
    }
  }
}
