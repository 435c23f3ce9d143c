// Stand-in for the Windows Home Server SDK's information class, doing the Home Server's part for real:
// application folders are made under its application folders folder (one folder per GUID, recorded in the
// registry), shared folders are the sub-folders of its shares folder (each shared as the link MACHINE/NAME in
// the working folder, which \\MACHINE\NAME reaches), and client computers are those
// recorded under its registry key. The two folders are settings: the environment variables WHS_APPFOLDERS
// and WHS_SHARES, by default "appfolders" and "shares" in the working folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Microsoft.HomeServer.SDK.Interop.v1
{
    public class WHSInfoClass
    {
        public const string stKeyRoot = @"SOFTWARE\Microsoft\Windows Home Server";
        public const string stAppFoldersKey = stKeyRoot + @"\Application Folders";
        public const string stSharesKey = stKeyRoot + @"\Storage Manager\Shares";
        public const string stComputersKey = stKeyRoot + @"\Computers";

        public string stAppFoldersFolder = GetSetting("WHS_APPFOLDERS", "appfolders");
        public string stSharesFolder = GetSetting("WHS_SHARES", "shares");

        // libc's symlink, through the Windows path stand-in (stubs/winpaths) where it is loaded
        [DllImport("__Internal")]
        private static extern int symlink(string stTarget, string stLink);

        public static string GetSetting(string stName, string stDefault)
        {
            string stValue = Environment.GetEnvironmentVariable(stName);
            return string.IsNullOrEmpty(stValue) ? System.IO.Path.Combine(Environment.CurrentDirectory, stDefault) : stValue;
        }

        public IApplicationFolder CreateApplicationFolder(Guid guid, string stName)
        {
            RegistryKey key = Registry.LocalMachine.CreateSubKey(stAppFoldersKey);
            if (key.GetValue(guid.ToString("B")) != null)
            {
                throw new InvalidOperationException("The application folder " + guid.ToString("B") + " exists already.");
            }
            string stPath = System.IO.Path.Combine(System.IO.Path.Combine(stAppFoldersFolder, guid.ToString("B")), stName);
            Directory.CreateDirectory(stPath);
            key.SetValue(guid.ToString("B"), stPath);
            return new ApplicationFolder(stPath);
        }

        public IApplicationFolder GetApplicationFolder(Guid guid)
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(stAppFoldersKey);
            string stPath = (key == null) ? null : key.GetValue(guid.ToString("B")) as string;
            if (stPath == null)
            {
                throw new ArgumentException("There is no application folder " + guid.ToString("B") + ".");
            }
            return new ApplicationFolder(stPath);
        }

        public void RemoveApplicationFolder(Guid guid)
        {
            // The GUID's folder holds the application folder and the sub-folders named after it.
            string stFolder = System.IO.Path.GetDirectoryName(GetApplicationFolder(guid).Path);
            if (Directory.Exists(stFolder))
            {
                Directory.Delete(stFolder, true);
            }
            Registry.LocalMachine.OpenSubKey(stAppFoldersKey, true).DeleteValue(guid.ToString("B"));
        }

        public Array GetShareInfo()
        {
            List<IShareInfo> shares = new List<IShareInfo>();
            if (Directory.Exists(stSharesFolder))
            {
                Directory.CreateDirectory(Environment.MachineName);
                foreach (string stPath in Directory.GetDirectories(stSharesFolder))
                {
                    string stName = System.IO.Path.GetFileName(stPath);
                    symlink(System.IO.Path.GetFullPath(stPath), System.IO.Path.Combine(Environment.MachineName, stName));
                    shares.Add(new ShareInfo(stName, stPath, Registry.LocalMachine.OpenSubKey(stSharesKey + @"\" + stName)));
                }
            }
            return shares.ToArray();
        }

        public Array GetClientComputerInfo()
        {
            List<IComputerInfo> computers = new List<IComputerInfo>();
            RegistryKey key = Registry.LocalMachine.OpenSubKey(stComputersKey);
            if (key != null)
            {
                foreach (string stName in key.GetSubKeyNames())
                {
                    computers.Add(new ComputerInfo(stName, key.OpenSubKey(stName)));
                }
            }
            return computers.ToArray();
        }
    }
}
