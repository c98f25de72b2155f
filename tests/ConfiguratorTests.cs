using System;
using System.Runtime.InteropServices;
using App.Dialogs;
using Xunit;

public class ConfiguratorTests
{
    [Fact]
    public void ShellStructsKeepTheShellsLayoutInThisProcess()
    {
        // The browse dialog writes the image index after seven pointer-sized fields.
        Assert.Equal(7 * IntPtr.Size, Marshal.OffsetOf(typeof(ShellApi.BrowseInfo), "ImageIndex").ToInt32());
        Assert.Equal(8 * IntPtr.Size, Marshal.SizeOf(typeof(ShellApi.BrowseInfo)));
        // A display name's union starts at the next pointer boundary and holds a 260-byte string.
        Assert.Equal(IntPtr.Size, Marshal.OffsetOf(typeof(ShellApi.StrRet), "Value").ToInt32());
        Assert.True(Marshal.SizeOf(typeof(ShellApi.StrRet)) >= IntPtr.Size + 260);
    }
}
