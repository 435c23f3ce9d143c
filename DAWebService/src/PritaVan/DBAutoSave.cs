/*
 * Keeps a backup copy of the active database file and records each backup as a row in a table.
 * Callers report every database change through DatabaseChanged, which counts changes and calls
 * AutoSave once the count reaches the save frequency. AutoSave inserts a dated row through the
 * supplied OleDbManagement, then copies the file into the auto-save folder under its name with "b"
 * appended. CopySavedDatabaseToActiveDatabase copies that backup back over the active file, and
 * RetireSavedDatabase renames it aside with a time stamp. AutoSavePath must be set before any save
 * can happen, and each operation first clears the shared error text that GetLastError returns.
 */
using System;
using System.Data.OleDb;
using System.IO;
using static PritaVan.Common.Handle;
using PritaVan.Common;
using PritaVan.Registry;

namespace PritaVan
{
    public class DBAutoSave
    {
        protected SWFam swFamily = SWFam.WHS;

        protected bool fSql = false;

        protected bool fEnabled = true;

        /// <summary>
        /// Folder holding the active database file; it is joined to stDBFileName with a backslash
        /// to form the full file path.
        /// </summary>
        protected string stActiveDBPath = "";

        /// <summary>
        /// Stays empty until AutoSavePath is set, and while it is empty AutoSave does nothing.
        /// </summary>
        protected string stAutoSaveDBPath = "";

        protected string stDBFileName = "";

        protected string stDBTableName = "AutoSave";

        protected string stDBDateFieldName = "DateSaved";

        protected string stDBSoftwareFamilyIDName = "SWFamilyID";

        protected string stDBNotesFieldName = "Notes";

        /// <summary>
        /// The quoted separators are emitted as literals, so the text always has the shape
        /// yyyy-MM-dd HH:mm:ss on a 24-hour clock, whatever date and time separators the current
        /// culture uses.
        /// </summary>
        protected string stDateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss";

        protected DateTime dtStartTime = DateTime.Now;

        protected DateTime dtLastSaveTime = DateTime.Now;

        /// <summary>
        /// Number of reported changes that triggers a save; with 10, the tenth DatabaseChanged call
        /// saves, and a value of 0 or less makes every call save.
        /// </summary>
        protected int nSaveFrequency = 10;

        /// <summary>
        /// Changes reported since the last successful copy; only a successful AutoSave copy or
        /// CopySavedDatabaseToActiveDatabase sets it back to zero.
        /// </summary>
        protected int nDBChangeCount = 0;

        protected string stLastError = "";

        protected int nLastError = 0;

	    /// <summary>
	    /// Constructor
	    /// </summary>
	    public DBAutoSave(SWFam family, string stActivePath, string stDBFile, int nFrequency)
	    {
            swFamily = family;
            stActiveDBPath = stActivePath;
            stDBFileName = stDBFile;
            nSaveFrequency = nFrequency;
            nDBChangeCount = 0;
	    }

        public void DatabaseChanged(OleDbManagement DBM)
        {
            nDBChangeCount++;

            // Once the threshold is reached, every later call tries the save again until a copy
            // succeeds and the count drops back to zero.
            if (nDBChangeCount >= nSaveFrequency)
            {
                AutoSave(DBM);
            }
        }

        public bool AutoSave(OleDbManagement DBM)
        {
            bool retVal = false;

            ResetError();

            // The not-enabled message below is also recorded when the auto-save folder is unset or
            // no change is pending, not only when saving is switched off.
            if (fEnabled == true && stAutoSaveDBPath.Length > 0 && nDBChangeCount > 0)
            {
                string stDate = EncodeDateForDB(DateTime.Now);
                string form = "INSERT INTO {0} ({1},{2}) VALUES ({3},{4})";

                // The date is inserted as an already delimited literal and the family as its
                // integer value, giving INSERT INTO AutoSave (DateSaved,SWFamilyID) VALUES (<date
                // literal>,<family number>).
                string stSQL = String.Format(form, stDBTableName, stDBDateFieldName, stDBSoftwareFamilyIDName, stDate, (int)swFamily);

                try
                {
                    // A thrown exception leaves retVal false and its message in stLastError, which
                    // the failure text below appends after the manager's own error.
                    retVal = DBM.ExecSQL("", stSQL);
                }
                catch (Exception ex)
                {
                    stLastError = ex.Message;
                }

                if (retVal)
                {
                    string cpSource = stActiveDBPath + "\\" + stDBFileName;
                    // The backup keeps the file name with "b" appended, so X.mdb is copied to
                    // X.mdbb in the auto-save folder and overwritten on each save.
                    string cpDest = stAutoSaveDBPath + "\\" + stDBFileName + "b";

                    try
                    {
                        // Only a copy made is a save: the count resets, else later changes retry.
                        retVal = false;
                        // If the active file is missing, the row has already been inserted, yet
                        // the method returns false and the count is kept.
                        if (File.Exists(cpSource))
                        {
                            File.Copy(cpSource, cpDest, true);
                            retVal = true;
                            nDBChangeCount = 0;
                        }
                    }
                    catch (Exception ex)
                    {
                        stLastError = ex.Message;
                    }
                }
                else
                {
                    stLastError = "AutoSave: Could not update the database table.  Autosave failed: " + DBM.stLastError + stLastError;
                }
            }
            else
            {
                stLastError = "AutoSave is not Enabled";
            }

            return retVal;
        }

