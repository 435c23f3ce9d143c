// Stand-in for Windows Installer running an assembly's installer classes as custom actions
// (Mono's installutil leaves Installer.Context null, and Mono's AssemblyInstaller runs nothing).
// Usage: InstallerHost.exe <assembly> [/u]
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Reflection;

namespace Stubs
{
	public class InstallerHost
	{
		public static int Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.WriteLine("Usage: InstallerHost.exe <assembly> [/u]");
				return 2;
			}
			return Run(args[0], args.Length > 1 && args[1].ToLower() == "/u");
		}

		/// <summary>
		/// Creates each public [RunInstaller(true)] installer of the assembly with a Context whose
		/// assemblypath is the assembly's full path, and runs Install + Commit (Rollback when Install
		/// throws), or Uninstall. Returns the exit code.
		/// </summary>
		public static int Run(string stAssembly, bool fUninstall)
		{
			string stPath = Path.GetFullPath(stAssembly);
			// the assembly's own references load from its folder, as they would beside it on Windows
			AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
			{
				string stDll = Path.Combine(Path.GetDirectoryName(stPath), new AssemblyName(e.Name).Name + ".dll");
				return File.Exists(stDll) ? Assembly.LoadFrom(stDll) : null;
			};
			foreach (Type aType in Assembly.LoadFrom(stPath).GetExportedTypes())
			{
				RunInstallerAttribute aRun = (RunInstallerAttribute)Attribute.GetCustomAttribute(aType, typeof(RunInstallerAttribute));
				if (aType.IsAbstract || aRun == null || !aRun.RunInstaller || !typeof(Installer).IsAssignableFrom(aType))
					continue;

				Installer aInstaller = (Installer)Activator.CreateInstance(aType);
				aInstaller.Context = new InstallContext();
				aInstaller.Context.Parameters["assemblypath"] = stPath;
				IDictionary aState = new Hashtable();
				string stStep = fUninstall ? "Uninstall" : "Install";
				try
				{
					Console.WriteLine(stStep + " " + aType.FullName);
					if (fUninstall)
						aInstaller.Uninstall(aState);
					else
						aInstaller.Install(aState);
				}
				catch (Exception ex)
				{
					Console.WriteLine(stStep + " failed: " + ex.Message);
					if (!fUninstall)
					{
						Console.WriteLine("Rollback " + aType.FullName);
						aInstaller.Rollback(aState);
					}
					return 1;
				}
				if (!fUninstall)
				{
					Console.WriteLine("Commit " + aType.FullName);
					aInstaller.Commit(aState);
				}
			}
			return 0;
		}
	}
}
