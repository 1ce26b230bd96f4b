// Stand-in for System.Management (WMI), which Linux doesn't have: only the class Win32_DiskDrive,
// whose instances are the disks under /sys/block (or the folder that SYS_BLOCK names) that have a
// device, in name order; each one's PNPDeviceID is the path that its device link resolves to.
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    public class ManagementClass
    {
        private string path;

        public ManagementClass(string path)
        {
            this.path = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            if (path != "Win32_DiskDrive") throw new NotSupportedException("The stand-in knows only Win32_DiskDrive.");

            string folder = Environment.GetEnvironmentVariable("SYS_BLOCK") ?? "/sys/block";
            List<string> disks = new List<string>(Directory.GetFileSystemEntries(folder));
            disks.Sort(StringComparer.Ordinal);

            ManagementObjectCollection drives = new ManagementObjectCollection();
            foreach (string disk in disks)
            {
                // The disk's own folder is resolved first, since its device link is relative to it.
                FileSystemInfo diskFolder = new DirectoryInfo(disk);
                diskFolder = diskFolder.ResolveLinkTarget(true) ?? diskFolder;
                FileSystemInfo device = new DirectoryInfo(Path.Combine(diskFolder.FullName, "device"));
                if (!device.Exists) continue;

                ManagementObject drive = new ManagementObject();
                drive.Properties["PNPDeviceID"] = new PropertyData((device.ResolveLinkTarget(true) ?? device).FullName);
                drives.Add(drive);
            }
            return drives;
        }
    }

    public class ManagementObjectCollection : List<ManagementObject>
    {
    }

    public class ManagementObject
    {
        public PropertyDataCollection Properties = new PropertyDataCollection();
    }

    public class PropertyDataCollection : Dictionary<string, PropertyData>
    {
    }

    public class PropertyData
    {
        public object Value;

        public PropertyData(object value)
        {
            Value = value;
        }
    }
}
