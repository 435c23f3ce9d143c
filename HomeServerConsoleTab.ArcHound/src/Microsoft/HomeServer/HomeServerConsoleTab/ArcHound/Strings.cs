/*
 * Holds the user-facing messages as public string fields with built-in defaults and replaces them
 * at run time from a ResourceManager. TranslateAll uses reflection to walk the fields, looks each
 * one up by its field name, rewrites marker sequences in the fetched text and stores it back. A
 * field whose lookup fails keeps its default. Callers read an instance through
 * WHSSettings.Instance.TxText, which the settings control's constructor fills from WHSFormStrings.
 * Several fields are format strings whose numbered slots callers fill with String.Format.
 */
using System;

using System.Text;
using System.Security.Cryptography;
using System.Data;
using System.DirectoryServices;
using System.IO;

using System.Windows.Forms;
using System.Configuration;
using System.Resources;


namespace Microsoft.HomeServer.HomeServerConsoleTab.ArcHound
{
    #region Text strings
    /// <summary>
    /// TranslateAll finds fields by reflection, so each message must stay a public string field.
    /// Renaming a field changes its resource key, so the matching resource entry must be renamed
    /// with it.
    /// </summary>
    public class Strings
    {

        // All of the following strings will be overridden by language-specific ones from resources!

        public string HasExpired = "Your DA Document Manager Evaluation Period Has Expired";
        /// <summary>
        /// A translation must keep the {0} slot. A slot number higher than the arguments callers
        /// pass makes String.Format throw.
        /// </summary>
        public string EvalExpiresIn = "Evaluation Expires in {0} days";
        public string ExpireInFiveDays = "Your DA Document Manager Evaluation will expire in 5 days";
        public string HasExpiredNowPurchase = "Your Evaluation Period Has Expired.\nAll of your archives are preserved.\nTo purchase, please visit http://www.docvendor.example.";
        public string RemoveOldCopies = "Old copies of Archives were found, would you like to remove them?";
        /// <summary>
        /// The ':_' marker becomes ': ' only in translated text. A default that is never replaced
        /// shows ':_' as written.
        /// </summary>
        public string CouldNotRemoveOldCopies = "The old copies of Archives could not be removed.\n\nMessage:_";
        public string TempFilesCleaned = "Total Temporary Files Cleaned:_";
        public string TempFilesCouldNotBeCleaned = "Temporary Files could not be moved to Document Storage.\n\n";
        public string OK = "OK";
        public string Offline = "Offline";
        public string NotInstalled = "Not installed";
        public string NotAuthorized = "Not authorized";
        public string Unauthorized = "Unauthorized";
        public string DBReadOnly = "Database is Read Only based on File Attributes";
        public string ErrorCreatingAppPool = "Error Creating and Assigning WebService App Pool:\n\n";
        public string ErrorCreatingNewDB = "Error Creating New DA Database:_";
        public string ErrorRemovingDB = "Error Removing DA Database:_";
        public string CouldNotWriteAppFolders = "Could not write folders and registry entries:_";
        public string CouldNotWriteAppSubfolders = "Could not write sub folders and registry entries:_";
        public string CouldNotRemoveFolders = "Could not remove folders and registry entries:_";
        public string FolderAccessCouldNotBeSet = "Access to folder '{0}' could not be set:_\n\n{1}";
        public string FolderCouldNotBeCreated = "The following folder could not be created:_\n\n ";
        public string ErrorRetrievingDBAttributes = "Error Retrieving DB Attributes ({0}):_\n\n{1}";
        public string ErrorSettingAppPoolIdentity = "Error Setting the AppPoolIdentity({0}:{1}):\n\n{2}";
        public string ErrorConfiguringAppPoolIdentity = "Error Configuring the AppPoolIdentity({0}):\n\n{1}";
        public string ErrorSettingWebServiceAppPoolID = "Error Setting the WebService AppPoolID({0}):\n\n{1}";
        public string ProblemCopyingClientConnector = "A problem was detected while attempting to copy the DA Document Manager Client Connector setup to the Home Server Shared Folder.\n\n";
        public string ProblemCopyingReadme = "A problem was detected while attempting to copy the DA Document Manager Client Connector ReadMe.txt to the Home Server Shared Folder.\n\n";
        public string ProblemDeletingClientConnector = "A problem was detected while attempting to DELETE the DA Document Manager Client Connector setup FROM the Home Server Shared Folder.\n\n";
        public string ProblemDeletingReadme = "A problem was detected while attempting to DELETE the ReadMe.txt FROM the Home Server Shared Folder.\n\n";
        public string UseNewDatabase = "IMPORTANT: A DA Document Manager database already exists and may contain vital archive information.  Do you want to keep this information?\n\nWe recommend that you click \"Yes\" to keep this database.\n\nIf this is an UPDATE or UPGRADE, click \"Yes\".\n\nIf you press \"No\", previously archived information may be permanently destroyed.";
        public string RemoveExistingDatabase = "IMPORTANT: Are you sure that you want to Remove the existing DA Document Manager database and that you do NOT want to preserve the information about documents that you have archived?";
        public string KeepArchivesDuringUninstall = "IMPORTANT: DA Document Manager may have archived important document files and data on your system. Do you want to keep this information?\n\nIt is recommended that you click \"Yes\" to keep your archives and database.\n\nFor all UPDATES, UPGRADES or REINSTALLATIONS, click \"Yes\".\n\nIf you press \"No\", previously archived information may be permanently destroyed.";
        public string Unassigned = "Unassigned";
        public string PreviousSharedFolder = "Previous Shared Folder:_";
        /// <summary>
        /// Custom numeric format with group separators: 1234567 formats as 1,234,567, using the
        /// current culture's separator.
        /// </summary>
        public string ThousandsFormat = "#,##0";

