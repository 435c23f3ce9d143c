/*
 * Runs as a setup custom action because of RunInstaller(true). Install records the folder of the
 * installed assembly in the static stInstallPath. Uninstall reads the folder from the registry
 * helper, then calls EliminateFolders to delete known subfolders. The install folder itself is
 * deleted only when Cache has no top-level files and its check does not fail. User messages appear
 * in modal message boxes, and Trace shows one only when fTrace is set.
 */
using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using Microsoft.Win32;
using System.Windows.Forms;
using PritaVan.Common;
using System.Configuration.Install;
using System.Reflection;
using System.Drawing;


namespace PritaVan 
{
	[RunInstaller(true)]
	public class InstallerClass : System.Configuration.Install.Installer
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblImportantMessageInstall;

		public bool fTrace = false;
		/// <summary>
		/// Static and shared by Install, Uninstall and EliminateFolders; it stays empty until one
		/// of the first two sets it.
		/// </summary>
		public static string stInstallPath = "";
		public static string stAppTitle = "DA Document Manager";


		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}



		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InstallerClass));
			this.lblImportantMessageInstall = new System.Windows.Forms.Label();
			// 
			// lblImportantMessageInstall
			// 
			this.lblImportantMessageInstall.AccessibleDescription = null;
			this.lblImportantMessageInstall.AccessibleName = null;
			resources.ApplyResources(this.lblImportantMessageInstall, "lblImportantMessageInstall");
			this.lblImportantMessageInstall.Font = null;
			this.lblImportantMessageInstall.Name = "lblImportantMessageInstall";
		}
		
		public InstallerClass()
		{
			InitializeComponent();
		}
//=====================================================================

		public override void Install(System.Collections.IDictionary stateSaver)
		{
			base.Install(stateSaver);

			try
			{
				// Save the install path - Used to eliminate later.
				stInstallPath = this.Context.Parameters["assemblypath"];
				// Drops the file name, so C:\App\x.dll gives C:\App.
				stInstallPath = System.IO.Path.GetDirectoryName(stInstallPath);
			}
			catch(Exception ex)
			{
				// A failure only shows a message; the install goes on and stInstallPath keeps its
				// earlier value.
				MessageBox.Show("DA: " + ex.Message.ToString());
			}

		}

//=====================================================================

		public override void Commit(System.Collections.IDictionary savedState)
		{
			base.Commit(savedState);
		}
//=====================================================================
//  Uninstall

		public override void Uninstall(System.Collections.IDictionary savedState)
		{
			//============
			PritaVan.Registry.WHSClientRegistry aRegistry = new PritaVan.Registry.WHSClientRegistry(true);
			// The path comes from the registry, not from the value Install stored, and must be set
			// before EliminateFolders builds its paths from it.
			stInstallPath = aRegistry.GetInstallFolder();

			EliminateFolders();

			base.Uninstall(savedState);

		}
 

		public void EliminateFolders()
		{
			try
			{
				// Starts true, so the root folder is deleted unless the Cache check below sets it
				// to false.
				bool fOkToDeleteCache = true;
				if( fOkToDeleteCache)
				{
					FolderHelper.EliminateFolder(stInstallPath + "\\backup");
					FolderHelper.EliminateFolder(stInstallPath + "\\Binder");
					try
					{
						// Only files directly inside Cache count; an error here keeps the root folder,
						// and the remaining folders are still removed.
						if ( System.IO.Directory.Exists(stInstallPath + "\\Cache" ) )
						{
							String[] aFiles = System.IO.Directory.GetFiles(stInstallPath + "\\Cache");
							// Files in Cache's subfolders do not count here; any top-level file
							// keeps both Cache and the root.
							if( aFiles.Length == 0 )
								FolderHelper.EliminateFolder(stInstallPath + "\\Cache");
							else
								fOkToDeleteCache = false;
						}
					}
					catch
					{
						fOkToDeleteCache = false;
					}

					FolderHelper.EliminateFolder(stInstallPath + "\\Scan");
					FolderHelper.EliminateFolder(stInstallPath + "\\temp");
					FolderHelper.EliminateFolder(stInstallPath + "\\help");
					FolderHelper.EliminateFolder(stInstallPath + "\\license");
					FolderHelper.EliminateFolder(stInstallPath + "\\recycler");

					// The root goes last, after the subfolders have been deleted one by one.
					if (fOkToDeleteCache )
					{
						FolderHelper.EliminateFolder(stInstallPath);
					}
				}
			}
			catch(Exception ex)
			{
				// An exception from a helper call skips the deletions after it, and the user only
				// sees this notice.
				PopupMessage("Not all folders could be removed.  " + ex.Message);
			}
		}
		

			
		public bool Trace(string stMessage)
		{
			bool fOk = false;
			if( this.fTrace )
				fOk = PopupMessage(stMessage);
			return(fOk);
		}

		public bool PopupMessage(string stMessage)
		{
			bool fOk = false;
			
			DialogResult aResult = MessageBox.Show(stMessage, stAppTitle, MessageBoxButtons.OK);
			// The box offers only OK, so this is true unless the dialog returns some other result.
			fOk = aResult == DialogResult.OK ? true : false;
			return(fOk);
		}

		public bool AskQuestion(string stMessage)
		{
			bool fOk = false;
			
			DialogResult aResult = MessageBox.Show(stMessage, stAppTitle, MessageBoxButtons.YesNo);
			// Only a Yes answer gives true.
			fOk = aResult == DialogResult.Yes ? true : false;
			return(fOk);
		}
	}
}