        public bool AreDatabasesOutOfSync()
        {
            bool retVal = true;

            ResetError();

            return retVal;
        }

        public bool IsActiveDatabaseNew()
        {
            bool retVal = true;

            ResetError();

            return retVal;
        }

        /// <summary>
        /// Overwrites the active file with the saved copy. The result stays true when no saved copy
        /// exists, and is false when the copy fails.
        /// </summary>
        public bool CopySavedDatabaseToActiveDatabase()
        {
            bool retVal = true;

            ResetError();

            string cpSource = stAutoSaveDBPath + "\\" + stDBFileName + "b";
            string cpDest = stActiveDBPath + "\\" + stDBFileName;

            try
            {
                if (File.Exists(cpSource))
                {
                    File.Copy(cpSource, cpDest, true);
                    retVal = true;
                }
            }
            catch (Exception ex)
            {
                stLastError = ex.Message;
                retVal = false;
            }

            // The pending count is cleared whatever happened above, including when no backup
            // existed or the copy threw.
            nDBChangeCount = 0;

            return retVal;
        }

        public bool RetireSavedDatabase()
        {
            bool retVal = true;

            ResetError();

            string cpSource = stAutoSaveDBPath + "\\" + stDBFileName + "b";
            // ArcHoundStore.mdbb is renamed ArcHoundStore_yyyyMMddHHmmss.mdbbr. A second retire
            // within the same second targets an existing name, so Move throws, the error is
            // recorded and false is returned.
            string cpDest = cpSource.Replace(".mdbb", '_' + System.DateTime.Now.ToString("yyyyMMddHHmmss")) + ".mdbbr";

            try
            {
                // With no backup present nothing moves and the result stays true. Only names
                // containing .mdbb gain the time stamp; a backup named X.datb would become
                // X.datb.mdbbr.
                if (File.Exists(cpSource))
                {
                    File.Move(cpSource, cpDest);
                    retVal = true;
                }
            }
            catch (Exception ex)
            {
                stLastError = ex.Message;
                retVal = false;
            }

            return retVal;
        }

        public string EncodeDateForDB(DateTime dtDateTime)
        {
            string stEncoded = "";
            string stTemp = dtDateTime.ToString(stDateTimeFormat);
            stTemp = stTemp.Replace('T', ' ');

            // A Jet date literal is delimited by #, while SQL Server takes a quoted string; fSql
            // picks between the two.
            if (fSql == true)
            {
                stEncoded = "'" + stTemp + "'";
            }
            else
            {
                stEncoded = "#" + stTemp + "#";
            }

            return stEncoded;
        }

        public bool Enabled
        {
            get { return fEnabled; }
            set { fEnabled = value; }
        }

        public int SaveFrequency
        {
            get { return nSaveFrequency; }
            set { nSaveFrequency = value; }
        }

        public string ActiveDBPath
        {
            get { return stActiveDBPath; }
            set { stActiveDBPath = value; }
        }

        public string AutoSavePath
        {
            get { return stAutoSaveDBPath; }
            set
            {
                // Null or empty input is ignored and the previous folder is kept.
                if (value != null && value.Length > 0)
                {
                    string stPath1 = value;
                    // A path that already contains \AutoSave anywhere, matched case-insensitively,
                    // is kept as given. So D:\Data\ becomes D:\Data\AutoSave, while
                    // D:\Data\autosave\ only loses its trailing backslash.
                    if (stPath1.ToLower().IndexOf("\\" + CommonServerRegistry.stAutoSaveSubFolder.ToLower()) < 0)
                    {
                        stPath1 = stPath1.TrimEnd('\\') + "\\" + CommonServerRegistry.stAutoSaveSubFolder;
                    }
                    stPath1 = stPath1.TrimEnd('\\');

                    // If GuaranteeFolder throws, the exception reaches the caller and the old path
                    // stays in place.
                    FolderHelper.GuaranteeFolder(stPath1);
                    stAutoSaveDBPath = stPath1;
                }
            }
        }

        public string GetLastError()
        {
            return stLastError;
        }

        /// <summary>
        /// Called first by each operation, so GetLastError reports only the most recent call.
        /// </summary>
        public void ResetError()
        {
            stLastError = "";
            nLastError = 0;
        }
    }
}
