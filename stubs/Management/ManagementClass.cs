// Stand-in for WMI (System.Management): a WMI class of this machine and its instances.
// Win32_LogicalDisk and Win32_Share have instances; every other class (processor, BIOS, ...) has none.
using System.Collections.Generic;

namespace System.Management
{
    public class ManagementClass : ManagementObject
    {
        // "Win32_Share", or a full path such as "\\SERVER\root\cimv2:Win32_Share"
        public ManagementClass(string stPath) : base(stPath.Substring(stPath.LastIndexOf(':') + 1))
        {
        }

        public ManagementObjectCollection GetInstances()
        {
            return new ManagementObjectCollection(Instances(stClassName));
        }

        internal static List<ManagementObject> Instances(string stClassName)
        {
            switch (stClassName.ToLower())
            {
                case "win32_logicaldisk":
                    return LogicalDisks.GetInstances();
                case "win32_share":
                    return Shares.GetInstances();
                default:
                    return new List<ManagementObject>();
            }
        }
    }
}
