/*
 * Checks that the plug-in loader and searcher give null or an empty list, rather than an
 * exception, for a missing file, an assembly without a Plugin attribute, an attribute naming a
 * class that is no plug-in, or a missing folder.
 */
using System.IO;
using FrontFace.Plugin;
using Xunit;

// The test assembly names a class that is no Plugin, as a broken plug-in would.
[assembly: Plugin("NotAPlugin", "Broken")]

public class NotAPlugin { }

public class PluginApiTests
{
    [Fact]
    public void LoadPluginGivesNullForMissingFileForNoAttributeAndForNoPluginClass()
    {
        Assert.Null(PluginLoader.LoadPlugin(Path.Combine(Path.GetTempPath(), "missing-plugin.dll"), "", Frameworks.FrontFaceForTouchKiosks));
        // The xUnit assembly carries no Plugin attribute.
        Assert.Null(PluginLoader.LoadPlugin(typeof(Assert).Assembly.Location, "", Frameworks.FrontFaceForTouchKiosks));
        Assert.Null(PluginLoader.LoadPlugin(typeof(NotAPlugin).Assembly.Location, "", Frameworks.FrontFaceForTouchKiosks));
    }

    [Fact]
    public void FindPluginsGivesEmptyListForMissingFolder()
    {
        Assert.Empty(PluginSearcher.FindPlugins(Path.Combine(Path.GetTempPath(), "no-such-plugin-folder")));
    }
}
