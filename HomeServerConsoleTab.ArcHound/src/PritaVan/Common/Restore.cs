/*
 * Copies a backup's PDF files, and optionally every file of its data folder, from source to
 * destination folders while updating a WinForms progress bar and status label. Callers set the
 * directory properties before calling RestoreNow. It creates the destination folders through
 * FolderHelper, overwrites existing files, records each failed copy in FilesMissed and builds a
 * summary in Results from localized format strings. RestoreDirSize totals the source folder's file
 * sizes for that summary.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using PritaVan.Common;
using Microsoft.HomeServer.HomeServerConsoleTab.ArcHound;

namespace PritaVan.Common
{
	public class Restore
	{
		public List<BackupFile> FilesMissed = new List<BackupFile>();
		protected int nNumFilesRestored = 0;
		protected int nNumDatabaseFilesRestored = 0;
		protected bool fRestoreDB = false;
		protected DateTime dtStartTime = DateTime.Now;
		protected string stSourceDir = "";
		protected string stSourceDataDir = "";
		protected string stDestDir = "";
		protected string stDestDataDir = "";
		protected DateTime dtLastRestoreTime = DateTime.Now;
		protected string stResults = "";
		protected string stDBDir = "";
		/// <summary>
		/// These format strings are read from WHSSettings when each Restore is created.
		/// </summary>
		protected string stSummaryStringFiles = WHSSettings.Instance.TxText.RestoredFilesSummaryFormat;
		protected string stSummaryStringDB = WHSSettings.Instance.TxText.RestoredDBSummaryFormat;
		protected string stThousandsFormat = WHSSettings.Instance.TxText.ThousandsFormat;

		public Restore(string dbfolder, bool restoreDB)
		{
			stDBDir = dbfolder;
			fRestoreDB = restoreDB;
		}

		public DateTime RestoreStartTime
		{
			get { return dtStartTime; }
			set { dtStartTime = value; }
		}

		public string SourceDirectory
		{
			get { return stSourceDir; }
			set { stSourceDir = value; }
		}

		public string SourceDataDirectory
		{
			get { return stSourceDataDir; }
			set { stSourceDataDir = value; }
		}

		public string DestinationDirectory
		{
			get { return stDestDir; }
			set { stDestDir = value; }
		}

		public string DestinationDataDirectory
		{
			get { return stDestDataDir; }
			set { stDestDataDir = value; }
		}

		public string Results
		{
			get { return stResults; }
			set { stResults = value; }
		}

		/// <summary>
		/// Only top-level files of the source folder are counted. With fArchiveFilesOnly, a file
		/// counts only when its attributes equal Archive exactly, so a read-only archive file is
		/// left out. MB uses integer division, so 1,572,864 bytes gives 1.
		/// </summary>
		public long RestoreDirSize(bool fArchiveFilesOnly, bool fReturnMB)
		{
			long nReturn = 0;
			DirectoryInfo dirInfo = new DirectoryInfo(stSourceDir);
			FileInfo[] fileArray = dirInfo.GetFiles();
			foreach (FileInfo fileInfo in fileArray)
			{
				if (fArchiveFilesOnly && fileInfo.Attributes == FileAttributes.Archive)
				{
					nReturn += fileInfo.Length;
				}
				else if (!fArchiveFilesOnly)
				{
					nReturn += fileInfo.Length;
				}
			}

			if (fReturnMB)
			{
				nReturn = nReturn / 1048576;
			}

			return nReturn;
		}

		public bool StartRestore()
		{
			bool fReturn = false;

			return fReturn;
		}

		/// <summary>
		/// Returns false without touching the controls when the source or destination folder is
		/// empty; the data folders are not checked here.
		/// </summary>
		public bool RestoreNow(ProgressBar pbar, Label lblStatus)
		{
			bool fReturn = false;
			if (stSourceDir.Length == 0 || stDestDir.Length == 0)
			{
				return fReturn;
			}

			// The returned paths are stored, because the Replace calls below build destination
			// names from them.
			stDestDir = FolderHelper.GuaranteeFolder(stDestDir);
			stDestDataDir = FolderHelper.GuaranteeFolder(stDestDataDir);

			string[] fileCollection;
			fileCollection = Directory.GetFiles(stSourceDir, "*.pdf");

			string[] fileCollectionDB;
			// The database files are taken only when the restore was asked to restore them.
			fileCollectionDB = fRestoreDB ? Directory.GetFiles(stSourceDataDir, "*.*") : new string[0];

			nNumFilesRestored = 0;
			nNumDatabaseFilesRestored = 0;
			pbar.Step = 1;
			pbar.Minimum = 0;
			// One step per file, whether its copy succeeds or fails, so the bar ends full.
			pbar.Maximum = fileCollection.Length + fileCollectionDB.Length;

			try
			{
				foreach (string fileName in fileCollection)
				{
					lblStatus.Text = fileName;
					try
					{
						// The destination is the source path with the source folder text replaced.
						// For example, C:\A\x.pdf with source C:\A and destination D:\B becomes
						// D:\B\x.pdf.
						File.Copy(fileName, fileName.Replace(stSourceDir, stDestDir), true);
					}
					catch
					{
						// The loop continues after a failure; the pair records the source and the
						// intended destination.
						FilesMissed.Add(new BackupFile(fileName, fileName.Replace(stSourceDir, stDestDir)));
					}
					pbar.PerformStep();
					pbar.Update();
					// Repainting the parent keeps the form visible during this synchronous loop.
					pbar.Parent.Update();
					nNumFilesRestored++;

				}
				// Reports the count of attempted files and the source folder's total size in MB.
				stResults = string.Format(stSummaryStringFiles, nNumFilesRestored.ToString(stThousandsFormat),
						RestoreDirSize(false, true).ToString(stThousandsFormat));
			}
			catch (Exception ex)
			{
				stResults = ex.Message;
			}

			try
			{
				foreach (string fileName in fileCollectionDB)
				{
					lblStatus.Text = fileName;
					try
					{
						File.Copy(fileName, fileName.Replace(stSourceDataDir, stDestDataDir), true);
					}
					catch
					{
						FilesMissed.Add(new BackupFile(fileName, fileName.Replace(stSourceDataDir, stDestDataDir)));
					}
					pbar.PerformStep();
					pbar.Update();
					pbar.Parent.Update();
					nNumFilesRestored++;
					nNumDatabaseFilesRestored++;
				}
				stResults += string.Format(stSummaryStringDB, nNumDatabaseFilesRestored.ToString(stThousandsFormat));
			}
			catch (Exception ex)
			{
				// An exception here replaces the whole of Results, including the file summary
				// written above.
				stResults = ex.Message;
			}

			// Success means no single copy failed in either loop.
			fReturn = (FilesMissed.Count == 0);
			return fReturn;
		}
	}
}
