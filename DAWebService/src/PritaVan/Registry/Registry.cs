/*
 * Reads and writes configuration for several installation variants under HKEY_LOCAL_MACHINE, and
 * creates or deletes the folders those values point to. ArcHoundRegistry holds the shared root key
 * path, and each subclass appends its own subkey name in its constructor, so every inherited
 * getter and writer works on that variant's key. CommonServerRegistry adds license values and
 * folder-name constants, and its subclasses can swap value names in their constructors. All
 * registry access goes through the static RegistryHelper, which opens keys with full control,
 * creates missing ones and turns exceptions into return values plus a stored message. Most writers
 * return false only when the key could not be obtained.
 */
using System;
using System.Text;
using System.Security.AccessControl;
using System.IO;
using System.Runtime;
using System.Management;
using Microsoft.Win32;
using PritaVan.Common;

namespace PritaVan.Registry
{
    /// <summary>
    /// Base for every variant; its root path ends in a backslash, so subclasses append a bare
    /// subkey name to it.
    /// </summary>
    public class ArcHoundRegistry
    {
        public string stKeyRoot = @"SOFTWARE\DorvoVik\Digital ArcHound\";
        public string stRegKeyInstallFolderPathName = "Application Folder";
        public string stInstallEntryName = "Installed";
        public string stInstallEntryValue = "Yes";
        public string stLastError = "";

        /// <summary>
        /// File names shared statically by all variants; WHSWebServiceRegistry builds its default
        /// full paths from them.
        /// </summary>
        public static string stOleDbDatabase = "ArcHoundStore.mdb";
        public static string stSqlExpressDatabase = "ArcHoundStore.mdf";
        public static string stOleDbDatabaseTemplate = "ArcHoundStore-Template.mdb";
        public static string stSqlExpressDatabaseTemplate = "ArcHoundStore-Template.mdf";

        /// <summary>
        /// Goes through GuaranteeRegKey, so merely reading creates the root key when it is missing.
        /// A missing value gives null, and a non-string value makes the cast throw to the caller.
        /// </summary>
        public string GetRegString(string stKey)
        {
            string retVal = "";

            RegistryKey key = RegistryHelper.GuaranteeRegKey(stKeyRoot);

            if (key != null)
            {
                retVal = (string)key.GetValue(stKey);
            }

            return retVal;
        }

        public string GetInstallFolderRegKey()
        {
            return stKeyRoot + @"\" + stRegKeyInstallFolderPathName;
        }

        public string GetInstallFolder()
        {
            // Returns the value under the root: null if the value is absent, or "" if the key is
            // missing or cannot be opened, as RegistryHelper.GetRegString decides.
            return RegistryHelper.GetRegString(stKeyRoot, stRegKeyInstallFolderPathName);
        }
    }

    public class PDFDigitizerRegistry : ArcHoundRegistry
    {
        public static string stDefaultFolder = @"C:\DADigitizer";
        public string stRootFolder = "";
        public string stRegKeyPrinterOutputFolderName = "Output Folder";
        public string stRegKeyPaperSize = "Paper Size";
        public string stDefaultOutputFolderName = "Out";

        /// <summary>
        /// Base field initializers run before this body, so stKeyRoot already holds the shared root
        /// when the subkey name is appended.
        /// </summary>
        public PDFDigitizerRegistry()
        {
            stKeyRoot += "PDF Digitizer";
            stRootFolder = stDefaultFolder;
        }

        /// <summary>
        /// Installation is judged only by whether the output folder named in the registry exists on
        /// disk.
        /// </summary>
        public bool IsInstalled()
        {
            bool retVal = false;

            string stFolder = GetPrinterOutputFolder();

            try
            {
                // A missing output-folder value arrives as null; reading Length then throws inside
                // the try, so the message is kept and false is returned.
                if (stFolder.Length > 0)
                {
                    retVal = System.IO.Directory.Exists(stFolder);
                }
            }
            catch (System.Exception ex)
            {
                stLastError = ex.Message;
            }

            return retVal;
        }

