using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.HomeServer.HomeServerConsoleTab.ArcHound;
using PritaVan.Registry;
using System.Data.SqlClient;


namespace PritaVan.Common
{
	/// <summary>
	/// Copies the top-level PDF files of SourceDirectory to DestinationDirectory, then the
	/// autosave, history and parent-folder files, and can delete the copied originals. FilesCopied
	/// and FilesMissed are never cleared, so a second MoveNow on the same instance adds to them.
	/// </summary>
	class Move
	{
		#region Fields

        protected int nNumFilesMoved;
        protected DateTime dtStartTime = DateTime.Now, dtLastRestoreTime = DateTime.Now;
        protected string stSourceDir = "", stSourceDataDir = "";  
        protected string stDestDir = "", stDestDataDir = "";
        protected string stResults = "";
        protected string stDBDir = "";
        protected string stAutoSaveDestDir = "", stHistoryDestDir = "";
        protected string stSummaryString = WHSSettings.Instance.TxText.MovedFilesSummaryFormat;
        protected string stThousandsFormat = WHSSettings.Instance.TxText.ThousandsFormat;
        public List<BackupFile> FilesCopied = new List<BackupFile>();
        public List<BackupFile> FilesMissed = new List<BackupFile>();
        #endregion
        #region Properties

        public DateTime RestoreStartTime { get { return dtStartTime; } set { dtStartTime = value; } }
        public string SourceDirectory { get { return stSourceDir; } set { stSourceDir = value; } }
        public string SourceDataDirectory { get { return stSourceDataDir; } set { stSourceDataDir = value; } }
        public string DestinationDirectory { get { return stDestDir; } set { stDestDir = value; } }
        public string DestinationDataDirectoryX { get { return stDestDataDir; } set { stDestDataDir = value; } }
        public string Results { get { return stResults; } set { stResults = value; } }

        #endregion

        #region Methods
        /// <summary>
        /// Returns the size of the files.  
        /// </summary>
        /// <param name="fArchiveFilesOnly">True to consider only the ones with attributes=archive</param>
        /// <param name="fReturnMB">True to return size in MB instead of just bytes</param>
        public long RestoreDirSize(bool fArchiveFilesOnly, bool fReturnMB)
        {
            long nFileSize = 0;
            DirectoryInfo d = new DirectoryInfo(stSourceDir);
            FileInfo[] fileList = d.GetFiles();
            foreach (FileInfo f in fileList)
            {
                // The attributes must equal exactly Archive, so a file that is also read-only or
                // hidden is not counted.
                if (fArchiveFilesOnly && (f.Attributes == FileAttributes.Archive))
                {
                    nFileSize += f.Length;
                }
                else if (!fArchiveFilesOnly)
                {
                    nFileSize += f.Length;
                }

            }
            if (fReturnMB)
            {
                // Integer division truncates: 1,572,864 bytes gives 1, and anything under
                // 1,048,576 bytes gives 0.
                nFileSize /= (1048576);
            }
            return nFileSize;
        }

