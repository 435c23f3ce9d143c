using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace Microsoft.HomeServer.HomeServerConsoleTab.ArcHound
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [DebuggerNonUserCode]
    internal class WHSFormStrings
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal WHSFormStrings()
        {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    ResourceManager temp = new ResourceManager("Microsoft.HomeServer.HomeServerConsoleTab.ArcHound.WHSFormStrings", typeof(WHSFormStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string BackupComplete
        {
            get { return ResourceManager.GetString("BackupComplete", resourceCulture); }
        }

        internal static string BackupDBSummaryFormat
        {
            get { return ResourceManager.GetString("BackupDBSummaryFormat", resourceCulture); }
        }

        internal static string BackupFailed
        {
            get { return ResourceManager.GetString("BackupFailed", resourceCulture); }
        }

        internal static string BackupFilesMissed
        {
            get { return ResourceManager.GetString("BackupFilesMissed", resourceCulture); }
        }

        internal static string BackupFilesSummaryFormat
        {
            get { return ResourceManager.GetString("BackupFilesSummaryFormat", resourceCulture); }
        }

        internal static string BackupFolderIncorrect
        {
            get { return ResourceManager.GetString("BackupFolderIncorrect", resourceCulture); }
        }

        internal static string BackupProblemCreatingDestFolderFormat
        {
            get { return ResourceManager.GetString("BackupProblemCreatingDestFolderFormat", resourceCulture); }
        }

        internal static string BadBackupDestination
        {
            get { return ResourceManager.GetString("BadBackupDestination", resourceCulture); }
        }

        internal static string Connected
        {
            get { return ResourceManager.GetString("Connected", resourceCulture); }
        }

        internal static string CouldNotRemoveFolders
        {
            get { return ResourceManager.GetString("CouldNotRemoveFolders", resourceCulture); }
        }

        internal static string CouldNotRemoveOldCopies
        {
            get { return ResourceManager.GetString("CouldNotRemoveOldCopies", resourceCulture); }
        }

        internal static string CouldNotWriteAppFolders
        {
            get { return ResourceManager.GetString("CouldNotWriteAppFolders", resourceCulture); }
        }

        internal static string CouldNotWriteAppSubfolders
        {
            get { return ResourceManager.GetString("CouldNotWriteAppSubfolders", resourceCulture); }
        }

        internal static string DBReadOnly
        {
            get { return ResourceManager.GetString("DBReadOnly", resourceCulture); }
        }

        internal static string ErrorConfiguringAppPoolIdentity
        {
            get { return ResourceManager.GetString("ErrorConfiguringAppPoolIdentity", resourceCulture); }
        }

        internal static string ErrorCreatingAppPool
        {
            get { return ResourceManager.GetString("ErrorCreatingAppPool", resourceCulture); }
        }

        internal static string ErrorCreatingNewDB
        {
            get { return ResourceManager.GetString("ErrorCreatingNewDB", resourceCulture); }
        }

        internal static string ErrorRemovingDB
        {
            get { return ResourceManager.GetString("ErrorRemovingDB", resourceCulture); }
        }

        internal static string ErrorRetrievingDBAttributes
        {
            get { return ResourceManager.GetString("ErrorRetrievingDBAttributes", resourceCulture); }
        }

        internal static string ErrorSettingAppPoolIdentity
        {
            get { return ResourceManager.GetString("ErrorSettingAppPoolIdentity", resourceCulture); }
        }

        internal static string ErrorSettingWebServiceAppPoolID
        {
            get { return ResourceManager.GetString("ErrorSettingWebServiceAppPoolID", resourceCulture); }
        }

        internal static string EvalExpiresIn
        {
            get { return ResourceManager.GetString("EvalExpiresIn", resourceCulture); }
        }

        internal static string ExpireInFiveDays
        {
            get { return ResourceManager.GetString("ExpireInFiveDays", resourceCulture); }
        }

        internal static string FolderAccessCouldNotBeSet
        {
            get { return ResourceManager.GetString("FolderAccessCouldNotBeSet", resourceCulture); }
        }

        internal static string FolderCouldNotBeCreated
        {
            get { return ResourceManager.GetString("FolderCouldNotBeCreated", resourceCulture); }
        }

        internal static string Greetings
        {
            get { return ResourceManager.GetString("Greetings", resourceCulture); }
        }

        internal static string HasExpired
        {
            get { return ResourceManager.GetString("HasExpired", resourceCulture); }
        }

        internal static string HasExpiredNowPurchase
        {
            get { return ResourceManager.GetString("HasExpiredNowPurchase", resourceCulture); }
        }

        internal static string KeepArchivesDuringUninstall
        {
            get { return ResourceManager.GetString("KeepArchivesDuringUninstall", resourceCulture); }
        }

        internal static string MoveComplete
        {
            get { return ResourceManager.GetString("MoveComplete", resourceCulture); }
        }

        internal static string MoveDestFolderDoesNotExist
        {
            get { return ResourceManager.GetString("MoveDestFolderDoesNotExist", resourceCulture); }
        }

        internal static string MovedFilesSummaryFormat
        {
            get { return ResourceManager.GetString("MovedFilesSummaryFormat", resourceCulture); }
        }

        internal static string MoveFailed
        {
            get { return ResourceManager.GetString("MoveFailed", resourceCulture); }
        }

        internal static string MoveFolderIncorrect
        {
            get { return ResourceManager.GetString("MoveFolderIncorrect", resourceCulture); }
        }

        internal static string MoveWarning1
        {
            get { return ResourceManager.GetString("MoveWarning1", resourceCulture); }
        }

        internal static string NotAuthorized
        {
            get { return ResourceManager.GetString("NotAuthorized", resourceCulture); }
        }

        internal static string NotInstalled
        {
            get { return ResourceManager.GetString("NotInstalled", resourceCulture); }
        }

        internal static string Offline
        {
            get { return ResourceManager.GetString("Offline", resourceCulture); }
        }

        internal static string OK
        {
            get { return ResourceManager.GetString("OK", resourceCulture); }
        }

        internal static string PreviousSharedFolder
        {
            get { return ResourceManager.GetString("PreviousSharedFolder", resourceCulture); }
        }

        internal static string ProblemCopyingClientConnector
        {
            get { return ResourceManager.GetString("ProblemCopyingClientConnector", resourceCulture); }
        }

        internal static string ProblemCopyingReadme
        {
            get { return ResourceManager.GetString("ProblemCopyingReadme", resourceCulture); }
        }

        internal static string ProblemDeletingClientConnector
        {
            get { return ResourceManager.GetString("ProblemDeletingClientConnector", resourceCulture); }
        }

        internal static string ProblemDeletingReadme
        {
            get { return ResourceManager.GetString("ProblemDeletingReadme", resourceCulture); }
        }

        internal static string ReadOnly
        {
            get { return ResourceManager.GetString("ReadOnly", resourceCulture); }
        }

        internal static string ReadWrite
        {
            get { return ResourceManager.GetString("ReadWrite", resourceCulture); }
        }

        internal static string RemoveExistingDatabase
        {
            get { return ResourceManager.GetString("RemoveExistingDatabase", resourceCulture); }
        }

        internal static string RemoveOldCopies
        {
            get { return ResourceManager.GetString("RemoveOldCopies", resourceCulture); }
        }

        internal static string RestoreBackupFolderHasNoDB
        {
            get { return ResourceManager.GetString("RestoreBackupFolderHasNoDB", resourceCulture); }
        }

        internal static string RestoreComplete
        {
            get { return ResourceManager.GetString("RestoreComplete", resourceCulture); }
        }

        internal static string RestoredDBSummaryFormat
        {
            get { return ResourceManager.GetString("RestoredDBSummaryFormat", resourceCulture); }
        }

        internal static string RestoredFilesSummaryFormat
        {
            get { return ResourceManager.GetString("RestoredFilesSummaryFormat", resourceCulture); }
        }

        internal static string RestoreFailed
        {
            get { return ResourceManager.GetString("RestoreFailed", resourceCulture); }
        }

        internal static string RestoreFolderIncorrect
        {
            get { return ResourceManager.GetString("RestoreFolderIncorrect", resourceCulture); }
        }

        internal static string RestoreIndividualFileFailed
        {
            get { return ResourceManager.GetString("RestoreIndividualFileFailed", resourceCulture); }
        }

        internal static string RestoreWarning1
        {
            get { return ResourceManager.GetString("RestoreWarning1", resourceCulture); }
        }

        internal static string RestoreWarning2
        {
            get { return ResourceManager.GetString("RestoreWarning2", resourceCulture); }
        }

        internal static string TempFilesCleaned
        {
            get { return ResourceManager.GetString("TempFilesCleaned", resourceCulture); }
        }

        internal static string TempFilesCouldNotBeCleaned
        {
            get { return ResourceManager.GetString("TempFilesCouldNotBeCleaned", resourceCulture); }
        }

        internal static string ThousandsFormat
        {
            get { return ResourceManager.GetString("ThousandsFormat", resourceCulture); }
        }

        internal static string Unassigned
        {
            get { return ResourceManager.GetString("Unassigned", resourceCulture); }
        }

        internal static string Unauthorized
        {
            get { return ResourceManager.GetString("Unauthorized", resourceCulture); }
        }

        internal static string Unknown
        {
            get { return ResourceManager.GetString("Unknown", resourceCulture); }
        }

        internal static string UseNewDatabase
        {
            get { return ResourceManager.GetString("UseNewDatabase", resourceCulture); }
        }
    }
}