        /// <summary>
        /// Backup fills {0} with the file count and {1} with a megabyte figure, both formatted with
        /// ThousandsFormat. The leading newlines separate it from text before it.
        /// </summary>
        public string BackupFilesSummaryFormat = "\n\n{0} Archived file(s) backed up, {1}MB.";
        public string BackupDBSummaryFormat = "\n\n{0} Database file(s) backed up.";
        /// <summary>
        /// Backup passes the text GuaranteeFolder returned as {0} and the folder that was requested
        /// as {1}.
        /// </summary>
        public string BackupProblemCreatingDestFolderFormat = "There was a problem creating the backup destination folder.  Please check that you have sufficient rights for creating files and folders on the destination folder.\n\nDestination Folder: {0}\nTemp Folder: {1}";

        public string RestoredFilesSummaryFormat = "\n\n{0} Archived file(s) restored, {1}MB.";
        public string RestoredDBSummaryFormat = "\n\n{0} Database file(s) restored.";

        public string MovedFilesSummaryFormat = "{0} file(s) moved, {1}MB.";

        public string BadBackupDestination = "The selected folder cannot be used as a backup destination.\n\nReason:_";
        public string BackupFolderIncorrect = "The Backup Source Folder is not set correctly.\n\nThe backup could not be initiated.";
        public string BackupComplete = "Backup Complete:_";
        public string BackupFailed = "Backup Failed:_";
        public string BackupFilesMissed = "Files Skipped:_";

        public string RestoreBackupFolderHasNoDB = "The Backup Folder does not contain a DA Database Backup.\nPlease select a different Backup Folder.\n\nThe restore could not be initiated.";
        public string RestoreFolderIncorrect = "The Restore Destination Folder is not set correctly.\n\nThe restore could not be initiated.";
        public string RestoreWarning1 = "WARNING: Are you sure you wish to Restore the Backup over any existing Document Archive Files and Database?\n\nSelecting 'Yes' will permanently replace existing archive information with information from a prior backup.";
        public string RestoreWarning2 = "SECOND WARNING: To verify, are you absolutely sure you wish to Restore the Backup over any existing Document Archive Files and Database?\n\nSelecting 'Yes' will permanently replace existing archive information with information from a prior backup.";
        public string RestoreIndividualFileFailed = "\nCould not restore file:_";
        public string RestoreComplete = "Restore Complete:_";
        public string RestoreFailed = "Restore Failed:_";

        public string MoveDestFolderDoesNotExist = "The Destination Folder does not Exist.  Please select a different Folder to move the archives into.";
        public string MoveWarning1 = "WARNING: Are you sure you wish to Move the Document Archive Files?";
        public string MoveFolderIncorrect = "The Move Destination Folder is not set correctly.\n\nThe move could not be initiated.";
        public string MoveComplete = "Move Complete:_";
        public string MoveFailed = "Move Failed:_";

        public string Unknown = "Unknown";
        public string ReadOnly = "Read ONLY";
        public string ReadWrite = "Read/Write";
        public string Connected = "Connected";

        /// <summary>
        /// Delegates to the virtual TranslateAll, so a derived class can change how translation is
        /// done.
        /// </summary>
        public void LoadFromResources(ResourceManager LanguageRM)
        {
            TranslateAll(LanguageRM);
        }

        public virtual void TranslateAll(ResourceManager LanguageRM)
        {
            Type myType = typeof(Strings);
           
            // GetFields with no binding flags lists only public fields, so a private field is
            // never translated.
            System.Reflection.FieldInfo[] fiArr = myType.GetFields();

            string stFails = "";
            string fieldValue;
            foreach (System.Reflection.FieldInfo ff in fiArr)
            {
                try
                {
                    // The cast throws for a public field that is not a string, which sends that
                    // field to the catch and leaves it unchanged.
                    fieldValue = (string)ff.GetValue(this);

                    // GetString returns null when the key is missing. The Replace below then
                    // throws, and the catch leaves the default text in place.
                    fieldValue = LanguageRM.GetString(ff.Name);
                    // For example, a resource value of "Backup Failed:_" becomes "Backup Failed:
                    // ".
                    fieldValue = fieldValue.Replace(":_", ": ");
                    // Graphical newline characters came out as literal escape sequences of 2 characters in the 
                    // resource file.  Replace them with their literal equivalents.
                    fieldValue = fieldValue.Replace("\\n", "\n");
                    // The two characters backslash and quote become a single quote character, so
                    // \"Yes\" in the resource turns into "Yes".
                    fieldValue = fieldValue.Replace("\\\"", "\"");

                    // An empty translation is not stored, so the default text stays.
                    if (fieldValue != null && fieldValue.Length > 0)
                        ff.SetValue(this, fieldValue);
                    else
                        stFails += ff.Name + ", ";
                }
                catch (Exception e)
                {
                    string s = e.Message;
                    stFails += ff.Name + ", ";
                }

            }

            return;
        }

    }
    #endregion
}
