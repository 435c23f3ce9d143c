/*
 * Stores per-product settings in the registry, with each class adding its own suffix to the
 * inherited stKeyRoot in its constructor. Most reads and writes then go through RegistryHelper
 * against that combined key. Writers get the key from GuaranteeRegKey and report success only when
 * it came back non-null. CommonServerRegistry writes each license twice, once under the product
 * key and once under a key below SOFTWARE\Microsoft\Cryptography, and IntegrityCheck compares the
 * two copies. The WHS and SBS server classes also create data folders through FolderHelper and
 * record the returned paths. Their remove methods delete those folders before deleting the key.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Configuration.Install;
using System.Management;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Timers;
using System.Web.Services;
using System.Windows.Forms;
using Microsoft;
using Microsoft.Win32;

namespace PritaVan.Registry
{
    /// <summary>
    /// Web service settings plus fixed install paths; the two PathAndFile statics join the App_Data
    /// folder with the inherited stOleDbDatabase and stSqlExpressDatabase names.
    /// </summary>
    public class WHSWebServiceRegistry : ArcHoundRegistry
    {
        protected static string stDefaultFolder = @"C:\Inetpub\wwwroot\DAWebService";
        public static string stDatabaseFolder = @"C:\Inetpub\wwwroot\DAWebService\App_Data";
        public static string stOleDbDatabasePathAndFile = @"C:\Inetpub\wwwroot\DAWebService\App_Data\" + stOleDbDatabase;
        protected static string stSqlExpressDatabasePathAndFile = @"C:\Inetpub\wwwroot\DAWebService\App_Data\" + stSqlExpressDatabase;
        public string stRootFolder = "";

        public string stDatabasePathName = "DatabasePath";
        /// <summary>
        /// Starts as the web service root folder, not the App_Data folder.
        /// </summary>
        public string stDatabasePathValue = stDefaultFolder;
        public string stInstallationFile = "DAWebService.msi";
        /// <summary>
        /// {0} receives the database file path, for example stOleDbDatabasePathAndFile.
        /// </summary>
        public string stOleDbConnectionStringFormat = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Persist Security Info=True";
        public string stSqlExpressConnectionStringFormat = @"Data Source=.\SQLEXPRESS;AttachDbFilename={0};Integrated Security=True;User Instance=True;Asynchronous Processing=true";
        public string stProductCode = @"{52CB1B59-92BA-4F07-8159-8A65D56A7001}";
        public string stProductCodeDA2010 = @"{916C6321-BEF3-4127-8B88-A0A0C31CE9CD}";
        public string stPreReleaseKeyRoot = "";

        public WHSWebServiceRegistry()
            : base()
        {
            // Order matters: the pre-release root must be built from the base root before the next
            // line appends the current suffix. With a base root R the keys become R + "Windows
            // Home Server\WebService", a nested key, and R + "Windows Home Server WebService", one
            // key name containing a space.
            stPreReleaseKeyRoot = stKeyRoot + @"Windows Home Server\WebService";
            stKeyRoot += @"Windows Home Server WebService";
            stRootFolder = stDefaultFolder;
        }

        public string GetDatabasePath()
        {
            // Returns the helper's result unchanged, so no null-to-empty substitution happens
            // here, unlike the license getters.
            return RegistryHelper.GetRegString(stKeyRoot, stDatabasePathName);
        }
        public bool WriteDatabasePath( string stDBPath)
        {
            bool fStatus = false;

            // A null key leaves fStatus false and writes nothing.
            RegistryKey regKey = RegistryHelper.GuaranteeRegKey(stKeyRoot);
            if (regKey != null)
            {
                regKey.SetValue(stDatabasePathName, stDBPath);
                fStatus = true;
            }
            return fStatus;
        }
        
        /// <summary>
        /// Deletes only the pre-release key, so the database path written under stKeyRoot is
        /// unaffected.
        /// </summary>
        public bool RemovePreReleaseKeys()
        {
            return RegistryHelper.RemoveRegKey(stPreReleaseKeyRoot);            
        }


    }

    public class WHSClientRegistry : ArcHoundRegistry
    {
        public string stRootFolder = "";


        public WHSClientRegistry(Boolean fDA2010)
            : base()
        {
            // The flag picks the subkey name appended to the inherited root, so the two client
            // variants never share values.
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
            bool fStatus = false;
            // stFolder must not be null, since Length is read directly. An empty string keeps the
            // previous stRootFolder, which is "" on a fresh instance, so a first call with ""
            // writes an empty install folder.
            if (stFolder.Length > 0)
            {
                stRootFolder = stFolder;
            }

            RegistryKey regKey = RegistryHelper.GuaranteeRegKey(stKeyRoot);
            if (regKey != null)
            {
                regKey.SetValue(stRegKeyInstallFolderPathName, stRootFolder);
                fStatus = true;
            }
            return fStatus;
        }
        public bool RemoveFoldersFromRegistry(string stFolder, bool fLeaveData)
        {
            if (stFolder.Length > 0)
            {
                stRootFolder = stFolder;
            }
            // Removes the whole client key whatever fLeaveData is; the stFolder update only
            // changes the in-memory stRootFolder.
            return RegistryHelper.RemoveRegKey(stKeyRoot);
        }

    }

    /// <summary>
    /// Mirrors WHSClientRegistry with a fixed "SBS Client" suffix and no variant flag.
    /// </summary>
    public class SBSClientRegistry : ArcHoundRegistry
    {
        public string stRootFolder = "";


        public SBSClientRegistry()
            : base()
        {
            stKeyRoot += @"SBS Client";
        }

        public bool WriteFoldersToRegistry(string stFolder)
        {
            bool fStatus = false;
            if (stFolder.Length > 0)
            {
                stRootFolder = stFolder;
            }

            RegistryKey regKey = RegistryHelper.GuaranteeRegKey(stKeyRoot);
            if (regKey != null)
            {
                regKey.SetValue(stRegKeyInstallFolderPathName, stRootFolder);
                fStatus = true;
            }
            return fStatus;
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
    /// Value-name fields are instance fields, so derived constructors can rename them. Field
    /// initializers run before the derived constructor body, which means every later read and write
    /// sees the renamed values.
    /// </summary>
    public class CommonServerRegistry : ArcHoundRegistry
    {
        public string stSharedFolderInternalPath = "";     // just a place work hold our temp value; not saved to the registry
        /// <summary>
        /// Static relative key path used both for the machine identifier and, with stAHRegKeyTemp1
        /// appended, for the second license copy.
        /// </summary>
        public static string stAHRegKeyCrypt = @"SOFTWARE\Microsoft\Cryptography";
        public string stAHRegKeyDataConnectionString = "DataConnString";
        public string stAHRegKeyApplicationFolder = "ApplicationFolder";

        public string stAHRegKeySharedFolderExternalUNC = "SharedFolderExternalUNC";
        public string stAHRegKeySharedFolderInternalPath = "SharedFolderInternalPath";
        public string stAHRegKeyDataPath = "DataPath";

        public string stAHRegKeyCacheInternalPath = "CacheInternalPath";
        public string stAHRegKeyCacheExternalUNC = "CacheExternalUNC";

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
        /// <summary>
        /// The leading backslash lets plain concatenation with stAHRegKeyCrypt form a subkey path;
        /// derived constructors replace this suffix per edition.
        /// </summary>
        public string stAHRegKeyTemp1 = @"\Arfx";
        public string stAHRegKeyTemp2 = "Seed";

        /// <summary>
        /// Subfolder names joined with "\\" under the application or shared folder by the WHS and
        /// SBS writers.
        /// </summary>
        public static string stVaultSubFolder = @"Vault";
        public static string stHistorySubFolder = @"History";
        public static string stCacheSubFolder = @"Cache";
        public static string stAutoSaveSubFolder = @"AutoSave";
        public static string stConnectorSoftwareSubFolder = @"Connector Software";

        /// <summary>
        /// Bare share names stored as the external vault and cache values by the app-folder
        /// writers, not full UNC paths.
        /// </summary>
        public static string stVaultSharedFolder = @"PritaVan Vault";
        public static string stCacheSharedFolder = @"PritaVan Temp";

        /// <summary>
        /// {0} takes the database file and {1} appends further connection options.
        /// </summary>
        public static string stOleDbConnectionStringFormat = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Persist Security Info=True;{1}";
        public static string stSqlExpressConnectionStringFormat = @"Data Source=.\SQLEXPRESS;AttachDbFilename={0};Integrated Security=True;User Instance=True;Asynchronous Processing=true;{1}";

        public CommonServerRegistry():base()
        {
        }

        /// <summary>
        /// Returns "" rather than null when the value is missing, so callers can compare or test
        /// Length without a null check; the other license getters follow the same pattern.
        /// </summary>
        public string GetLicenseREQDate()
        {
            string result = RegistryHelper.GetRegString(stKeyRoot, stAHRegKeyLicenseReqDate);
            if (result == null)
            {
                result = "";
            }
            return result;
        }
        /// <summary>
        /// Writes under stKeyRoot; a true result means only that a key was obtained.
        /// </summary>
        public bool WriteLicenseREQDate(string stDate)
        {
            bool fStatus = false;
            RegistryKey regKey = RegistryHelper.GuaranteeRegKey(stKeyRoot);
            if (regKey != null)
            {
                regKey.SetValue(stAHRegKeyLicenseReqDate, stDate);
                fStatus = true;
            }
            return fStatus;
        }
        public string GetLicenseRCVDate()
        {
            string result = RegistryHelper.GetRegString(stKeyRoot, stAHRegKeyLicenseRcvDate);
            if (result == null)
            {
                result = "";
            }
            return result;
        }
        public bool WriteLicenseRCVDate(string stDate)
        {
            bool fStatus = false;
            RegistryKey regKey = RegistryHelper.GuaranteeRegKey(stKeyRoot);
            if (regKey != null)
            {
                regKey.SetValue(stAHRegKeyLicenseRcvDate, stDate);
                fStatus = true;
            }
            return fStatus;
        }
        public string GetLicenseEmail()
        {
            string result = RegistryHelper.GetRegString(stKeyRoot, stAHRegKeyLicenseEmail);
            if (result == null)
            {
                result = "";
            }
            return result;
        }

        public bool WriteLicenseEmail(string stEmail)
        {
            bool fStatus = false;
            RegistryKey regKey = RegistryHelper.GuaranteeRegKey(stKeyRoot);
            if (regKey != null)
            {
                regKey.SetValue(stAHRegKeyLicenseEmail, stEmail);
                fStatus = true;
            }
            return fStatus;
        }

        public string GetLicenseInstallationID()
        {
            string result = RegistryHelper.GetRegString(stKeyRoot, stAHRegKeyLicenseInstallationID);
            if (result == null)
            {
                result = "";
            }
            return result;
        }

        public bool WriteLicenseInstallationID(string stInstallationID)
        {
            bool fStatus = false;
            RegistryKey regKey = RegistryHelper.GuaranteeRegKey(stKeyRoot);
            if (regKey != null)
            {
                regKey.SetValue(stAHRegKeyLicenseInstallationID, stInstallationID);
                fStatus = true;
            }
            return fStatus;
        }



        /// <summary>
        /// Reads only the product-key copy; GetTemp reads the second copy.
        /// </summary>
        public string GetLicense()
        {
            string result = RegistryHelper.GetRegString(stKeyRoot, stAHRegKeyLicense);
            if (result == null)
            {
                result = "";
            }
            return result;
        }

        /// <summary>
        /// Reads value stAHRegKeyTemp2 from stAHRegKeyCrypt + stAHRegKeyTemp1, so the key path
        /// depends on which suffix the derived constructor chose. A missing value yields "".
        /// </summary>
        public string GetTemp()
        {
            string result = RegistryHelper.GetRegString(stAHRegKeyCrypt + stAHRegKeyTemp1, stAHRegKeyTemp2);
            if (result == null)
            {
                result = "";
            }
            return result;
        }

        /// <summary>
        /// Static, so it uses only the static stAHRegKeyCrypt and no derived constructor can change
        /// it. It returns the MachineGuid value without null substitution.
        /// </summary>
        public static string GetID()
        {
            string result = RegistryHelper.GetRegString(stAHRegKeyCrypt, "MachineGuid");
            return result;
        }


        /// <summary>
        /// Writes the product-key copy first, then the second copy. fStatus is true if either key
        /// was obtained, so a null first key with a non-null second key still returns true.
        /// </summary>
        public bool WriteLicense(string stLicense)
        {
            bool fStatus = false;
            RegistryKey regKey = RegistryHelper.GuaranteeRegKey(stKeyRoot);
            if (regKey != null)
            {
                regKey.SetValue(stAHRegKeyLicense, stLicense);
                fStatus = true;
            }
            regKey = RegistryHelper.GuaranteeRegKey(stAHRegKeyCrypt + stAHRegKeyTemp1);
            if (regKey != null)
            {
                regKey.SetValue(stAHRegKeyTemp2, stLicense);
                fStatus = true;
            }

            return fStatus;
        }

        /// <summary>
        /// Uses C# ordinal string equality. If both copies are missing, both getters return "" and
        /// the check passes; a value present in only one copy makes it fail.
        /// </summary>
        public bool IntegrityCheck()
        {

            string stRegistryLicense = GetLicense();
            string stRegistryTemp = GetTemp();
            bool fResult = (stRegistryLicense == stRegistryTemp);

            return fResult;

        }




    }



    /// <summary>
    /// Inherits the license storage from CommonServerRegistry, so the license values and the
    /// install folder share one key.
    /// </summary>
    public class DesktopClientRegistry : CommonServerRegistry
    { 
        public string stRootFolder="";

        public DesktopClientRegistry(Boolean fDA2010)
            : base()
        {
            stKeyRoot += @"Desktop Edition";
            // With the flag set, every license value name gets a "3" suffix and a separate
            // second-copy key is used, so the two variants keep independent licenses under the
            // same product key. Without the flag, only the second-copy key changes from the
            // CommonServerRegistry default.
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
                stAHRegKeyTemp1 = @"\Arfxy";
            }
        }

        /// <summary>
        /// Same behaviour as WHSClientRegistry.WriteFoldersToRegistry, including keeping the
        /// previous stRootFolder when stFolder is empty.
        /// </summary>
        public bool WriteFoldersToRegistry(string stFolder)
        {
            bool fStatus = false;
            if (stFolder.Length > 0)
            {
                stRootFolder = stFolder;
            }

            RegistryKey regKey = RegistryHelper.GuaranteeRegKey(stKeyRoot);
            if (regKey != null)
            {
                regKey.SetValue(stRegKeyInstallFolderPathName, stRootFolder);
                fStatus = true;
            }
            return fStatus;
        }
        public bool RemoveFoldersFromRegistry(string stFolder, bool fLeaveData)
        {
            if (stFolder.Length > 0)
            {
                stRootFolder = stFolder;
            }
            // Deleting stKeyRoot also deletes the license values stored under the same key.
            return RegistryHelper.RemoveRegKey(stKeyRoot);
        }

    }


    public class WHSRegistry : CommonServerRegistry
    {
        public WHSRegistry(Boolean fDA2010)
            : base()
        {
            stKeyRoot += @"Windows Home Server";
            // The flag renames the license values and the second-copy key; without it the
            // CommonServerRegistry default suffix is kept, which differs from the desktop default.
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
        /// These getters return the helper's result unchanged; the values exist only after
        /// WriteSharedFolderAndVaultFolder or WriteAppFolderAndSubFolders has stored them.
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
        /// Records the application folder and stores the Cache path returned by GuaranteeFolder,
        /// not the composed string; for D:\App the composed path is D:\App\Cache. Vault values are
        /// not written here but by WriteSharedFolderAndVaultFolder.
        /// </summary>
        public bool WriteAppFolderAndSubFolders(string stAppFolder)
        {
            bool fStatus = false;

            RegistryKey regKey = RegistryHelper.GuaranteeRegKey(stKeyRoot);
            if (regKey != null)
            {
                regKey.SetValue(stAHRegKeyApplicationFolder, stAppFolder);

                regKey.SetValue(stAHRegKeyCacheInternalPath, PritaVan.Common.FolderHelper.GuaranteeFolder(stAppFolder + "\\" + stCacheSubFolder));
                regKey.SetValue(stAHRegKeyCacheExternalUNC, stCacheSharedFolder);

                fStatus = true;
            }
            return fStatus;
        }

        /// <summary>
        /// With fLeaveData true nothing is deleted and false is returned. Otherwise the Cache
        /// folder is removed before the key, and the result reflects only the key removal, which
        /// also drops the license values.
        /// </summary>
        public bool RemoveAppFolderAndSubFolders(string stAppFolder, bool fLeaveData)
        {
            bool fStatus = false;

            if (!fLeaveData)
            {
                PritaVan.Common.FolderHelper.EliminateFolder(stAppFolder + "\\" + stCacheSubFolder);
                fStatus = RegistryHelper.RemoveRegKey(stKeyRoot);
            }
            return fStatus;
        }


        /// <summary>
        /// The internal shared folder and its Vault subfolder are stored as returned by
        /// GuaranteeFolder. The external values are plain strings: an external UNC X gives a vault
        /// UNC of X\Vault, with no check that the share exists.
        /// </summary>
        public bool WriteSharedFolderAndVaultFolder( string stSharedFolderInternalPath, string stSharedFolderExternalUNC )
        {
            this.stSharedFolderInternalPath = stSharedFolderInternalPath;       // in case we want someone to later ask for "Shared Folder in case" which is not stored into the registry

            bool fStatus = false;

            RegistryKey regKey = RegistryHelper.GuaranteeRegKey(stKeyRoot);
            if (regKey != null)
            {
                regKey.SetValue( stAHRegKeySharedFolderInternalPath, PritaVan.Common.FolderHelper.GuaranteeFolder(stSharedFolderInternalPath));
                regKey.SetValue( stAHRegKeySharedFolderExternalUNC, stSharedFolderExternalUNC);

                regKey.SetValue(stAHRegKeyVaultInternalPath, PritaVan.Common.FolderHelper.GuaranteeFolder(stSharedFolderInternalPath + "\\" + stVaultSubFolder));
                regKey.SetValue(stAHRegKeyVaultExternalUNC, stSharedFolderExternalUNC + "\\" + stVaultSubFolder);
                fStatus = true;
            }
            return fStatus;
        }


        /// <summary>
        /// Deletes only the Vault subfolder, and only when fLeaveData is false; the registry values
        /// and the shared folder itself are left in place.
        /// </summary>
        public bool RemoveSharedFolderAndSubFolders(string stSharedFolderInternalPath, bool fLeaveData)
        {
            this.stSharedFolderInternalPath = stSharedFolderInternalPath;       // in case we want someone to later ask for "Shared Folder in case" which is not stored into the registry

            bool fStatus = false;

            if (!fLeaveData)
            {
                PritaVan.Common.FolderHelper.EliminateFolder(stSharedFolderInternalPath + "\\" + stVaultSubFolder);
            }
            return fStatus;
        }

        /// <summary>
        /// Generic accessor pair used by the properties below; any value name is read or written
        /// under stKeyRoot.
        /// </summary>
        public string GetValue(string stName)
        {
            return RegistryHelper.GetRegString(stKeyRoot, stName);
        }

        public bool WriteNameValue(string stName, string stValue)
        {
            bool fStatus = false;
            RegistryKey regKey = RegistryHelper.GuaranteeRegKey(stKeyRoot);
            if (regKey != null)
            {
                regKey.SetValue(stName, stValue);
                fStatus = true;
            }
            return fStatus;
        }

        /// <summary>
        /// Each property maps to one registry value; the setters ignore the status WriteNameValue
        /// returns.
        /// </summary>
        public string UseServerName
        {
            get { return GetValue("UseServerName"); }
            set { WriteNameValue("UseServerName", value); }
        }

        public string DetailedDiagnostics
        {
            get { return GetValue("DetailedDiagnostics"); }
            set { WriteNameValue("DetailedDiagnostics", value); }
        }

        public string UserAgreementDisclaimer
        {
            get { return GetValue("UserAgreementDisclaimer"); }
            set { WriteNameValue("UserAgreementDisclaimer", value); }
        }
        /// <summary>
        /// Stored under "WebServicePort", not under the property name; changing that string would
        /// stop existing values from being read.
        /// </summary>
        public string WebServiceNameAndPort
        {
            get { return GetValue("WebServicePort"); }
            set { WriteNameValue("WebServicePort", value); }
        }

        /// <summary>
        /// Stored under "WebServicePortSSL", so the same naming caution applies.
        /// </summary>
        public string WebServiceNameAndPortSSL
        {
            get { return GetValue("WebServicePortSSL"); }
            set { WriteNameValue("WebServicePortSSL", value); }
        }
                
        
        public string BackupFolder
        {
            get { return GetValue("BackupFolder"); }
            set { WriteNameValue("BackupFolder", value); }
        }

        public string BackupDescription
        {
            get { return GetValue("BackupDescription"); }
            set { WriteNameValue("BackupDescription", value); }
        }

        public string LastUpdateWebService
        {
            get { return GetValue("LastUpdateWebService"); }
            set { WriteNameValue("LastUpdateWebService", value); } 
        }

        public string LastUpdateAddIn
        {
            get { return GetValue("LastUpdateAddIn"); }
            set { WriteNameValue("LastUpdateAddIn", value); }
        }
    }


    public class SBSRegistry : CommonServerRegistry
    {
        public SBSRegistry(Boolean fDA2010)
            : base()
        {
            // License value names keep the CommonServerRegistry defaults.
            stKeyRoot += @"Small Business Edition";
        }

        /// <summary>
        /// Opens the key with full control and a read-write subtree check, and reads
        /// ApplicationFolder only when the open returns a key. Any exception, including one from
        /// the open, is swallowed and "" is returned.
        /// </summary>
        public string GetAppFolder()
        {
            string     stFolder="";

            try
            {
                RegistryKey regKey = Microsoft.Win32.Registry .LocalMachine.OpenSubKey(stKeyRoot,
                    Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree, System.Security.AccessControl.RegistryRights.FullControl);
                if (regKey != null)

                {
                    // The value itself is read through the helper, and the opened key is closed
                    // afterwards.
                    stFolder = RegistryHelper.GetRegString(stKeyRoot, stAHRegKeyApplicationFolder);     // for read only
                    regKey.Close();
                }
            }
            catch
            {
            }

            return stFolder;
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
        /// Unlike WHSRegistry, this creates both the Vault and the Cache subfolders of the
        /// application folder and stores the paths GuaranteeFolder returns. The external values are
        /// the fixed share names.
        /// </summary>
        public bool WriteAppFolderAndSubFolders(string stAppFolder)
        {
            bool fStatus = false;

            RegistryKey regKey = RegistryHelper.GuaranteeRegKey(stKeyRoot);
            if (regKey != null)
            {
                regKey.SetValue(stAHRegKeyApplicationFolder, stAppFolder);

                regKey.SetValue(stAHRegKeyVaultInternalPath, PritaVan.Common.FolderHelper.GuaranteeFolder(stAppFolder + "\\" + stVaultSubFolder));
                regKey.SetValue(stAHRegKeyVaultExternalUNC, stVaultSharedFolder);

                regKey.SetValue(stAHRegKeyCacheInternalPath, PritaVan.Common.FolderHelper.GuaranteeFolder(stAppFolder + "\\" + stCacheSubFolder));
                regKey.SetValue(stAHRegKeyCacheExternalUNC, stCacheSharedFolder);

                fStatus = true;
            }
            return fStatus;
        }

        /// <summary>
        /// With fLeaveData true nothing is deleted and false is returned. Otherwise both subfolders
        /// are removed before the key, and the result reflects only the key removal.
        /// </summary>
        public bool RemoveAppFolderAndSubFolders(string stAppFolder, bool fLeaveData)
        {
            bool fStatus = false;

            if (!fLeaveData)
            {
                PritaVan.Common.FolderHelper.EliminateFolder(stAppFolder + "\\" + stVaultSubFolder);
                PritaVan.Common.FolderHelper.EliminateFolder(stAppFolder + "\\" + stCacheSubFolder);
                fStatus = RegistryHelper.RemoveRegKey(stKeyRoot);
            }
            return fStatus;
        }
    }


}