        /// <summary>
        /// Backs up restore points, autosave points, and the database if we wish.
        /// Checks for all target resources before it starts.  
        /// </summary>
        public bool MoveNow(ProgressBar pbar, Label lblStatus, bool fDeleteOriginal)
        {
            bool fSuccess = false;
            // Returns false with nothing copied when either path is empty.
            if ((stSourceDir.Length == 0) || stDestDir.Length == 0)
            {
                return fSuccess; //Necessary things not populated.
            }

            // All later destination paths are built from the folder the helper returns.
            stDestDir = FolderHelper.GuaranteeFolder(stDestDir);

            // Only top-level files are taken here; the subfolders are handled separately below.
            string[] files = Directory.GetFiles(stSourceDir, @"*.pdf");
            nNumFilesMoved = 0;
            pbar.Step = 1;
            pbar.Minimum = 0;
            // With one step per file, the bar reaches its maximum after the last file.
            pbar.Maximum = files.Length;
            try
            {
                foreach (string file in files)
                {
                    lblStatus.Text = file;
                    try
                    {
                        File.Copy(file, file.Replace(stSourceDir, stDestDir), true);
                        FilesCopied.Add(new BackupFile(file, file.Replace(stSourceDir, stDestDir))); //In case we need to clean up
                        nNumFilesMoved++;
                    }
                    catch
                    {
                        // A failed copy is recorded and the loop goes on. Only this list decides
                        // the return value.
                        FilesMissed.Add(new BackupFile(file, file.Replace(stSourceDir, stDestDir))); //In case we need to clean up
                    }
                    pbar.PerformStep();
                    pbar.Update();
                    pbar.Parent.Update();  //May be redundant
                }

                // The size counts every top-level file in the source, not just the PDFs, in whole
                // megabytes.
                stResults = string.Format(stSummaryString, nNumFilesMoved.ToString(stThousandsFormat), RestoreDirSize(false, true).ToString(stThousandsFormat));

                //Try to Copy over database, autosaves,and history

            }
            catch (Exception ex)
            {
                // Plain assignment here replaces the summary; the later outer catches and the
                // per-file catches append, so the messages gathered so far stay.
                stResults = ex.Message;
            }
            
            try
            {
                string stAutoSavePath = stSourceDir + @"\" + CommonServerRegistry.stAutoSaveSubFolder;

                if (Directory.Exists(stAutoSavePath))
                {

                    // TrimEnd removes trailing backslashes before exactly one is added back; the
                    // leading ones of a \\server\share path stay.
                    stAutoSaveDestDir = this.stDestDir.TrimEnd(new char[] { '\\' }) + @"\" + CommonServerRegistry.stAutoSaveSubFolder;
                    stAutoSaveDestDir = FolderHelper.GuaranteeFolder(this.stAutoSaveDestDir);

                    files = Directory.GetFiles(stAutoSavePath, "*.*");
                    foreach (string file in files)
                    {
                        try
                        {
                            File.Copy(file, file.Replace(stAutoSavePath, stAutoSaveDestDir), true);
                        }
                        catch (Exception ex)
                        {
                            stResults += ex.Message;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                stResults += ex.Message;
            }

            try
            {
                string stHistoryPath = stSourceDir + @"\" + CommonServerRegistry.stHistorySubFolder;
                if (Directory.Exists(stHistoryPath))
                {
                    stHistoryDestDir = this.stDestDir.TrimEnd(new char[] { '\\' }) + @"\" + CommonServerRegistry.stHistorySubFolder;
                    stHistoryDestDir = FolderHelper.GuaranteeFolder(this.stHistoryDestDir);
                    files = Directory.GetFiles(stHistoryPath, "*.*");
                    foreach (string file in files)
                    {
                        try
                        {
                            File.Copy(file, file.Replace(stHistoryPath, stHistoryDestDir), true);
                        }
                        catch (Exception ex)
                        {
                            stResults += ex.Message;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                stResults += ex.Message;
            }    

            try
            {
                //See if data dir is subfolder of doc dir., if so we can try database move as well as other files.  
                // The folder names keep their case: where names are case-sensitive, a lowercased
                // path names no folder. If the source path lacks the subfolder, stVaultPath is just
                // the source, so its files are copied a second time.
                string stVaultPath = this.stSourceDir.Replace(@"\" + CommonServerRegistry.stVaultSubFolder, "");
                string stDestVaultPath = this.stDestDir.Replace(@"\" + CommonServerRegistry.stVaultSubFolder, "");

                // GetFiles returns paths that start with the path as passed, so the Replace below
                // matches them.
                files = Directory.GetFiles(stVaultPath, "*.*");
                foreach (string file in files)
                {
                    try
                    {
                        File.Copy(file, file.Replace(stVaultPath, stDestVaultPath), true);
                    }
                    catch (Exception ex)
                    {
                        stResults += ex.Message;
                    }
                }
            }
            catch (Exception ex)
            {
                stResults += ex.Message;
            }

        

            //See if transfer was tentative upon success delete original files.  
            fSuccess = (FilesMissed.Count == 0);
            // Deletion runs even when fSuccess is false, but only for files in FilesCopied, so
            // missed PDFs keep their originals. Any exception ends the deletion without changing
            // the return value.
            if (fDeleteOriginal)
            {
                try
                {
                    foreach (BackupFile file in FilesCopied)
                    {
                        File.Delete(file.stSrc);
                    }
                    FolderHelper.EliminateFolder(this.stSourceDir);

                    //Check second folder also
                    string stParentFolder = stSourceDir.Replace(@"\" + CommonServerRegistry.stVaultSubFolder, "");
                    // The parent folder is removed only when it is not the fixed share root and
                    // contains "digital archound" (in any case) after its first character.
                    if ((stParentFolder.ToLower() != @"d:\shares\digital archound") && (stParentFolder.ToLower().IndexOf(@"digital archound") > 0))
                    {
                        FolderHelper.EliminateFolder(stParentFolder);
                    }

                }
                catch
                {

                }
            }
            return fSuccess;
        }
        #endregion
    }
}
