// Stand-in for WMI (System.Management): the Win32_LogicalDisk instances, one per fixed drive of this machine.
// A fixed drive is a mounted file system on a block device (/proc/filesystems marks the others "nodev"),
// or the root file system; each device counts once. Name is the mount point.
using System.Collections.Generic;
using System.IO;
using Mono.Unix;
using Mono.Unix.Native;

namespace System.Management
{
    internal static class LogicalDisks
    {
        internal static List<ManagementObject> GetInstances()
        {
            List<ManagementObject> disks = new List<ManagementObject>();
            List<string> pseudoTypes = new List<string>();
            List<string> devices = new List<string>();

            foreach (string stLine in File.ReadAllLines("/proc/filesystems"))
            {
                if (stLine.StartsWith("nodev"))
                {
                    pseudoTypes.Add(stLine.Substring(5).Trim());
                }
            }

            foreach (string stLine in File.ReadAllLines("/proc/mounts"))
            {
                string[] fields = stLine.Split(' ');
                string stDevice = fields[0];
                string stMount = fields[1].Replace("\\040", " ");
                string stType = fields[2];
                Statvfs stat;

                if ((pseudoTypes.Contains(stType) && stMount != "/") || devices.Contains(stDevice)
                    || !Directory.Exists(stMount) || Syscall.statvfs(stMount, out stat) != 0)
                {
                    continue;
                }
                devices.Add(stDevice);

                ManagementObject disk = new ManagementObject("Win32_LogicalDisk");
                disk.values["Name"] = stMount;
                disk.values["DriveType"] = (uint)3;
                disk.values["Description"] = "Local Fixed Disk";
                disk.values["FileSystem"] = stType;
                disk.values["Size"] = stat.f_blocks * stat.f_frsize;
                disk.values["FreeSpace"] = stat.f_bavail * stat.f_frsize;
                disk.values["VolumeName"] = GetLabel(stDevice);
                // The file system ID (as "stat -f" prints it), which the kernel takes from the volume's UUID
                disk.values["VolumeSerialNumber"] = string.Format("{0:X8}{1:X8}", (uint)stat.f_fsid, (uint)(stat.f_fsid >> 32));
                disks.Add(disk);
            }
            return disks;
        }

        private static string GetLabel(string stDevice)
        {
            const string stLabels = "/dev/disk/by-label";
            if (Directory.Exists(stLabels) && File.Exists(stDevice))
            {
                foreach (string stLink in Directory.GetFiles(stLabels))
                {
                    if (UnixPath.GetCompleteRealPath(stLink) == UnixPath.GetCompleteRealPath(stDevice))
                    {
                        return Path.GetFileName(stLink);
                    }
                }
            }
            return "";
        }
    }
}
