/*
 * Manages Windows shares through the WMI class Win32_Share. GetNamedShare scans every instance for
 * a matching name and wraps the first one found. Delete invokes the WMI method on that wrapped
 * object. The static Create fills the class method's input parameters. Both Delete and Create turn
 * the WMI ReturnValue into a MethodStatus.
 */
using System;
using System.Management;

namespace Microsoft.HomeServer.HomeServerConsoleTab.ArcHound
{
    /// <summary>
    /// A Windows share, found, created and deleted through the WMI class Win32_Share.
    /// </summary>
    public class Win32Share
    {
        public enum ShareType : uint
        {
            /// <summary>
            /// Only the disk drive type is listed. Create sends it as uint, matching the unsigned
            /// WMI Type parameter.
            /// </summary>
            DiskDrive = 0
        }

        /// <summary>
        /// The return values of the Win32_Share methods.
        /// </summary>
        public enum MethodStatus : uint
        {
            Success = 0,
            AccessDenied = 2,
            UnknownFailure = 8,
            InvalidName = 9,
            InvalidLevel = 10,
            InvalidParameter = 21,
            DuplicateShare = 22,
            RedirectedPath = 23,
            UnknownDeviceOrDirectory = 24,
            NetNameNotFound = 25
        }

        protected ManagementObject share;

        public Win32Share(ManagementObject mo)
        {
            share = mo;
        }

        /// <summary>
        /// The share of that name, or null when there is none.
        /// </summary>
        public static Win32Share GetNamedShare(string stName)
        {
            ManagementClass mc = new ManagementClass("Win32_Share");
            foreach (ManagementObject mo in mc.GetInstances())
            {
                // The comparison ignores case, so "Docs" matches "DOCS". The first match is
                // returned and the remaining instances are not checked.
                if (string.Compare((string)mo["Name"], stName, true) == 0)
                {
                    return new Win32Share(mo);
                }
            }
            return null;
        }

        public MethodStatus Delete()
        {
            ManagementBaseObject outParams = share.InvokeMethod("Delete", null, null);
            // The ReturnValue is converted to UInt32 and cast to MethodStatus. A code outside the
            // listed values still casts, giving an unnamed enum value.
            return (MethodStatus)Convert.ToUInt32(outParams.Properties["ReturnValue"].Value);
        }

        public static MethodStatus Create(string stPath, string stName, ShareType type, int nMaximumAllowed, string stDescription, string stPassword)
        {
            ManagementClass mc = new ManagementClass("Win32_Share");
            ManagementBaseObject inParams = mc.GetMethodParameters("Create");
            inParams["Path"] = stPath;
            inParams["Name"] = stName;
            inParams["Type"] = (uint)type;
            inParams["MaximumAllowed"] = nMaximumAllowed;
            inParams["Description"] = stDescription;
            inParams["Password"] = stPassword;

            // The method is invoked on the class rather than on an instance, since the share does
            // not exist yet.
            ManagementBaseObject outParams = mc.InvokeMethod("Create", inParams, null);
            return (MethodStatus)Convert.ToUInt32(outParams.Properties["ReturnValue"].Value);
        }
    }
}
