/*
 * Code-behind for a list editor whose buttons each read the bound Setting from the clicked
 * button's DataContext. Each handler takes the Setting's ConvertedValue as a List<string>, changes
 * that list in place and hands it back through SetValue. Selection and scrolling in ValuesListBox
 * then follow the moved, added or remaining item. The list box's SelectedIndex is used as the
 * index into the list, so both must stay in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using branolix.m.Sdk;


namespace App.Dialogs
{
  /// <summary>
  /// A control for editing a list of strings
  /// </summary>
  public partial class SettingsListEditor : UserControl
  {

    public SettingsListEditor()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Move an item up by one index
    /// </summary>
    private void btnMoveUp_Click(object sender, RoutedEventArgs e)
    {
      Setting setting = (e.Source as Button).DataContext as Setting;
      List<string> value = setting.ConvertedValue as List<string>;
      int index = ValuesListBox.SelectedIndex;
      if (index > 0)
      {
        string str = value[index];
        value.RemoveAt(index);
        // Removing the item and inserting it one index lower swaps it with its upper neighbour;
        // e.g. index 2 in [a,b,c] gives [a,c,b].
        value.Insert(--index, str);
        setting.SetValue(value);

        ValuesListBox.SelectedItem = str;
        ValuesListBox.ScrollIntoView(str);
      }
    }

    /// <summary>
    /// Move an item down by one index
    /// </summary>
    private void btnMoveDown_Click(object sender, RoutedEventArgs e)
    {
      Setting setting = (e.Source as Button).DataContext as Setting;
      List<string> value = setting.ConvertedValue as List<string>;
      int index = ValuesListBox.SelectedIndex;
      // The upper bound leaves out the last item, which has no neighbour below; -1, meaning
      // nothing is selected, is skipped too.
      if (index >= 0 && index < value.Count - 1)
      {
        string str = value[index];
        value.RemoveAt(index);
        value.Insert(++index, str);
        setting.SetValue(value);

        ValuesListBox.SelectedItem = str;
        ValuesListBox.ScrollIntoView(str);
      }
    }

    /// <summary>
    /// Add an item to the value
    /// </summary>
    private void btnAdd_Click(object sender, RoutedEventArgs e)
    {
      InputDialog dlg = new InputDialog(false);
      dlg.Owner = Window.GetWindow(this);
      bool? ret = dlg.ShowDialog();
      if (ret.HasValue && ret.Value)
      {
        Setting setting = (e.Source as Button).DataContext as Setting;
        List<string> value = setting.ConvertedValue as List<string>;
        string str = dlg.Value;
        // Null or empty input is dropped, so a blank entry leaves the setting unchanged.
        if (!String.IsNullOrEmpty(str))
        {
          value.Add(str);
          setting.SetValue(value);
          ValuesListBox.SelectedItem = str;
          ValuesListBox.ScrollIntoView(str);
        }
      }
    }

    /// <summary>
    /// Remove an item of the value
    /// </summary>
    private void btnRemove_Click(object sender, RoutedEventArgs e)
    {
      Setting setting = (e.Source as Button).DataContext as Setting;
      List<string> value = setting.ConvertedValue as List<string>;
      int index = ValuesListBox.SelectedIndex;
      if (index >= 0 && index <= value.Count - 1)
      {
        string str = value[index];
        value.RemoveAt(index);
        setting.SetValue(value);
        // Selection moves to the item above the removed one, or to index 0 when the first item was
        // removed; e.g. removing index 0 of [a,b] leaves [b] with b selected.
        ValuesListBox.SelectedIndex = Math.Max(--index, 0);
        // Scrolling is skipped when nothing ends up selected, as when the list is now empty.
        if (ValuesListBox.SelectedIndex != -1)
        {
          ValuesListBox.ScrollIntoView(ValuesListBox.Items[ValuesListBox.SelectedIndex]);
        }
      }
    }
  }

}
