using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using PritaVan.Common;
using PritaVan.Registry;
using Xunit;

namespace PritaVan.Tests
{
    /// <summary>
    /// Test helper: the DA web service as the IIS stand-in's start command (stubs/iis/iis.sh) serves it,
    /// on a free port with a fresh run folder; stopped when the collection's tests are done. The test
    /// process works in the run folder too, so that its Windows paths and the service's meet.
    /// </summary>
    public class ServiceFixture : IDisposable
    {
        // the source checkout the tests were built in
        public static string stTop = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
        public string stRunDir;
        public string stUrl;
        protected string stScript;
        protected string stStartDir = Directory.GetCurrentDirectory();
        protected int nPort;

        public ServiceFixture() : this(Path.Combine(Path.GetTempPath(), "da-run-" + Guid.NewGuid().ToString("N")))
        {
            Directory.CreateDirectory(stRunDir);
            Directory.SetCurrentDirectory(stRunDir);
            Install();
            Start();
            // the service reads the edition's keys at its first call and keeps them (Mono's registry),
            // so it reads them now, before a console test writes the console's own
            new DAWebServiceClient(stUrl).RefreshPaths();
        }

        /// <summary>
        /// The service of a run folder, on a free port; Start starts it.
        /// </summary>
        internal ServiceFixture(string stRunFolder)
        {
            stRunDir = stRunFolder;
            stScript = Path.Combine(stTop, "stubs", "iis", "iis.sh");

            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            nPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            stUrl = "http://localhost:" + nPort + "/DAWebService/DAWebService.asmx";
        }

        public void Start()
        {
            Run("start");
            for (int i = 0; ; i++)
            {
                try
                {
                    using (WebResponse response = WebRequest.Create(stUrl).GetResponse())
                    {
                        break;
                    }
                }
                catch (WebException) when (i < 120)
                {
                    Thread.Sleep(500);
                }
            }
        }

        /// <summary>
        /// What the console installer leaves for the service: the edition's folders and the trial it sets
        /// up. Written before the start, as the service reads each registry key once (Mono's file registry
        /// keeps a key it has loaded and does not see later changes from other processes).
        /// </summary>
        protected void Install()
        {
            WHSRegistry registry = new WHSRegistry(true);
            registry.WriteAppFolderAndSubFolders(@"C:\Program Files\Digital ArcHound");
            registry.WriteSharedFolderAndVaultFolder(@"D:\shares\Docs", "Docs");
            Share(registry.GetSharedFolder(), registry.GetSharedFolderUNC());
            Share(registry.GetCacheFolder(), registry.GetCacheFolderUNC());

            Customer trial = new Customer(Handle.SWFam.WHS, Handle.HSType.HEY, new Fingerprint().ToString());
            trial.swtype = Handle.SWType.Server;
            trial.licstat = Customer.LicStat.NOOP;
            trial.lictype = Customer.LicType.TEMP_LIC_15;
            trial.Dokie(DateTime.Now);
            registry.WriteLicense(trial.ToString());

            Flush(registry);
        }

        // the edition's keys and the licence's second copy written out for the service to read at once
        // (Mono writes a changed key some seconds later, or when the process ends)
        public static void Flush(WHSRegistry registry)
        {
            Microsoft.Win32.Registry.LocalMachine.OpenSubKey(registry.stKeyRoot).Flush();
            Microsoft.Win32.Registry.LocalMachine.OpenSubKey(CommonServerRegistry.stAHRegKeyCrypt + registry.stAHRegKeyTemp1).Flush();
        }

        // shared as Windows shares it: \\MACHINE\NAME is the link MACHINE/NAME to the folder
        protected static void Share(string stFolder, string stName)
        {
            Directory.CreateDirectory(Environment.MachineName);
            symlink(Path.GetFullPath(stFolder), Path.Combine(Environment.MachineName, stName));
        }

        // libc's symlink, through the Windows path stand-in
        [DllImport("__Internal")]
        private static extern int symlink(string stTarget, string stLink);

        public void Run(string stCommand)
        {
            ProcessStartInfo psi = new ProcessStartInfo("bash", "\"" + stScript + "\" " + stCommand);
            psi.UseShellExecute = false;
            psi.EnvironmentVariables["PORT"] = nPort.ToString();
            psi.EnvironmentVariables["RUN_DIR"] = stRunDir;
            using (Process process = Process.Start(psi))
            {
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new Exception("iis.sh " + stCommand + " failed; see " + Path.Combine(stRunDir, "iis"));
                }
            }
        }

        public void Dispose()
        {
            Run("stop");
            Directory.SetCurrentDirectory(stStartDir);
            Directory.Delete(stRunDir, true);
        }
    }

    [CollectionDefinition("Service")]
    public class ServiceCollection : ICollectionFixture<ServiceFixture>
    {
    }
}
