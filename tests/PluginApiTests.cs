using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using FrontFace.Plugin;
using PluginSupport;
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
        Assert.Null(PluginLoader.LoadPlugin(typeof(Assert).Assembly.Location, "", Frameworks.FrontFaceForTouchKiosks));
        Assert.Null(PluginLoader.LoadPlugin(typeof(NotAPlugin).Assembly.Location, "", Frameworks.FrontFaceForTouchKiosks));
    }

    [Fact]
    public void FindPluginsGivesEmptyListForMissingFolder()
    {
        Assert.Empty(PluginSearcher.FindPlugins(Path.Combine(Path.GetTempPath(), "no-such-plugin-folder")));
    }

    static byte[] Decode(params byte[] resource) => ResourceDecoder.DecodeResource(0, new MemoryStream(resource));

    static byte[] Concat(params byte[][] parts)
    {
        var all = new MemoryStream();
        foreach (var part in parts)
            all.Write(part, 0, part.Length);
        return all.ToArray();
    }

    [Fact]
    public void DecodeResourceReturnsPlainDataAfterHeader()
    {
        Assert.Equal(new byte[] { 1, 2, 3 }, Decode(0xFF, 0, 1, 2, 3));
    }

    [Fact]
    public void DecodeResourceInflatesCompressedData()
    {
        var data = new byte[500];
        for (int i = 0; i < data.Length; i++)
            data[i] = (byte)(i % 7);
        var packed = new MemoryStream();
        using (var deflate = new DeflateStream(packed, CompressionMode.Compress))
            deflate.Write(data, 0, data.Length);

        Assert.Equal(data, Decode(Concat(new byte[] { 0xF7, 0 }, packed.ToArray())));
    }

    [Fact]
    public void DecodeResourceDecryptsDesDataWithStoredKey()
    {
        var iv = new byte[] { 8, 7, 6, 5, 4, 3, 2, 1 };
        var key = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 };
        var data = new byte[45];
        for (int i = 0; i < data.Length; i++)
            data[i] = (byte)(i * 3);
        var des = new DESCryptoServiceProvider { IV = iv, Key = key };
        var cipher = des.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);

        Assert.Equal(data, Decode(Concat(new byte[] { 0xFD, 0 }, iv, key, cipher)));
    }
}
