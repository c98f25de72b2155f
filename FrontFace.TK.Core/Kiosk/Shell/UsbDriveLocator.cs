/*
 * Lists ready removable drives and maps a drive name to a device identifier through WMI.
 * GetDeviceIdForDrive stores the normalised drive name and a cleared result in instance fields.
 * FindDeviceId then reads the name and writes the result, so concurrent calls on one instance
 * would overwrite each other. The lookup walks partition-to-logical-disk link objects, takes the
 * disk number from the matching link, finds the disk with that number, and reduces one of its
 * properties to a short identifier.
 */
using System.Collections.Generic;
using System.IO;
using System.Management;

namespace Kiosk.Shell
{
    internal sealed class UsbDriveLocator
    {
        private string deviceId; private string driveName;
        public UsbDriveLocator() { }
        public List<string> GetRemovableDrives()
        {
            return GetRemovableDrives(string.Empty);
        }
        public List<string> GetRemovableDrives(string volumeLabel)
        {
            List<string> drives = new List<string>();
            // An empty label means no filter. Drives that are not ready are skipped, because
            // reading their volume label would fail.
            foreach (DriveInfo drive in DriveInfo.GetDrives()) { if (drive.DriveType == DriveType.Removable) { if (drive.IsReady) { if (!(volumeLabel == string.Empty)) { if (!(drive.VolumeLabel == volumeLabel)) { continue; } } drives.Add(drive.RootDirectory.ToString().TrimEnd(PluginSupport.StringPool.ReadString(962).ToCharArray())); } } }
            return drives;
        }
        public string GetDeviceIdForDrive(string driveName)
        {
            // The name is uppercased and given the pooled suffix when it lacks it, so that it
            // compares equal to the values read from WMI. Clearing deviceId first makes a failed
            // lookup return an empty string.
            this.driveName = driveName.ToUpper(); deviceId = string.Empty; if (!this.driveName.Contains(PluginSupport.StringPool.ReadString(967))) { this.driveName += PluginSupport.StringPool.ReadString(967); } FindDeviceId(); return deviceId;
        }
        private void FindDeviceId()
        {
            using (ManagementObjectSearcher partitionSearcher = new ManagementObjectSearcher(PluginSupport.StringPool.ReadString(970)))
            using (ManagementObjectCollection partitionLinks = partitionSearcher.Get())
            foreach (ManagementObject partitionLink in partitionLinks)
            {
                // The disk number comes from the first comma-separated part of the partition name,
                // with its first six characters dropped and the rest trimmed. For example, "abcdef
                // 2" yields "2".
                string logicalName = GetDelimitedValue(partitionLink[PluginSupport.StringPool.ReadString(1055)].ToString()); string partitionName = GetDelimitedValue(partitionLink[PluginSupport.StringPool.ReadString(1074)].ToString()); char[] separators = new char[1]; separators[0] = ','; string[] partitionParts = partitionName.Split(separators); string diskNumber = partitionParts[0].Remove(0, 6).Trim();
                // The comparison is exact and case-sensitive, which is why driveName was
                // uppercased.
                if (logicalName == driveName)
                {
                    // A disk must match both the number and a second property. The
                    // non-short-circuit & reads both properties every time, and when several disks
                    // match, the last one wins.
                    using (ManagementObjectSearcher diskSearcher = new ManagementObjectSearcher(PluginSupport.StringPool.ReadString(1095)))
                    using (ManagementObjectCollection disks = diskSearcher.Get())
                    foreach (ManagementObject disk in disks) { if (disk[PluginSupport.StringPool.ReadString(1154)].ToString() == PluginSupport.StringPool.ReadString(1163) + diskNumber & disk[PluginSupport.StringPool.ReadString(1198)].ToString() == PluginSupport.StringPool.ReadString(1225)) { deviceId = ParseDeviceId(disk[PluginSupport.StringPool.ReadString(1232)].ToString()); } }
                }
            }
        }
        /// <summary>
        /// Keeps the last backslash segment up to its first '&amp;'. For example,
        /// "A\B\C&amp;D&amp;E" yields "C".
        /// </summary>
        private string ParseDeviceId(string devicePath)
        {
            char[] pathSeparators = new char[1]; pathSeparators[0] = '\\';
            string[] segments = devicePath.Split(pathSeparators);
            int lastIndex = segments.Length - 1; string lastSegment = segments[lastIndex]; char[] partSeparators = new char[1]; partSeparators[0] = '&';
            string[] parts = lastSegment.Split(partSeparators);
            string result = parts[0];
            return result;
        }
        private string GetDelimitedValue(string text)
        {
            // Returns the text between the first two occurrences of the pooled delimiter. For
            // example, with '|' as the delimiter, "a|b|c" yields "b". The input must contain the
            // delimiter at least twice.
            string value = ""; int start = 0; int end = 0; start = text.IndexOf(PluginSupport.StringPool.ReadString(1255)); end = text.IndexOf(PluginSupport.StringPool.ReadString(1255), start + 1); value = text.Substring(start + 1, end - start - 1); return value;
        }
    }
}
