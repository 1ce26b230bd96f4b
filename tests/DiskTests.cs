/*
 * Checks GetDiskID and GetDiskNumber against a folder of fake disks made per test. NewSysBlock
 * points SYS_BLOCK at a new temp folder in both the native environment and the managed one;
 * AddDisk adds a disk folder whose device link points into a devices folder. The tests depend on
 * libc and symbolic links, so they need a Unix-like system.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

namespace Dorvitec.Commons.Tests
{
    public class DiskTests
    {
        [DllImport("libc")]
        private static extern int setenv(string name, string value, int overwrite);

        // Gives both stand-ins a folder of disks of the test's own; the native one reads the
        // process environment, which Environment.SetEnvironmentVariable leaves alone.
        private static string NewSysBlock()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            // The last argument 1 replaces any SYS_BLOCK value left by an earlier test.
            setenv("SYS_BLOCK", folder, 1);
            Environment.SetEnvironmentVariable("SYS_BLOCK", folder);
            return folder;
        }

        private static string AddDisk(string folder, string name)
        {
            // The link target lives under devices, which sits beside the disks but is skipped
            // because it has no device entry of its own.
            string device = Directory.CreateDirectory(Path.Combine(folder, "devices", name)).FullName;
            Directory.CreateDirectory(Path.Combine(folder, name));
            Directory.CreateSymbolicLink(Path.Combine(folder, name, "device"), device);
            // Returns the link target's full path, which is the PNPDeviceID the disk should
            // report.
            return device;
        }

        [Fact]
        public void GetDiskIDTrimsTheSerialAndDropsNuls()
        {
            string folder = NewSysBlock();
            AddDisk(folder, "sda");
            // Leading spaces, NUL characters, a trailing space and the newline all disappear,
            // leaving "WD-42".
            File.WriteAllText(Path.Combine(folder, "sda", "serial"), "  WD\0-4\02 \n");

            Assert.Equal("WD-42", Utils.GetDiskID());
        }

        [Fact]
        public void GetDiskNumberGivesTheLastDisk()
        {
            string folder = NewSysBlock();
            AddDisk(folder, "sda");
            string last = AddDisk(folder, "sdb");
            // zram0 has no device link, so it is not counted as a disk.
            Directory.CreateDirectory(Path.Combine(folder, "zram0"));

            // Disks are taken in ordinal name order, so sdb is last and its device folder is
            // expected.
            Assert.Equal(last, Utils.GetDiskNumber());
        }

        [Fact]
        public void WithNoDiskBothGiveEmptyText()
        {
            // A folder with no disks leads both calls into their error path.
            NewSysBlock();
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            // Console output is captured to check the error message, then restored in finally so
            // later tests write to the real console.
            Console.SetOut(output);
            try
            {
                Assert.Equal("", Utils.GetDiskID());
                Assert.Equal("", Utils.GetDiskNumber());
            }
            finally
            {
                Console.SetOut(console);
            }
            // The error text GetDiskID or GetDiskNumber writes when no disk is found.
            Assert.Contains("获取硬盘序列号出错", output.ToString());
        }
    }
}