        /// <summary>
        /// Reads directly without creating the key, unlike the instance GetRegString.
        /// </summary>
        public string GetPrinterOutputFolder()
        {
            return RegistryHelper.GetRegString(stKeyRoot, stRegKeyPrinterOutputFolderName);
        }

        public string GetPaperSize()
        {
            return RegistryHelper.GetRegString(stKeyRoot, stRegKeyPaperSize);
        }

        public bool SavePaperSize(string stPaperSize)
        {
            bool retVal = false;

            RegistryKey key = RegistryHelper.GuaranteeRegKey(stKeyRoot);

            if (key != null)
            {
                // Exceptions from SetValue are not caught here and reach the caller.
                key.SetValue(stRegKeyPaperSize, stPaperSize);
                retVal = true;
            }

            return retVal;
        }

        public bool WriteFoldersToRegistry(string stFolder)
        {
            bool retVal = false;

            // An empty argument keeps the current root, which starts as stDefaultFolder; a null
            // argument throws before anything is written.
            if (stFolder.Length > 0)
            {
                stRootFolder = stFolder;
            }

            RegistryKey key = RegistryHelper.GuaranteeRegKey(stKeyRoot);

            if (key != null)
            {
                // The stored values are whatever GuaranteeFolder returns for the root and for its
                // Out subfolder. The paper size is reset to letter on every call.
                key.SetValue(stRegKeyInstallFolderPathName, FolderHelper.GuaranteeFolder(stRootFolder));
                key.SetValue(stRegKeyPrinterOutputFolderName, FolderHelper.GuaranteeFolder(stRootFolder + @"\" + stDefaultOutputFolderName));
                key.SetValue(stRegKeyPaperSize, "letter");
                retVal = true;
            }

            return retVal;
        }

        public bool RemoveFoldersFromRegistry(string stFolder, bool fLeaveData)
        {
            if (stFolder.Length > 0)
            {
                stRootFolder = stFolder;
            }

            // Only the output subfolder is deleted, not the root itself, and this happens before
            // the key is removed.
            FolderHelper.EliminateFolder(stRootFolder + @"\" + stDefaultOutputFolderName);

            return RegistryHelper.RemoveRegKey(stKeyRoot);
        }
    }

    public class WHSWebServiceRegistry : ArcHoundRegistry
    {
        protected static string stDefaultFolder = @"C:\Inetpub\wwwroot\DAWebService";
        public static string stDatabaseFolder = @"C:\Inetpub\wwwroot\DAWebService\App_Data";
        /// <summary>
        /// The two full paths combine the fixed data folder with the file names from the base
        /// class.
        /// </summary>
        public static string stOleDbDatabasePathAndFile = @"C:\Inetpub\wwwroot\DAWebService\App_Data\" + stOleDbDatabase;
        protected static string stSqlExpressDatabasePathAndFile = @"C:\Inetpub\wwwroot\DAWebService\App_Data\" + stSqlExpressDatabase;

        public string stRootFolder = "";
        public string stDatabasePathName = "DatabasePath";
        public string stDatabasePathValue = stDefaultFolder;
        public string stInstallationFile = "DAWebService.msi";
        /// <summary>
        /// String.Format puts the database file path in place of {0}; the SQL Server Express format
        /// attaches that file to a user instance instead.
        /// </summary>
        public string stOleDbConnectionStringFormat = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + @"{0}" + ";Persist Security Info=True";
        public string stSqlExpressConnectionStringFormat = "Data Source=.\\SQLEXPRESS;AttachDbFilename=" + @"{0}" + ";Integrated Security=True;User Instance=True;Asynchronous Processing=true";

        public string stProductCode = "{52CB1B59-92BA-4F07-8159-8A65D56A7001}";
        public string stProductCodeDA2010 = "{916C6321-BEF3-4127-8B88-A0A0C31CE9CD}";
        public string stPreReleaseKeyRoot = "";

        public WHSWebServiceRegistry()
        {
            // First set the pre-release key field.
            stPreReleaseKeyRoot = stKeyRoot + @"Windows Home Server\WebService";

            // Must come after the pre-release root is built, because both paths derive from the
            // unextended shared root and this append changes it.
            stKeyRoot += @"Windows Home Server WebService";
            stRootFolder = stDefaultFolder;
        }

        /// <summary>
        /// Reads without creating the key; returns null when the value is absent.
        /// </summary>
        public string GetDatabasePath()
        {
            return RegistryHelper.GetRegString(stKeyRoot, stDatabasePathName);
        }

        /// <summary>
        /// Overwrites any stored path and returns false only when the key could not be opened or
        /// created.
        /// </summary>
        public bool WriteDatabasePath(string stDBPath)
        {
            bool retVal = false;

            RegistryKey key = RegistryHelper.GuaranteeRegKey(stKeyRoot);

            if (key != null)
            {
                key.SetValue(stDatabasePathName, stDBPath);
                retVal = true;
            }

            return retVal;
        }

        /* Removes the registry keys left by the pre-release installation.
         */
        public bool RemovePreReleaseKeys()
        {
            // Follows RegistryHelper.RemoveRegKey, so a key that is already gone still counts as
            // success.
            return RegistryHelper.RemoveRegKey(stPreReleaseKeyRoot);
        }
    }

    public class WHSClientRegistry : ArcHoundRegistry
    {
        public string stRootFolder = "";

        /// <summary>
        /// The flag only chooses which client subkey every later call reads and writes.
        /// </summary>
        public WHSClientRegistry(bool fDA2010)
        {
            if (fDA2010)
            {
                stKeyRoot += @"WHSDM Client";
            }
            else
            {
                stKeyRoot += @"WHS Client";
            }
        }

        public bool WriteFoldersToRegistry(string stFolder)
        {
            bool retVal = false;

            // Unlike the digitizer variant, only the install-folder value is written and no folder
            // is created.
            if (stFolder.Length > 0)
            {
                stRootFolder = stFolder;
            }

            RegistryKey key = RegistryHelper.GuaranteeRegKey(stKeyRoot);

            if (key != null)
            {
                key.SetValue(stRegKeyInstallFolderPathName, stRootFolder);
                retVal = true;
            }

            return retVal;
        }

        public bool RemoveFoldersFromRegistry(string stFolder, bool fLeaveData)
        {
            if (stFolder.Length > 0)
            {
                stRootFolder = stFolder;
            }

            // Only the registry key is removed; no folder on disk is touched.
            return RegistryHelper.RemoveRegKey(stKeyRoot);
        }
    }

    /// <summary>
    /// Same behaviour as WHSClientRegistry, but under one fixed subkey.
    /// </summary>
    public class SBSClientRegistry : ArcHoundRegistry
    {
        public string stRootFolder = "";

        public SBSClientRegistry()
        {
            stKeyRoot += @"SBS Client";
        }

        public bool WriteFoldersToRegistry(string stFolder)
        {
            bool retVal = false;

            if (stFolder.Length > 0)
            {
                stRootFolder = stFolder;
            }

            RegistryKey key = RegistryHelper.GuaranteeRegKey(stKeyRoot);

            if (key != null)
            {
                key.SetValue(stRegKeyInstallFolderPathName, stRootFolder);
                retVal = true;
            }

            return retVal;
        }

        public bool RemoveFoldersFromRegistry(string stFolder, bool fLeaveData)
        {
            if (stFolder.Length > 0)
            {
                stRootFolder = stFolder;
            }

            return RegistryHelper.RemoveRegKey(stKeyRoot);
        }
    }

    /// <summary>
    /// Adds license storage, folder-name constants and connection string formats. Its own
    /// constructor appends nothing, so instances of this class itself use the bare shared root.
    /// </summary>
    public class CommonServerRegistry : ArcHoundRegistry
    {
        /// <summary>
        /// Static so that GetID can use it; the license mirror lives under a subkey of this path,
        /// named by stAHRegKeyTemp1.
        /// </summary>
        public static string stAHRegKeyCrypt = @"SOFTWARE\Microsoft\Cryptography";
        public string stAHRegKeyDataConnectionString = "DataConnString";
        public string stAHRegKeyApplicationFolder = "ApplicationFolder";
        public string stAHRegKeySharedFolderExternalUNC = "SharedFolderExternalUNC";
        public string stAHRegKeySharedFolderInternalPath = "SharedFolderInternalPath";
        public string stSharedFolderInternalPath = "";  // Read-only (only handled in code)
        public string stAHRegKeyDataPath = "DataPath";

        public string stAHRegKeyCacheInternalPath = "CacheInternalPath";
        public string stAHRegKeyCacheExternalUNC = "CacheExternalUNC";
        public static string stVaultSubFolder = "Vault";
        public static string stHistorySubFolder = "History";
        public static string stCacheSubFolder = "Cache";
        public static string stAutoSaveSubFolder = "AutoSave";
        public static string stConnectorSoftwareSubFolder = "Connector Software";

        public string stAHRegKeyVaultExternalUNC = "VaultPathExternalUNC";
        public string stAHRegKeyVaultInternalPath = "VaultPathInternalPath";

        public string stAHRegKeyConnectorSoftwareExternalUNC = "ConnectorPathExternalUNC";
        public string stAHRegKeyConnectorSoftwareInternalPath = "ConnectorPathInternalPath";

        public string stAHRegKeyHistoryPath = "HistoryPath";
        public string stAHRegKeyLicense = "License";
        public string stAHRegKeyLicenseEmail = "Email";
        public string stAHRegKeyLicenseInstallationID = "InstallationID";
        public string stAHRegKeyLicenseReqDate = "LicenseReqDate";
        public string stAHRegKeyLicenseRcvDate = "LicenseRcvDate";

        public string stAHRegKeyTemp1 = @"\Arfx";
        public string stAHRegKeyTemp2 = @"Seed";

        public static string stVaultSharedFolder = "ArcHound Vault";
        public static string stCacheSharedFolder = "ArcHound Temp";

        /// <summary>
        /// {0} takes the database path, and {1} takes extra connection options appended after the
        /// trailing semicolon.
        /// </summary>
        public static string stOleDbConnectionStringFormat = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + @"{0}" + ";Persist Security Info=True;" + @"{1}";
        public static string stSqlExpressConnectionStringFormat = "Data Source=.\\SQLEXPRESS;AttachDbFilename=" + @"{0}" + ";Integrated Security=True;User Instance=True;Asynchronous Processing=true;" + @"{1}";

        /// <summary>
        /// Null from a missing value is turned into an empty string, as in the other license
        /// getters, so callers can compare results without null checks.
        /// </summary>
        public string GetLicenseREQDate()
        {
            string retVal = RegistryHelper.GetRegString(stKeyRoot, stAHRegKeyLicenseReqDate);

            if (retVal == null)
            {
                retVal = "";
            }

            return retVal;
        }

        public bool WriteLicenseREQDate(string stDate)
        {
            bool retVal = false;

            RegistryKey key = RegistryHelper.GuaranteeRegKey(stKeyRoot);

            if (key != null)
            {
                key.SetValue(stAHRegKeyLicenseReqDate, stDate);
                retVal = true;
            }

            return retVal;
        }

        public string GetLicenseRCVDate()
        {
            string retVal = RegistryHelper.GetRegString(stKeyRoot, stAHRegKeyLicenseRcvDate);

            if (retVal == null)
            {
                retVal = "";
            }

            return retVal;
        }

        public bool WriteLicenseRCVDate(string stDate)
        {
            bool retVal = false;

            RegistryKey key = RegistryHelper.GuaranteeRegKey(stKeyRoot);

            if (key != null)
            {
                key.SetValue(stAHRegKeyLicenseRcvDate, stDate);
                retVal = true;
            }

            return retVal;
        }

        public string GetLicenseEmail()
        {
            string retVal = RegistryHelper.GetRegString(stKeyRoot, stAHRegKeyLicenseEmail);

            if (retVal == null)
            {
                retVal = "";
            }

            return retVal;
        }

        public bool WriteLicenseEmail(string stEmail)
        {
            bool retVal = false;

            RegistryKey key = RegistryHelper.GuaranteeRegKey(stKeyRoot);

            if (key != null)
            {
                key.SetValue(stAHRegKeyLicenseEmail, stEmail);
                retVal = true;
            }

            return retVal;
        }

        public string GetLicenseInstallationID()
        {
            string retVal = RegistryHelper.GetRegString(stKeyRoot, stAHRegKeyLicenseInstallationID);

            if (retVal == null)
            {
                retVal = "";
            }

            return retVal;
        }

        public bool WriteLicenseInstallationID(string stInstallationID)
        {
            bool retVal = false;

            RegistryKey key = RegistryHelper.GuaranteeRegKey(stKeyRoot);

            if (key != null)
            {
                key.SetValue(stAHRegKeyLicenseInstallationID, stInstallationID);
                retVal = true;
            }

            return retVal;
        }

        public string GetLicense()
        {
            string retVal = RegistryHelper.GetRegString(stKeyRoot, stAHRegKeyLicense);

            if (retVal == null)
            {
                retVal = "";
            }

            return retVal;
        }

        /// <summary>
        /// Reads the mirror copy that WriteLicense stores under the Cryptography path plus
        /// stAHRegKeyTemp1.
        /// </summary>
        public string GetTemp()
        {
            string retVal = RegistryHelper.GetRegString(stAHRegKeyCrypt + stAHRegKeyTemp1, stAHRegKeyTemp2);

            if (retVal == null)
            {
                retVal = "";
            }

            return retVal;
        }

        /// <summary>
        /// Stores the same text in two places. The result is true if either key could be obtained,
        /// so a failed first write is hidden by a successful second one.
        /// </summary>
        public bool WriteLicense(string stLicense)
        {
            bool retVal = false;

            RegistryKey key = RegistryHelper.GuaranteeRegKey(stKeyRoot);

            if (key != null)
            {
                key.SetValue(stAHRegKeyLicense, stLicense);
                retVal = true;
            }

            // Runs whether or not the first write succeeded.
            key = RegistryHelper.GuaranteeRegKey(stAHRegKeyCrypt + stAHRegKeyTemp1);

            if (key != null)
            {
                key.SetValue(stAHRegKeyTemp2, stLicense);
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// True when both copies match, including when both are absent and read as empty; any
        /// difference, such as a license written without its mirror, gives false.
        /// </summary>
        public bool IntegrityCheck()
        {
            bool result = true;

            string license = GetLicense();
            string tempLic = GetTemp();

            if (license != tempLic)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Reads the MachineGuid value that Windows keeps under the Cryptography key; unlike the
        /// license getters, a null result is not turned into an empty string here.
        /// </summary>
        public static string GetID()
        {
            return RegistryHelper.GetRegString(stAHRegKeyCrypt, "MachineGuid");
        }
    }

    public class DesktopClientRegistry : CommonServerRegistry
    {
        public string stRootFolder = "";

        /// <summary>
        /// Field initializers have already set the default names, so these assignments switch every
        /// inherited license getter and writer to the alternate value names and mirror subkey.
        /// </summary>
        public DesktopClientRegistry(bool fDA2010)
        {
            stKeyRoot += @"Desktop Edition";
            if (fDA2010)
            {
                stAHRegKeyLicense = "License3";
                stAHRegKeyLicenseEmail = "Email3";
                stAHRegKeyLicenseInstallationID = "InstallationID3";
                stAHRegKeyLicenseReqDate = "LicenseReqDate3";
                stAHRegKeyLicenseRcvDate = "LicenseRcvDate3";
                stAHRegKeyTemp1 = @"\Arfxy3";
            }
            else
            {
                // Without the flag, the mirror subkey still differs from the base default.
                stAHRegKeyTemp1 = @"\Arfxy";
            }
        }

        public bool WriteFoldersToRegistry(string stFolder)
        {
            bool retVal = false;

            if (stFolder.Length > 0)
            {
                stRootFolder = stFolder;
            }

            RegistryKey key = RegistryHelper.GuaranteeRegKey(stKeyRoot);

            if (key != null)
            {
                key.SetValue(stRegKeyInstallFolderPathName, stRootFolder);
                retVal = true;
            }

            return retVal;
        }

        public bool RemoveFoldersFromRegistry(string stFolder, bool fLeaveData)
        {
            if (stFolder.Length > 0)
            {
                stRootFolder = stFolder;
            }

            return RegistryHelper.RemoveRegKey(stKeyRoot);
        }
    }

    public class WHSRegistry : CommonServerRegistry
    {
        public WHSRegistry(bool fDA2010)
        {
            stKeyRoot += @"Windows Home Server";

            // Without the flag, the base value names and mirror subkey stay in force. With it, the
            // same alternate value names as the desktop variant are used, but with a different
            // mirror subkey.
            if (fDA2010)
            {
                stAHRegKeyLicense = "License3";
                stAHRegKeyLicenseEmail = "Email3";
                stAHRegKeyLicenseInstallationID = "InstallationID3";
                stAHRegKeyLicenseReqDate = "LicenseReqDate3";
                stAHRegKeyLicenseRcvDate = "LicenseRcvDate3";
                stAHRegKeyTemp1 = @"\Arfx3";
            }
        }

        /// <summary>
        /// These getters read the paths stored by WriteSharedFolderAndVaultFolder and
        /// WriteAppFolderAndSubFolders; each returns null when its value was never written.
        /// </summary>
        public string GetVaultFolder()
        {
            return RegistryHelper.GetRegString(stKeyRoot, stAHRegKeyVaultInternalPath);
        }

        public string GetVaultFolderUNC()
        {
            return RegistryHelper.GetRegString(stKeyRoot, stAHRegKeyVaultExternalUNC);
        }

        public string GetConnectorSoftwareFolder()
        {
            return RegistryHelper.GetRegString(stKeyRoot, stAHRegKeyConnectorSoftwareInternalPath);
        }

        public string GetConnectorSoftwareFolderUNC()
        {
            return RegistryHelper.GetRegString(stKeyRoot, stAHRegKeyConnectorSoftwareExternalUNC);
        }

        public string GetCacheFolder()
        {
            return RegistryHelper.GetRegString(stKeyRoot, stAHRegKeyCacheInternalPath);
        }

        public string GetCacheFolderUNC()
        {
            return RegistryHelper.GetRegString(stKeyRoot, stAHRegKeyCacheExternalUNC);
        }

        public string GetSharedFolder()
        {
            return RegistryHelper.GetRegString(stKeyRoot, stAHRegKeySharedFolderInternalPath);
        }

        public string GetSharedFolderUNC()
        {
            return RegistryHelper.GetRegString(stKeyRoot, stAHRegKeySharedFolderExternalUNC);
        }

        /// <summary>
        /// Writes the application folder as given, creates its Cache subfolder and stores the path
        /// returned for it, then stores the fixed share name as the cache UNC.
        /// </summary>
        public bool WriteAppFolderAndSubFolders(string stAppFolder)
        {
            bool retVal = false;

            RegistryKey key = RegistryHelper.GuaranteeRegKey(stKeyRoot);

            if (key != null)
            {
                key.SetValue(stAHRegKeyApplicationFolder, stAppFolder);
                key.SetValue(stAHRegKeyCacheInternalPath, FolderHelper.GuaranteeFolder(stAppFolder + @"\" + stCacheSubFolder));
                key.SetValue(stAHRegKeyCacheExternalUNC, stCacheSharedFolder);
                retVal = true;
            }

            return retVal;
        }

        public bool RemoveAppFolderAndSubFolders(string stAppFolder, bool fLeaveData)
        {
            bool retVal = false;

            // With fLeaveData true, nothing is deleted, the key stays and the result is false.
            if (fLeaveData == false)
            {
                FolderHelper.EliminateFolder(stAppFolder + @"\" + stCacheSubFolder);

                retVal = RegistryHelper.RemoveRegKey(stKeyRoot);
            }

            return retVal;
        }

        /// <summary>
        /// The internal path is also kept in the field. The vault UNC is the external path with
        /// \Vault appended, so X becomes X\Vault, while the internal vault path is created on disk.
        /// </summary>
        public bool WriteSharedFolderAndVaultFolder(string stSharedFolderInternalPath, string stSharedFolderExternalUNC)
        {
            this.stSharedFolderInternalPath = stSharedFolderInternalPath;
            bool retVal = false;

            RegistryKey key = RegistryHelper.GuaranteeRegKey(stKeyRoot);

            if (key != null)
            {
                key.SetValue(stAHRegKeySharedFolderInternalPath, FolderHelper.GuaranteeFolder(stSharedFolderInternalPath));
                key.SetValue(stAHRegKeySharedFolderExternalUNC, stSharedFolderExternalUNC);
                key.SetValue(stAHRegKeyVaultInternalPath, FolderHelper.GuaranteeFolder(stSharedFolderInternalPath + @"\" + stVaultSubFolder));
                key.SetValue(stAHRegKeyVaultExternalUNC, stSharedFolderExternalUNC + @"\" + stVaultSubFolder);
                retVal = true;
            }

            return retVal;
        }

        public bool RemoveSharedFolderAndSubFolders(string stSharedFolderInternalPath, bool fLeaveData)
        {
            this.stSharedFolderInternalPath = stSharedFolderInternalPath;
            bool retVal = false;

            // Only the Vault subfolder is deleted, and only when fLeaveData is false; no registry
            // value is touched.
            if (fLeaveData == false)
            {
                FolderHelper.EliminateFolder(stSharedFolderInternalPath + @"\" + stVaultSubFolder);
            }

            return retVal;
        }
    }

    public class SBSRegistry : CommonServerRegistry
    {
        public SBSRegistry(bool fDA2010)
        {
            stKeyRoot += @"Small Business Edition";
        }

        public string GetAppFolder()
        {
            string retVal = "";

            try
            {
                // Opens the key only to test that it exists without creating it; GetRegString then
                // opens it again to read the value. A missing key or any exception while opening
                // yields an empty string.
                RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(stKeyRoot, RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.FullControl);

                if (key != null)
                {
                    retVal = RegistryHelper.GetRegString(stKeyRoot, stAHRegKeyApplicationFolder);
                }
            }
            catch
            {

            }
            return retVal;
        }

        public string GetVaultFolder()
        {
            return RegistryHelper.GetRegString(stKeyRoot, stAHRegKeyVaultInternalPath);
        }

        public string GetVaultFolderUNC()
        {
            return RegistryHelper.GetRegString(stKeyRoot, stAHRegKeyVaultExternalUNC);
        }

        public string GetCacheFolder()
        {
            return RegistryHelper.GetRegString(stKeyRoot, stAHRegKeyCacheInternalPath);
        }

        public string GetCacheFolderUNC()
        {
            return RegistryHelper.GetRegString(stKeyRoot, stAHRegKeyCacheExternalUNC);
        }

        public string GetSharedFolder()
        {
            return RegistryHelper.GetRegString(stKeyRoot, stAHRegKeySharedFolderInternalPath);
        }

        public string GetSharedFolderUNC()
        {
            return RegistryHelper.GetRegString(stKeyRoot, stAHRegKeySharedFolderExternalUNC);
        }

        /// <summary>
        /// Unlike WHSRegistry, creates both the Vault and Cache subfolders and sets both UNC values
        /// to the fixed share names.
        /// </summary>
        public bool WriteAppFolderAndSubFolders(string stAppFolder)
        {
            bool retVal = false;

            RegistryKey key = RegistryHelper.GuaranteeRegKey(stKeyRoot);

            if (key != null)
            {
                key.SetValue(stAHRegKeyApplicationFolder, stAppFolder);
                key.SetValue(stAHRegKeyVaultInternalPath, FolderHelper.GuaranteeFolder(stAppFolder + @"\" + stVaultSubFolder));
                key.SetValue(stAHRegKeyVaultExternalUNC, stVaultSharedFolder);
                key.SetValue(stAHRegKeyCacheInternalPath, FolderHelper.GuaranteeFolder(stAppFolder + @"\" + stCacheSubFolder));
                key.SetValue(stAHRegKeyCacheExternalUNC, stCacheSharedFolder);
                retVal = true;
            }

            return retVal;
        }

        public bool RemoveAppFolderAndSubFolders(string stAppFolder, bool fLeaveData)
        {
            bool retVal = false;

            // Leaving data keeps both folders and the key, and returns false.
            if (fLeaveData == false)
            {
                FolderHelper.EliminateFolder(stAppFolder + @"\" + stVaultSubFolder);

                FolderHelper.EliminateFolder(stAppFolder + @"\" + stCacheSubFolder);

                retVal = RegistryHelper.RemoveRegKey(stKeyRoot);
            }

            return retVal;
        }
    }

    public class RegistryHelper
    {
        /// <summary>
        /// Holds the message of the most recent exception from any helper. No helper clears it, and
        /// every caller shares it.
        /// </summary>
        public static string stLastEvent = "";

        /// <summary>
        /// Returns "" when the key is missing or an exception occurs, and null when the key exists
        /// but the value does not. A non-string value throws inside the try and also yields "".
        /// </summary>
        public static string GetRegString(string stKey, string stName)
        {
            RegistryKey key = null;
            string retVal = "";

            try
            {
                // Full-control access is requested even for a read, so a caller without write
                // rights gets an exception here and the empty result.
                key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(stKey, RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.FullControl);

                if (key != null)
                {
                    retVal = (string)key.GetValue(stName);
                }
            }

            catch (Exception ex)
            {
                stLastEvent = ex.Message;
            }

            return retVal;
        }

        /// <summary>
        /// Returns an open key, creating it when missing, or null when opening or creating throws;
        /// the key is left open for the caller.
        /// </summary>
        public static RegistryKey GuaranteeRegKey(string stKey)
        {
            RegistryKey key = null;

            try
            {
                key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(stKey, RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.FullControl);

                if (key == null)
                {
                    key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(stKey);
                }
            }

            catch (Exception ex)
            {
                stLastEvent = ex.Message;
            }

            return key;
        }

        public static bool RemoveRegKey(string stKey)
        {
            bool retVal = false;

            try
            {
                // Passing false means a missing key is not an error, so removing an absent key
                // returns true. A key that still has subkeys makes DeleteSubKey throw, which gives
                // false.
                Microsoft.Win32.Registry.LocalMachine.DeleteSubKey(stKey, false);
                retVal = true;
            }

            catch (Exception ex)
            {
                stLastEvent = ex.Message;
            }

            return retVal;
        }

        /// <summary>
        /// Text is converted as ASCII, so any character outside ASCII becomes ? before encoding;
        /// "Hi" gives "SGk=".
        /// </summary>
        public static string EncodeTo64(string toEncode)
        {
            byte[] toEncodeAsBytes
                  = System.Text.ASCIIEncoding.ASCII.GetBytes(toEncode);
            string returnValue
                  = System.Convert.ToBase64String(toEncodeAsBytes);
            return returnValue;
        }

        /// <summary>
        /// Throws FormatException on input that is not valid Base64, and bytes above 127 decode to
        /// ?.
        /// </summary>
        public static string DecodeFrom64(string encodedData)
        {
            byte[] encodedDataAsBytes
                = System.Convert.FromBase64String(encodedData);
            string returnValue =
               System.Text.ASCIIEncoding.ASCII.GetString(encodedDataAsBytes);
            return returnValue;
        }
    }
}
