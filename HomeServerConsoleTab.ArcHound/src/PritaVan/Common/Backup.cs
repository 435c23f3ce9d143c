/*
 * Copies an archive folder's PDF files and all files of its data folder into a destination folder
 * and a Data subfolder under it, showing progress on a given ProgressBar and Label. A caller sets
 * SourceDirectory, SourceDataDirectory and DestinationDirectory, then calls BackupNow. Afterwards
 * Results holds a summary or error text, and FilesMissed lists each copy that threw. Summary
 * formats are read from WHSSettings.Instance.TxText when the Backup is built, so the strings must
 * be translated before then to appear localized.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.HomeServer.HomeServerConsoleTab.ArcHound;

namespace PritaVan.Common
{
    /// <summary>
    /// Pairs a source path with the destination path it was to be copied to. BackupNow adds one for
    /// each copy that threw.
    /// </summary>
    public class BackupFile
    {
        public string stSrc = "";
        public string stDest = "";
        public BackupFile(string src, string dest)
        {
            stSrc = src; ;
            stDest = dest;
        }
    }

    public class Backup
    {

        public enum Type { Full, Incremental, Differential, Daily };

        protected int nNumFilesBackedUp = 0;
        protected int nNumDatabaseFilesBackedUp = 0;
        protected DateTime dtStartTime = DateTime.Now;
        protected string stBaseDir = "";
        protected string stVault = "";
        protected string stHistory = "";
        protected string stData = "";
        protected string stSourceDir = "";
        protected string stSourceDataDir = "";
        protected string stDestDir = "";
        protected string stDestDataDir = "";
        protected DateTime dtLastBackupTime = DateTime.Now;
        protected string stResults = "";


        /// <summary>
        /// Read once at construction, so later changes to TxText do not reach this instance.
        /// </summary>
        protected string stSummaryStringFiles = WHSSettings.Instance.TxText.BackupFilesSummaryFormat;
        protected string stSummaryStringDB = WHSSettings.Instance.TxText.BackupDBSummaryFormat;
        protected string stThousandsFormat = WHSSettings.Instance.TxText.ThousandsFormat;

        /// <summary>
        /// Holds every copy that threw in the last BackupNow; each run starts it afresh.
        /// </summary>
        public List<BackupFile> FilesMissed = new List<BackupFile>();

        public Backup()
        {
        }

        public DateTime BackupStartTime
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
        /// Sums the lengths of the files directly in SourceDirectory, not in its subfolders. With
        /// fArchiveFilesOnly, a file counts only when its attributes equal Archive exactly, so a
        /// file that is both Archive and ReadOnly is left out. With fReturnMB the total is
        /// integer-divided by 1,048,576, so 3,000,000 bytes gives 2.
        /// </summary>
        public long VaultDirSize(bool fArchiveFilesOnly, bool fReturnMB)
        {
            long nTotal = 0;
            DirectoryInfo di = new DirectoryInfo(stSourceDir);
            FileInfo[] diArr = di.GetFiles();


            foreach (FileInfo f in diArr)
            {
                if(fArchiveFilesOnly && f.Attributes == System.IO.FileAttributes.Archive)
                    nTotal += f.Length;
                
                else if (!fArchiveFilesOnly)
                    nTotal += f.Length;

            }

            if (fReturnMB)
                nTotal = nTotal / (1024 * 1024);

            return nTotal;
        }

        public bool BackupNow(Backup.Type nType, ProgressBar pbar, Label lblStatus)
        {
            bool fResult = false;

            string[] stVaultFiles = null;
            string[] stDataFiles = null;

            // Keeps the requested path. GuaranteeFolder returns an error text instead of the path
            // when creation fails, so comparing against this copy detects the failure.
            string stParent = stDestDir;

            // An empty source or destination returns false and leaves Results unchanged.
            if (stSourceDir.Length == 0 || stDestDir.Length == 0)
                return fResult;

            // Double check if the BackupFolderName folder exists. If not, create it.
            stDestDir = FolderHelper.GuaranteeFolder(stDestDir);
            stDestDataDir = FolderHelper.GuaranteeFolder(stDestDir + "\\Data");

            if (stDestDir != stParent)
            {
                try
                {
                    stResults = String.Format(WHSSettings.Instance.TxText.BackupProblemCreatingDestFolderFormat, stDestDir, stParent);
                }
                catch { }
                // A retry asks for the requested path again, not for the error text.
                stDestDir = stParent;
                return fResult;
            }


            // Read what's in the source vault.  Read both documents and database.
            stVaultFiles = Directory.GetFiles(stSourceDir, "*.pdf");
            // All files are taken here, not only PDFs. Both lists are read before copying so the
            // progress bar maximum can cover both loops.
            // A data folder that is unset or missing gives no database files.
            stDataFiles = Directory.Exists(stSourceDataDir) ? Directory.GetFiles(stSourceDataDir, "*.*") : new string[0];
            // The counters and FilesMissed are reset only after the early returns, so a run
            // stopped by a bad folder leaves the previous run's values.
            nNumFilesBackedUp = 0;
            nNumDatabaseFilesBackedUp = 0;
            FilesMissed.Clear();

            pbar.Step = 1;
            pbar.Minimum = 0;
            // One step per file across both lists: 40 PDFs and 3 data files give a maximum of 43,
            // reached when both loops finish.
            pbar.Maximum = stVaultFiles.Length + stDataFiles.Length;


            try
            {
                foreach (string fname in stVaultFiles)
                {
                    lblStatus.Text = fname;

                    // Catch problems when copying over existing files
                    try
                    {
                        // The destination is made by replacing the source folder text inside the
                        // full path. With source D:\Vault and destination E:\Bak, D:\Vault\a.pdf
                        // becomes E:\Bak\a.pdf. The true argument overwrites an existing copy.
                        File.Copy(fname, fname.Replace(stSourceDir, stDestDir), true);
                    }
                    catch
                    {
                        FilesMissed.Add(new BackupFile(fname, fname.Replace(stSourceDir, stDestDir)));
                    }

                    pbar.PerformStep();
                    // Update paints the bar and its parent at once rather than waiting for the
                    // message loop.
                    pbar.Update();
                    pbar.Parent.Update();

                    // Counts every file attempted, including those added to FilesMissed.
                    nNumFilesBackedUp++;
                }

                // The megabyte figure covers all top-level files in the source folder, not only
                // the PDFs copied.
                stResults = String.Format(stSummaryStringFiles,
                            nNumFilesBackedUp.ToString(stThousandsFormat), VaultDirSize(false, true).ToString(stThousandsFormat));
            }
            catch (Exception e)
            {
                // An exception outside the per-file copy ends this loop and replaces Results with
                // its message.
                stResults = e.Message;
            }

            try
            {

                foreach (string fname in stDataFiles)
                {
                    lblStatus.Text = fname;

                    // Catch problems when copying over existing files
                    try
                    {
                        File.Copy(fname, fname.Replace(stSourceDataDir, stDestDataDir), true);
                    }
                    catch
                    {
                        FilesMissed.Add(new BackupFile(fname, fname.Replace(stSourceDataDir, stDestDataDir)));
                    }

                    pbar.PerformStep();
                    pbar.Update();
                    pbar.Parent.Update();

                    nNumFilesBackedUp++;
                    // Data files also raise the total counter, but the files summary was already
                    // formatted above, so it shows only the PDF count.
                    nNumDatabaseFilesBackedUp++;
                }
                stResults += String.Format(stSummaryStringDB, nNumDatabaseFilesBackedUp.ToString(stThousandsFormat));

            }
            catch (Exception e)
            {
                // This replaces the whole of Results, so the files summary written above is lost.
                stResults = e.Message;
            }

            // The result is true only if no copy of this run was added to FilesMissed.
            fResult = (FilesMissed.Count == 0);

            return fResult;
        }
    }
}
