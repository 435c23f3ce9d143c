// Stand-in for WMI (System.Management): the Win32_Share instances and their Create / Delete methods.
// Shares are recorded where Windows keeps them: one REG_MULTI_SZ value per share under
// HKLM\SYSTEM\CurrentControlSet\Services\LanmanServer\Shares. Return values are those of Win32_Share.
// As \\MACHINE\NAME reaches the shared folder, a share is also a link MACHINE/NAME to it in the working folder.
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace System.Management
{
    internal static class Shares
    {
        private const string stSharesKey = @"SYSTEM\CurrentControlSet\Services\LanmanServer\Shares";
        private const uint nUnlimited = uint.MaxValue;

        // In parameters of Win32_Share.Create, in their order
        internal static readonly string[] stCreateParams = { "Path", "Name", "Type", "MaximumAllowed", "Description", "Password", "Access" };

        // libc's symlink, through the Windows path stand-in (stubs/winpaths) where it is loaded
        [DllImport("__Internal")]
        private static extern int symlink(string stTarget, string stLink);

        internal static uint Invoke(string stMethodName, ManagementObject target, ManagementBaseObject inParams)
        {
            switch (stMethodName)
            {
                case "Create":
                    return Create(inParams);
                case "Delete":
                    return Delete(Convert.ToString(target["Name"]));
            }
            throw new ManagementException("Invalid method");
        }

        /// <summary>
        /// Only shares recorded under the LanmanServer key are listed; Windows' Win32_Share also
        /// lists special shares such as IPC$ and ADMIN$, which that key does not hold.
        /// </summary>
        internal static List<ManagementObject> GetInstances()
        {
            List<ManagementObject> shares = new List<ManagementObject>();
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(stSharesKey))
            {
                foreach (string stName in key == null ? new string[0] : key.GetValueNames())
                {
                    Dictionary<string, string> lines = new Dictionary<string, string>();
                    foreach (string stLine in (string[])key.GetValue(stName))
                    {
                        int nEq = stLine.IndexOf('=');
                        if (nEq > 0)
                        {
                            lines[stLine.Substring(0, nEq)] = stLine.Substring(nEq + 1);
                        }
                    }
                    string stRemark;
                    lines.TryGetValue("Remark", out stRemark);
                    uint nMaxUses = uint.Parse(lines["MaxUses"]);

                    ManagementObject share = new ManagementObject("Win32_Share");
                    share.values["Name"] = stName;
                    share.values["Path"] = lines["Path"];
                    share.values["Caption"] = stRemark;
                    share.values["Description"] = stRemark;
                    share.values["Type"] = uint.Parse(lines["Type"]);
                    share.values["AllowMaximum"] = nMaxUses == nUnlimited;
                    share.values["MaximumAllowed"] = nMaxUses == nUnlimited ? null : (object)nMaxUses;
                    share.values["AccessMask"] = null;
                    share.values["InstallDate"] = null;
                    share.values["Status"] = "OK";
                    shares.Add(share);
                }
            }
            return shares;
        }

        /// <summary>
        /// Password and Access are never read here, so the share gets no security descriptor,
        /// whereas Win32_Share.Create applies Access to the new share.
        /// </summary>
        private static uint Create(ManagementBaseObject inParams)
        {
            string stName = Convert.ToString(inParams["Name"]);
            string stPath = Convert.ToString(inParams["Path"]);
            object oMax = inParams["MaximumAllowed"];

            if (stName.Length == 0 || stPath.Length == 0)
            {
                return 21;  // Invalid parameter
            }
            if (FindName(stName) != null)
            {
                return 22;  // Duplicate share
            }
            if (!Directory.Exists(stPath))
            {
                return 24;  // Unknown device or directory
            }

            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(stSharesKey))
            {
                key.SetValue(stName, new string[] {
                    "CSCFlags=0",
                    "MaxUses=" + (oMax == null ? nUnlimited : Convert.ToUInt32(oMax)),
                    "Path=" + stPath,
                    "Permissions=0",
                    "Remark=" + Convert.ToString(inParams["Description"]),
                    "Type=" + Convert.ToUInt32(inParams["Type"]) }, RegistryValueKind.MultiString);
            }
            Directory.CreateDirectory(Environment.MachineName);
            symlink(Path.GetFullPath(stPath), Path.Combine(Environment.MachineName, stName));
            return 0;
        }

        private static uint Delete(string stName)
        {
            string stFound = FindName(stName);
            if (stFound == null)
            {
                return 25;  // Net name not found
            }

            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(stSharesKey, true))
            {
                key.DeleteValue(stFound);
            }
            File.Delete(Path.Combine(Environment.MachineName, stFound));
            return 0;
        }

        // The recorded name of a share (share names are not case sensitive), or null
        private static string FindName(string stName)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(stSharesKey))
            {
                foreach (string stRecorded in key == null ? new string[0] : key.GetValueNames())
                {
                    if (string.Equals(stRecorded, stName, StringComparison.OrdinalIgnoreCase))
                    {
                        return stRecorded;
                    }
                }
            }
            return null;
        }
    }
}
