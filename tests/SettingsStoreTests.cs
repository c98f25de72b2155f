/*
 * Exercises ApplicationsList, which reads settings XML into applications that each hold default
 * and user settings, and writes them back. A value is looked up in the user settings, falls back
 * to the default for the same key, and then to the argument of GetValue. Each test runs in a new
 * instance with its own temporary folder, created in the constructor and deleted with its contents
 * in Dispose. File writes an XML text into that folder and returns its path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using branolix.m.Sdk;
using Xunit;

public class SettingsStoreTests : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

    public SettingsStoreTests() => Directory.CreateDirectory(folder);

    public void Dispose() => Directory.Delete(folder, true);

    string File(string name, string xml)
    {
        string path = Path.Combine(folder, name);
        System.IO.File.WriteAllText(path, xml);
        return path;
    }

    // As the configurator's UI page does: the defaults file, then the user file over it.
    ApplicationsList LoadDefaultsAndUser()
    {
        // The flags true, false load the file as defaults; the second call merges the user file
        // into the same list with false, true.
        var list = ApplicationsList.LoadAppSettings(File(".ini",
            "<Applications><Application Name='UI'>" +
            "<Setting Key='paths' Group='Paths' Type='string'>root</Setting>" +
            "<Setting Key='MultiScreen' Group='Screens' Type='bool'>false</Setting>" +
            "</Application></Applications>"), true, false);
        ApplicationsList.LoadAppSettings(list, File("user.ini",
            "<Applications><Application Name='UI'><Setting Key='paths' Type='string'>D:\\content</Setting></Application></Applications>"), false, true);
        return list;
    }

    [Fact]
    public void UserValuesOverDefaultsThenArgument()
    {
        var user = LoadDefaultsAndUser()["UI"].UserSettings;

        // Only paths and MultiScreen come from the files, so Count is read before any other key is
        // looked up.
        Assert.Equal(2, user.Count);
        Assert.Equal("D:\\content", user["paths"].GetValue<string>("root"));
        // The user file gives paths no Group, so the group seen is the one from the defaults.
        Assert.Equal("Paths", user["paths"].Group);
        // MultiScreen has no user value, so the default false wins over the argument true.
        Assert.False(user["MultiScreen"].GetValue<bool>(true));
        // A key found in neither file gives back the argument.
        Assert.Equal(200, user["SwipeGesture_DeltaX"].GetValue<int>(200));
        Assert.Equal("Uniform", user["ImageStretching"].GetValue<EnumValue>("Uniform").Value);
    }

    [Fact]
    public void SaveWritesUserValuesOnlyAndDefaultsSeparately()
    {
        var list = LoadDefaultsAndUser();
        string userPath = Path.Combine(folder, "user.ini");
        // MultiScreen has no user value yet: it is left out and keeps falling back to its default.
        Assert.True(ApplicationsList.Save(list, null, userPath, true, false));
        var unchanged = ApplicationsList.LoadAppSettings(userPath, false, true)[0].UserSettings;
        Assert.Equal("D:\\content", Assert.Single(unchanged).GetValue<string>(null));

        list[0].UserSettings["MultiScreen"].SetValue(true);
        Assert.True(ApplicationsList.Save(list, null, userPath, true, false));

        var saved = ApplicationsList.LoadAppSettings(userPath, false, true)[0].UserSettings;
        // Once it is set, MultiScreen has a user value and is written too, which gives two
        // entries.
        Assert.Equal(2, saved.Count);
        Assert.True(saved["MultiScreen"].GetValue<bool>(false));

        list[0].DefaultSettings["ExecutablePath"].SetValue("ui\\a.exe");
        string defaultsPath = Path.Combine(folder, "defaults.ini");
        // The flags false, true write the defaults: the new ExecutablePath, and paths as root
        // rather than the user's D:\content.
        ApplicationsList.Save(list, null, defaultsPath, false, true);
        var defaults = ApplicationsList.LoadAppSettings(defaultsPath, true, false)[0].DefaultSettings;
        Assert.Equal("ui\\a.exe", defaults["ExecutablePath"].GetValue<string>(null));
        Assert.Equal("root", defaults["paths"].GetValue<string>(null));
    }

    [Fact]
    public void EachValueTypeRoundTrips()
    {
        // One value of each supported type. The string holds XML special characters, the path a
        // space and the dictionary an empty value, to check that escaping and empty text survive
        // the file.
        var values = new Dictionary<string, object>
        {
            ["bool"] = true,
            ["string"] = "text <&>",
            ["int"] = -42,
            ["double"] = 2.5,
            ["enum"] = new EnumValue { Value = "None", Values = new[] { "Uniform", "None" } },
            ["file"] = new FilePath { Path = "C:\\a b\\c.xps" },
            ["dictionary"] = new Dictionary<string, string> { ["k1"] = "v1", ["k2"] = "" },
            ["list"] = new List<string> { "a.com", "b.org" },
        };
        var list = new ApplicationsList();
        // Indexing the new list by name gives an application for App, which the save then writes.
        foreach (var pair in values)
            list["App"].UserSettings[pair.Key].SetValue(pair.Value);
        string path = Path.Combine(folder, "all.ini");
        ApplicationsList.Save(list, null, path, true, false);

        var loaded = ApplicationsList.LoadAppSettings(path, false, true)["App"].UserSettings;
        foreach (var pair in values)
            Assert.Equal(pair.Value.GetType(), loaded[pair.Key].GetValue().GetType());
        Assert.True(loaded["bool"].GetValue<bool>(false));
        Assert.Equal("text <&>", loaded["string"].GetValue<string>(null));
        Assert.Equal(-42, loaded["int"].GetValue<int>(0));
        Assert.Equal(2.5, loaded["double"].GetValue<double>(0));
        Assert.Equal("None", loaded["enum"].GetValue<EnumValue>("Uniform").Value);
        Assert.Equal(new[] { "Uniform", "None" }, loaded["enum"].GetValue<EnumValue>(null).Values);
        Assert.Equal("C:\\a b\\c.xps", loaded["file"].GetValue<FilePath>(null).Path);
        Assert.Equal(values["dictionary"], loaded["dictionary"].GetValue<Dictionary<string, string>>(null));
        Assert.Equal(values["list"], loaded["list"].GetValue<List<string>>(null));
    }

    // As the settings view's editors do: a choice's editor sets the chosen name, the list editor
    // changes the list it reads and sets it again.
    [Fact]
    public void EditorsChangeTheUserValueAndLeaveTheDefault()
    {
        var list = ApplicationsList.LoadAppSettings(File("settings.ini",
            "<Applications><Application Name='FrontFace.TK.Core'>" +
            "<Setting Key='ImageStretching' Type='enum' Values='Uniform,UniformToFill,None'>Uniform</Setting>" +
            "<Setting Key='AllowedWebSites' Type='list'><Item>a.com</Item></Setting>" +
            "</Application></Applications>"), true, false);
        var user = list[0].UserSettings;

        // Setting ConvertedValue to a plain name keeps the choices from the default's Values
        // attribute, so the EnumValue that is read has all three.
        user["ImageStretching"].ConvertedValue = "None";
        var choice = user["ImageStretching"].GetValue<EnumValue>(null);
        Assert.Equal("None", choice.Value);
        Assert.Equal(new[] { "Uniform", "UniformToFill", "None" }, choice.Values);

        var sites = (List<string>)user["AllowedWebSites"].ConvertedValue;
        sites.Add("b.org");
        user["AllowedWebSites"].SetValue(sites);
        // Adding after SetValue must not reach the stored value, which still holds only a.com and
        // b.org.
        sites.Add("c.net");
        Assert.Equal(new[] { "a.com", "b.org" }, user["AllowedWebSites"].GetValue<List<string>>(null));

        // Edits go to the user settings, and the default still says Uniform.
        Assert.Equal("Uniform", list[0].DefaultSettings["ImageStretching"].GetValue<EnumValue>(null).Value);
    }

    [Fact]
    public void MissingFileGivesEmptyListAndBrokenFileThrows()
    {
        Assert.Empty(ApplicationsList.LoadAppSettings(Path.Combine(folder, "none.ini"), true, false));
        // A truncated document throws an XmlException or a subclass of it, which ThrowsAny
        // accepts.
        Assert.ThrowsAny<XmlException>(() => ApplicationsList.LoadAppSettings(File("broken.ini", "<Applications><Appl"), true, false));
    }
}
