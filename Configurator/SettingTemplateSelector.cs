/*
 * Picks a WPF data template for a settings list item from the runtime type of the value its
 * Setting returns. The templates are plain settable properties and SelectTemplate only reads them,
 * so any left unset come back as null. Types are compared exactly and in a fixed order, with
 * DefaultTemplate as the fallback for unmatched values and EmptyTemplate for items that are not a
 * Setting.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using branolix.m.Sdk;

namespace App.Dialogs
{
  public class SettingTemplateSelector : System.Windows.Controls.DataTemplateSelector
  {
    private DataTemplate mStringTemplate;
    private DataTemplate mBoolTemplate;
    private DataTemplate mDefaultTemplate;
    private DataTemplate mColorTemplate;
    private DataTemplate mEmptyTemplate;
    private DataTemplate mEnumTemplate;
    private DataTemplate mIntTemplate;
    private DataTemplate mDoubleTemplate;
    private DataTemplate mFileTemplate;
    private DataTemplate mDictionaryTemplate;
    private DataTemplate mStringListTemplate;

    public DataTemplate StringTemplate
    {
      get { return mStringTemplate; }
      set { mStringTemplate = value; }
    }

    public DataTemplate BoolTemplate
    {
      get { return mBoolTemplate; }
      set { mBoolTemplate = value; }
    }

    public DataTemplate DefaultTemplate
    {
      get { return mDefaultTemplate; }
      set { mDefaultTemplate = value; }
    }

    public DataTemplate ColorTemplate
    {
      get { return mColorTemplate; }
      set { mColorTemplate = value; }
    }
    
    public DataTemplate EmptyTemplate
    {
      get { return mEmptyTemplate; }
      set { mEmptyTemplate = value; }
    }

    public DataTemplate EnumTemplate
    {
      get { return mEnumTemplate; }
      set { mEnumTemplate = value; }
    }

    public DataTemplate IntTemplate
    {
      get { return mIntTemplate; }
      set { mIntTemplate = value; }
    }

    public DataTemplate DoubleTemplate
    {
      get { return mDoubleTemplate; }
      set { mDoubleTemplate = value; }
    }

    public DataTemplate FileTemplate
    {
      get { return mFileTemplate; }
      set { mFileTemplate = value; }
    }

    public DataTemplate DictionaryTemplate
    {
      get { return mDictionaryTemplate; }
      set { mDictionaryTemplate = value; }
    }

    public DataTemplate StringListTemplate
    {
      get { return mStringListTemplate; }
      set { mStringListTemplate = value; }
    }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
      if (item is Setting)
      {
        Setting tSetting = item as Setting;
        object tValue = tSetting.GetValue();
        // Stays null when GetValue returns null, and since no check below matches null, such a
        // setting gets DefaultTemplate.
        Type tValueType = null;
        if (tValue != null)
        {
          tValueType = tValue.GetType();
        }
        // Each check compares the exact runtime type, so related types do not match: a boxed int 5
        // selects IntTemplate, but a long 5 or a float falls through to DefaultTemplate.
        if (tValueType == typeof(bool))
        {
          return BoolTemplate;
        }
        if (tValueType == typeof(string) || tValueType == typeof(String))
        {
          return StringTemplate;
        }
        if (tValueType == typeof(System.Windows.Media.Color))
        {
          return ColorTemplate;
        }
        // Only EnumValue itself matches here; a plain CLR enum value matches none of these checks.
        if (tValueType == typeof(EnumValue))
        {
          return EnumTemplate;
        }
        if (tValueType == typeof(int))
        {
          return IntTemplate;
        }
        if (tValueType == typeof(double))
        {
          return DoubleTemplate;
        }
        if (tValueType == typeof(FilePath))
        {
          return FileTemplate;
        }
        // Only a Dictionary with string keys and string values matches; a Dictionary<string,
        // object> falls through to DefaultTemplate.
        if (tValueType == typeof(System.Collections.Generic.Dictionary<string, string>))
        {
          return DictionaryTemplate;
        }
        // Likewise only List<string> matches; a string array or another collection type gets
        // DefaultTemplate.
        if (tValueType == typeof(List<String>) || tValueType == typeof(List<string>))
        {
          return StringListTemplate;
        }
        return DefaultTemplate;
      }
      else
      {
        // Reached for a null item and for any item that is not a Setting.
        return EmptyTemplate;
      }
    }
  }
}
