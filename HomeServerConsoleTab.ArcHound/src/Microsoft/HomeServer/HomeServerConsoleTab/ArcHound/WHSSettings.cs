/*
 * Holds the shared settings and install-time helpers for the server-side console tab. The
 * constructor loads UI texts from resources, finds or creates the application folder through
 * WHSInfoClass, creates the registry wrappers, points the DAWebService proxy at the host named in
 * the registry, and builds the Client used in handshakes. HandshakeWithTheServer must succeed
 * before GetTable, Run or the archive-count query, because it sets stUnlockCode, which they pass
 * to the service. The remaining methods work on folders, shares, the database file, the IIS
 * application pool and the connector setup files, and report problems through PopupMessage and
 * Trace.
 */
using Microsoft.HomeServer.SDK.Interop.v1;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Management;		// Required for Management Queries
using System.Net;
using System.Reflection;		// Required for Getting Assembly Info.
using System.Resources;
using System.Security.AccessControl;		// Required for Connector Software folders OS Security
using System.Security.Principal;			// Required for Connector Software folders OS Security
using System.Windows.Forms;		// Handy for MessageBox
using System.Diagnostics;
using System.Text.RegularExpressions;
using PritaVan.Common;
using PritaVan.IIS;
using PritaVan.Registry;

namespace Microsoft.HomeServer.HomeServerConsoleTab.ArcHound
{
    /// <summary>
    /// Each construction replaces the static Instance, so the most recently constructed object is
    /// the one GetInstance can hand out.
    /// </summary>
    public class WHSSettings
    {
        /// <summary>
        /// Key under which WHSInfoClass creates, looks up and removes the application folder;
        /// GetMainFolder, AddApplicationFolder and RemoveApplicationFolder all depend on it staying
        /// the same.
        /// </summary>
        public static Guid AppGuid = new Guid("F8B4D053-C704-4f1f-BBE4-CC2F02CC9BF0");
        /// <summary>
        /// These three GUIDs share AppGuid's prefix and differ from it only in the final digit.
        /// </summary>
        public static Guid ClientSetupInstructionsGuid = new Guid("F8B4D053-C704-4f1f-BBE4-CC2F02CC9BF1");
        public static Guid ExpirationWarningGuid = new Guid("F8B4D053-C704-4f1f-BBE4-CC2F02CC9BF2");
        public static Guid ExpirationNowGuid = new Guid("F8B4D053-C704-4f1f-BBE4-CC2F02CC9BF3");

        public static string stAppTitle = "Digital ArcHound";
        public static string stProductTitle = "DA Document Manager 2010";
        /// <summary>
        /// Fallback host that SetServerNameAndPort uses when the registry gives no server name.
        /// </summary>
        public static string stLocalHost = "localhost";
        public static bool fSettingsServerNameOK = false;

        /// <summary>
        /// Only WindowsHomeServer and SmallBusinessServer produce paths in
        /// GetConnectorSoftwareSetupPath and GetWebServiceInstallationPath; the other two members
        /// yield an empty string.
        /// </summary>
        public enum InstallationType
        {
            WindowsHomeServer,
            SmallBusinessServer,
            WindowsXP,
            WindowsVista
        };

        /// <summary>
        /// Set in the constructor; if that step throws, this field and TxText stay null.
        /// </summary>
        public ResourceManager LanguageRM;
        /// <summary>
        /// Translated texts used in every error popup. It is null if the constructor failed before
        /// Strings was created, so the TxText-based messages depend on resource loading having
        /// worked.
        /// </summary>
        public Strings TxText;
        public string stGreeting = "NoTx";

        public WHSSettings()
        {
            // Store the Initial Instance
            Instance = this;

            // Records which construction steps have finished, so a failure popup shows how far the
            // constructor got before the exception message.
            string stTemp = "";
            try
            {
                // The base name must match the embedded resource in the assembly of ArcHoundTab;
                // when it doesn't, the GetString call on the next line throws and control jumps to
                // the "Resources Not Loaded" branch.
                LanguageRM = new ResourceManager("Microsoft.HomeServer.HomeServerConsoleTab.ArcHound.WHSFormStrings", typeof(ArcHoundTab).Assembly);
                stGreeting = LanguageRM.GetString("Greetings");

                //This is bad.  It is a fix for a layout problem.
                stGreeting = ".";

                // The strings are loaded before stUnassigned and the thousands format are read
                // from them, so both pick up the translated text rather than the English defaults.
                TxText = new Strings();
                TxText.LoadFromResources(LanguageRM);

                //Unassigned String
                stUnassigned = "< " + TxText.Unassigned + " >";

                // Copies the format into CalcHelper's static field, so number formatting elsewhere
                // follows the loaded language.
                CalcHelper.stThousandsFormat = TxText.ThousandsFormat;


            }
            catch (Exception e)
            {
                // Leaves the failure visible in stGreeting as well as in the popup; TxText keeps
                // whatever state it had reached.
                stGreeting = "Resources Not Loaded: " + e.Message;
                PopupMessage(stTemp + e.Message);
            }

            try
            {
                // The constructor continues only after this object exists, because GetMainFolder
                // and AddApplicationFolder both call it.
                whs = new WHSInfoClass();
                stTemp += "whs = new WHSInfoClass ();";

                // GetMainFolder sets stAppFolder to "" when the lookup throws, so a zero length
                // here means the folder is not registered yet and must be created.
                GetMainFolder();
                if (0 == stAppFolder.Length)
                {
                    // AddApplicationFolder also creates registry and WebSvcReg, so both branches
                    // leave those fields set.
                    AddApplicationFolder();
                }
                else
                {
                    // Creating these here matches what AddApplicationFolder does on the other
                    // branch; registry is read right after the try block.
                    registry = new WHSRegistry(true);

                    WebSvcReg = new WHSWebServiceRegistry();
                }
            }
            catch (Exception e)
            {
                // Any failure above still results in registry and WebSvcReg being created, so the
                // registry read below does not see a null field because of an earlier error.
                PopupMessage(stTemp + e.Message);
                registry = new WHSRegistry(true);
                WebSvcReg = new WHSWebServiceRegistry();
            }

            service = new DAWebService();
            // The stored value may be null or empty; SetServerNameAndPort then falls back to
            // localhost.
            string stServerNameAndPort = registry.WebServiceNameAndPort;
            SetServerNameAndPort(stServerNameAndPort);

            //Fingerprint 
            Fingerprint fp = new Fingerprint();
            // The disk serial number and the current process id identify this client in the
            // handshake string that the Client builds.
            string sn = fp.GetMainDiskSerialNumber();
            string dn = System.Diagnostics.Process.GetCurrentProcess().Id.ToString();

            // A fresh client always starts with hstype HI; SayBye switches it to BYE and then
            // rebuilds it in this same way.
            client = new Client(Handle.SWFam.WHS, Handle.HSType.HI, sn, dn);
            client.swtype = Handle.SWType.Server;
        }


        /// <summary>
        /// Returns the shared Instance only when the argument is exactly "causecrash"; every other
        /// value, including null, gives null.
        /// </summary>
        public static WHSSettings GetInstance(string stTemp)
        {
            if (stTemp == "causecrash")
            {
                return Instance;
            }
            else
            {
                return null;
            }
        }

        public void SetServerNameAndPort(string stServerNameAndPort)
        {
            if (null == stServerNameAndPort || 0 == stServerNameAndPort.Length)
            {
                stServerNameAndPort = stLocalHost;
            }
            service.Url = "http://" + stServerNameAndPort + "/DAWebService/DAWebService.asmx";
        }

        //Check to see if a Install from a previous version has been installed onto this server
        public bool IsPreviousVersionInstalled()
        {
            // Becomes true when any registered addition matches; later subkeys cannot set it back
            // to false.
            bool fPreviousVersionInstalled = false;
            try
            {
                Microsoft.Win32.RegistryKey RegKey = Microsoft.Win32.Registry.LocalMachine;
                // If this key is missing, OpenSubKey returns null, the next line throws, and the
                // outer catch leaves the result false.
                RegKey = RegKey.OpenSubKey(@"SOFTWARE\Microsoft\Windows Home Server\RegisteredAdditions");
                string[] tmp = RegKey.GetSubKeyNames();
                foreach (string stSubKeyName in tmp)
                {
                    Microsoft.Win32.RegistryKey RegKeyAdd = Microsoft.Win32.Registry.LocalMachine;
                    RegKeyAdd = RegKeyAdd.OpenSubKey(@"SOFTWARE\Microsoft\Windows Home Server\RegisteredAdditions\" + stSubKeyName);

                    try
                    {
                        // GetValue returns null when the value is absent; ToString then throws a
                        // NullReferenceException, and the empty catch below treats that subkey as
                        // not matching.
                        object retVal = RegKeyAdd.GetValue("Name");
                        string stVal = retVal.ToString();
                        // The match is case-insensitive, since the name is lowercased before the
                        // search for the lowercase marker.
                        if (stVal.ToLower().IndexOf("digitalarchound") >= 0)
                        {
                            fPreviousVersionInstalled = true;
                        }
                    }
                    catch (NullReferenceException)
                    {
                    }

                    // The Title is checked only when the Name did not already match, again
                    // case-insensitively.
                    if (!fPreviousVersionInstalled)
                    {
                        try
                        {
                            object retVal = RegKeyAdd.GetValue("Title");
                            string stVal = retVal.ToString();
                            if (stVal.ToLower().IndexOf("da doc") >= 0)
                            {
                                fPreviousVersionInstalled = true;
                            }
                        }
                        catch (NullReferenceException)
                        {
                        }
                    }

                    RegKeyAdd.Close();
                }
                RegKey.Close();
            }
            catch (Exception e)
            {
                string stVal = e.Message;
            }
            return fPreviousVersionInstalled;
        }

        //Check for the availability of a Web Service
        public bool CheckWebService(string uri)
        {
            // Any DownloadData failure, such as an unreachable host or an HTTP error, is not
            // caught here and passes to the caller.
            bool fWebServiceAvailable = false;
            byte[] response;
            using (WebClient wc = new WebClient())
            {
                response = wc.DownloadData(uri);
            }
            string stResults = System.Text.Encoding.UTF8.GetString(response);
            // Availability means only that the reply contains the exact lowercase text "xml"
            // anywhere; no XML parsing is done.
            if (stResults.IndexOf("xml") > -1) { fWebServiceAvailable = true; }
            return fWebServiceAvailable;
        }

        //The Application is shutting down
        //Let the Server know that this installation is done
        public void SayBye()
        {
            // Sends a BYE handshake for the current client; an exception from the service call
            // passes to the caller before the client is renewed.
            client.hstype = Handle.HSType.BYE;
            service.Handshake(client.ToString());

            //Renew client
            Fingerprint fp = new Fingerprint();
            string sn = fp.GetMainDiskSerialNumber();
            string dn = System.Diagnostics.Process.GetCurrentProcess().Id.ToString();

            // Replaces the client with a fresh HI client, so a later HandshakeWithTheServer starts
            // a new session instead of reusing the one just closed.
            client = new Client(Handle.SWFam.WHS, Handle.HSType.HI, sn, dn);
            client.swtype = Handle.SWType.Server;
        }

        //Return Client Connector Software Folder
        public string GetConnectorSoftwareWHSFolder()
        {
            string stRegSharedFolderUNC = registry.GetSharedFolderUNC();

            if (!string.IsNullOrEmpty(stRegSharedFolderUNC))
            {
                // Trim removes every leading and trailing backslash. For example
                // "\\\\server\\share\\" becomes "server\\share".
                stRegSharedFolderUNC = stRegSharedFolderUNC.Trim('\\');
            }
            else
            {
                // A null or empty registry value gives the literal "UNKNOWN" rather than an empty
                // string.
                stRegSharedFolderUNC = "UNKNOWN";
            }
            return stRegSharedFolderUNC;
        }

        /// <summary>
        /// Compares the two license copies stored in the registry, repairs one from the other where
        /// possible, seeds or resets the license, and finally loads it into the customer field.
        /// </summary>
        public bool IntegrityCheck()
        {
            bool fIntactRegistry = true;

            //Get Root license info from Registry
            WHSRegistry r = new WHSRegistry(true);

            Trace("Integrity: Registry \n\n" + r.stAHRegKeyLicense + "\n\n" + r.stAHRegKeyLicenseEmail + "\n\n" + r.stAHRegKeyLicenseInstallationID);

            //Validate Registry Values
            try
            {
                string stCustTemp = r.GetLicense();
                string stCustTemp2 = r.GetTemp();

                // Null values are turned into "" so the Length checks and comparisons below cannot
                // throw.
                if (stCustTemp == null) { stCustTemp = ""; }
                if (stCustTemp2 == null) { stCustTemp2 = ""; }
                Trace("Integrity: Validating Registry Values: \n\n" + stCustTemp + "\n\n" + stCustTemp2 + "");

                //Check for Corruption
                if (stCustTemp != stCustTemp2 && stCustTemp.Length > 0 && stCustTemp2.Length > 0)
                {
                    Trace("Integrity: Registry values are not equal");

                    Customer cust1 = new Customer(stCustTemp);
                    Customer cust2 = new Customer(stCustTemp2);

                    Trace("Integrity Check: \n'" + r.GetLicense() + "'\n'" + r.GetTemp() + "'");

                    //Correct the License
                    Trace("Integrity: Checking to Correct License");
                    // When only the main license fails validation, the temp copy's text is written
                    // over it.
                    if (cust1.fInvalidCode && !cust2.fInvalidCode)
                    {
                        Trace("Integrity: Correcting License");
                        r.WriteLicense(cust2.ToString());
                        fIntactRegistry = true;
                    }
                    //Correct the Temp
                    Trace("Integrity: Checking to Correct Temp License");
                    if (!cust1.fInvalidCode && cust2.fInvalidCode)
                    {
                        Trace("Integrity: Correcting Temp License");
                        r.WriteLicense(cust1.ToString());
                        fIntactRegistry = true;
                    }

                    //Both Corrupt
                    Trace("Integrity: Checking for Both Registry Values Corrupt");
                    // Only when both copies are invalid is the registry treated as corrupt, which
                    // sends part II into the reset branch.
                    if (cust1.fInvalidCode && cust2.fInvalidCode)
                    {
                        Trace("Integrity: Both Registry Values are Corrupt");
                        fIntactRegistry = false;
                    }

                    //Both Brand New
                    if (stCustTemp.Length == 0 && stCustTemp2.Length == 0)
                    {
                        Trace("Integrity: This is a clean registry");
                        fIntactRegistry = true;
                    }

                }
            }
            catch (Exception e)
            {
                Trace("Integrity Check Failed Part I:\n" + e.Message);
                fIntactRegistry = false;
            }

            //Validate File
            try
            {
                Trace("Integrity: Checking Registry Values");
                // True both after a successful repair and when no comparison was needed.
                if (fIntactRegistry)  // Registry is Intact or recoverred
                {
                    //Seed Registry if it is brand new
                    if (r.GetLicense().Length == 0)
                    {
                        Trace("Integrity Good: Looks Like a New Installation");
                        string stFPID = new Fingerprint().ToString();
                        // A new installation is seeded with licstat NOOP and lictype TEMP_LIC_15,
                        // and Dokie is given the current time.
                        Customer cust = new Customer(Handle.SWFam.WHS, Handle.HSType.HEY, stFPID);
                        cust.swtype = Handle.SWType.Server;
                        cust.licstat = Customer.LicStat.NOOP;
                        cust.lictype = Customer.LicType.TEMP_LIC_15;
                        cust.Dokie(DateTime.Now);
                        r.WriteLicense(cust.ToString());
                    }
                    else
                    {
                        Trace("Integrity Good: Looks Like an Upgrade");
                    }
                }
                else
                {
                    // A corrupt registry gets a new license with licstat PND, and Dokie is given a
                    // time 28 days before now instead of the current time.
                    Trace("Integrity Corrupt: Resetting Settings");
                    string stFPID = new Fingerprint().ToString();
                    Customer cust = new Customer(Handle.SWFam.WHS, Handle.HSType.HEY, stFPID);
                    cust.swtype = Handle.SWType.Server;
                    cust.licstat = Customer.LicStat.PND;
                    cust.lictype = Customer.LicType.TEMP_LIC_15;
                    DateTime dt = DateTime.Now.AddDays(-28);
                    cust.Dokie(dt);
                    r.WriteLicense(cust.ToString());
                }
                // The private customer is rebuilt from whatever license the registry now holds,
                // whether repaired, seeded, reset or unchanged.
                customer = new Customer(r.GetLicense());
                Trace("Integrity Check Complete");
                // After a completed check tracing is off, so later Trace calls show nothing until
                // fTrace is set again.
                fTrace = false;
            }
            catch (Exception e)
            {
                // A failure here leaves customer as it was before the check and reports the
                // registry as not intact.
                Trace("Integrity Check Failed Part II:\n" + e.Message);
                fIntactRegistry = false;
            }

            return fIntactRegistry;
        }

        /// <summary>
        /// Returns true only when the whole exchange finishes without an exception. The
        /// IntegrityCheck result is only written to TraceList, and the handshake goes ahead
        /// whatever it returns.
        /// </summary>
        public bool HandshakeWithTheServer(List<string> TraceList)
        {
            bool fcon = false;
            try
            {
                bool fReportingIntegrityCheck = IntegrityCheck();
                if (TraceList != null) { TraceList.Add("ICAddIn: " + fReportingIntegrityCheck.ToString()); }

                // The server's reply string replaces the local client, so every later field read,
                // and the next handshake, uses the values the server sent back.
                Client cRet = new Client(service.Handshake(client.ToString()));
                client = cRet;
                fEval = cRet.fEval;

                // The serialized reply becomes the unlock code that GetTable, Run and
                // GetNumArchivesByCategory pass to the service.
                stUnlockCode = client.ToString();
                fTooManyClients = (client.addResult == Client.AddResult.TOO_MANY_CLIENTS);
                // The flag is true when the family in the reply is WHS, the same family this side
                // sent.
                fClientServerMatchDB = client.swfam == Handle.SWFam.WHS;


                if (TraceList != null)
                {
                    string stMess = "";
                    stMess += "Eval=" + fEval.ToString();
                    stMess += "\nAddResult=" + client.addResult;
                    stMess += "\nClient=" + Handle.SWFam.WHS;
                    stMess += "\nServer=" + client.swfam;
                    stMess += "\nFPID=" + client.stFingerprint.ToString();
                    stMess += "\nCIP=" + client.stIP.ToString();
                    stMess += "\nExpired=" + client.fExpired;
                    stMess += "\nSWType=" + client.swtype;
                    stMess += "\nLE=" + service.GetLastError();
                    TraceList.Add("HSS: Start" + "\n" + stMess + "\n" + "HSS: End");
                }
                    
                fcon = true;
            }
            catch (Exception e)
            {
                // CR/LF pairs are removed so the message fits on one line of a trace or label; the
                // client and unlock code keep their previous values.
                stLastError = e.Message.Replace("\r\n", "");
                if (TraceList != null)
                {
                    TraceList.Add("HSS: " + "Exception - " + stLastError);
                }
            }
            return fcon;
        }

        public string GetConnectorSoftwareSetupPath()
        {
            string stPath = "";
            string stTemp = System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            // Unless it is assigned, nInstallationType has the enum's zero value,
            // WindowsHomeServer, so this path is what callers get by default.
            switch (nInstallationType)
            {
                case InstallationType.WindowsHomeServer:
                    stPath = stTemp + "\\Windows Home Server\\Digital ArcHound\\Connector Software";
                    break;

                case InstallationType.SmallBusinessServer:
                    stPath = stTemp + "\\Bluefield Works\\Digital ArcHound\\Small Business Edition\\Connector Software";
                    break;

                case InstallationType.WindowsVista:
                    break;

                case InstallationType.WindowsXP:
                    break;
            }

            return stPath;
        }

        /// <summary>
        /// Returns the first table of the service result, or null when the call throws or returns
        /// no tables; a thrown error is kept in stLastError.
        /// </summary>
        public DataTable GetTable(string stSQL)
        {
            DataTable dt = null;
            DataSet ds = null;
            try
            {
                ds = service.GetTable(stUnlockCode, stSQL);
            }
            catch (Exception e)
            {
                stLastError = e.Message;
            }
            if (null != ds && ds.Tables.Count > 0)
            {
                dt = ds.Tables[0];
            }

            return dt;
        }

        /// <summary>
        /// Any exception gives false, and unlike GetTable nothing is written to stLastError.
        /// </summary>
        public bool Run(string stSQL)
        {
            bool fRun = false;
            try
            {
                fRun = service.ExecSQL(stUnlockCode, stSQL);
            }
            catch
            {
                fRun = false;
            }

            return fRun;
        }

        /// <summary>
        /// Uses the same Program Files base and installation-type rules as
        /// GetConnectorSoftwareSetupPath; the database template is copied from this folder.
        /// </summary>
        public string GetWebServiceInstallationPath()
        {
            string stPath = "";
            string stTemp = System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            switch (nInstallationType)
            {
                case InstallationType.WindowsHomeServer:
                    stPath = stTemp + "\\Windows Home Server\\Digital ArcHound\\WebService";
                    break;

                case InstallationType.SmallBusinessServer:
                    stPath = stTemp + "\\Bluefield Works\\Digital ArcHound\\Small Business Edition\\WebService";
                    break;

                case InstallationType.WindowsVista:
                    break;

                case InstallationType.WindowsXP:
                    break;
            }

            return stPath;
        }

        public bool DoesDatabaseExist()
        {
            bool fExist = false;
            try
            {
                // The path starts out empty, so it is always read from GetDatabaseFolderAndFile.
                string stDatabasePath = "";
                if (stDatabasePath.Length == 0)
                {
                    stDatabasePath = GetDatabaseFolderAndFile();
                }
                // An empty configured path, a missing file or any exception all give false.
                if (stDatabasePath.Length > 0 && File.Exists(stDatabasePath)) { fExist = true; }
            }
            catch
            {

            }
            return fExist;
        }

        public bool InstallNewDatabaseTemplate()
        {
            bool fDBInstalled = false;
            // The template file is taken from the web service install folder; with an empty
            // install path this becomes a path relative to the current directory.
            string stSrce = GetWebServiceInstallationPath() + "\\" + ArcHoundRegistry.stOleDbDatabaseTemplate;
            string stDest = GetDatabaseFolderAndFile();
            string stDBFolder = GetDatabaseFolder();

            try
            {
                // The folder is created first because File.Copy does not create missing
                // directories.
                if (!Directory.Exists(stDBFolder))
                {
                    Trace("Database Folder must be Created: " + stDBFolder);
                    stDBFolder = FolderHelper.GuaranteeFolder(stDBFolder);
                    Trace("Database Folder Created: " + stDBFolder);
                }

                // Overwrite is on, so an existing database at the destination is replaced by the
                // empty template.
                File.Copy(stSrce, stDest, true);
                fDBInstalled = true;
            }
            catch (Exception e)
            {
                PopupMessage(TxText.ErrorCreatingNewDB + e.Message);
            }

            return fDBInstalled;
        }

        public bool DeleteDatabase()
        {
            bool fDBDeleted = false;
            string stDest = GetDatabaseFolderAndFile();
            string stDBFolder = GetDatabaseFolder();

            try
            {
                // The file is deleted before its folder; if the delete throws, the folder is left
                // in place and false is returned after the popup.
                File.Delete(stDest);
                FolderHelper.EliminateFolder(stDBFolder);
                fDBDeleted = true;
            }
            catch (Exception e)
            {
                PopupMessage(TxText.ErrorRemovingDB + e.Message);
            }

            return fDBDeleted;
        }

        public string GetDatabaseFolder()
        {
            // Both database getters return static values of WHSWebServiceRegistry, so every
            // instance sees the same paths.
            return WHSWebServiceRegistry.stDatabaseFolder;
        }

        public string GetDatabaseFolderAndFile()
        {
            return WHSWebServiceRegistry.stOleDbDatabasePathAndFile;
        }

        public bool InstallExistingDatabase()
        {
            bool fRet = true;

            return fRet;
        }

        //Returns the install folder for the Application
        public string GetMainFolder()
        {
            try
            {
                // Sets stAppFolder as a side effect; when no folder is registered for AppGuid, or
                // the call fails, the result is "".
                IApplicationFolder af = whs.GetApplicationFolder(AppGuid);
                stAppFolder = af.Path;
            }
            catch
            {
                stAppFolder = "";
            }
            return stAppFolder;
        }

        public string GetVaultFolder()
        {
            // The vault folder path comes from the registry, not from stAppFolder;
            // GetOldVaultFolder builds the path under stAppFolder instead.
            return registry.GetVaultFolder();
        }

        /// <summary>
        /// TraceList must not be null: Add is called on it without a check, including inside the
        /// catch.
        /// </summary>
        public bool IsWebServiceOnline(List<string> TraceList)
        {
            bool fOK = false;

            string stEcho1 = "HELO";
            string stEcho2 = "NUMLIC";

            // SP1 Web App Pool Protection (fail silently) - may not be fully working
            try
            {
                // The echo and archive-count calls run only after a successful handshake, which
                // sets the unlock code used by GetNumArchivesByCategory.
                if (HandshakeWithTheServer(TraceList))
                {
                    string stResults = service.EchoSQL(stEcho1);
                    fOK = (stResults.IndexOf(stEcho1) >= 0);
                    TraceList.Add("ECHO: " + stResults);

                    stResults = service.EchoSQL(stEcho2);
                    fOK = (stResults.IndexOf(stEcho1) >= 0);
                    TraceList.Add("NL: " + stResults);

                    string stData = service.GetNumArchivesByCategory(stUnlockCode);
                    // fOK is reassigned after each step, so only this last test, a non-empty
                    // archive-count reply, decides the result.
                    fOK = (stData.Length > 0);
                    if (fOK)
                    {
                        TraceList.Add("Web Service Online: Yes");
                    }
                    else
                    {
                        TraceList.Add("Web Service Online: Failed - " + service.GetLastError());
                    }
                }
            }
            catch(Exception e)
            {
                TraceList.Add("Web Service Online: Exception - " + e.Message);
            }
            return fOK;
        }

        public bool IsWebServiceInstalled(List<string> TraceList)
        {
            bool fInstalled = false;

            try
            {
                WHSWebServiceRegistry Reg = new WHSWebServiceRegistry();
                // A missing key returns null, which leaves the result false and is reported as
                // "No".
                Microsoft.Win32.RegistryKey rkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Reg.stKeyRoot);
                if (null != rkey)
                {
                    string stKeyValue = (string)rkey.GetValue(Reg.stInstallEntryName);
                    // Installed means the stored value equals the expected install marker exactly;
                    // a different value or a missing value gives false.
                    fInstalled = (Reg.stInstallEntryValue == stKeyValue);
                }
                TraceList.Add("Web Service Installed: " + (fInstalled ? "Yes" : "No"));
            }
            catch (Exception e)
            {
                TraceList.Add("Web Service Installed: " + "Exception - " + e.Message);
            }

            return fInstalled;
        }

        /// <summary>
        /// If creating the folder throws, for example because it already exists, it is looked up
        /// instead; if that also throws, the exception passes to the caller.
        /// </summary>
        public void AddApplicationFolder()
        {
            IApplicationFolder af = null;
            try
            {
                Trace("Creating Application Folder");
                //Attempt to create the folder
                af = whs.CreateApplicationFolder(AppGuid, stAppFolderNameWHS);
            }
            catch
            {
                //If this Throws an exception...
                Trace("Getting Application Folder");
                //Then retrieve the Folder
                af = whs.GetApplicationFolder(AppGuid);
            }
            // The path is stored before the registry wrappers are created and AddSubFolders runs,
            // because WriteAppFolderAndSubFolders receives stAppFolder.
            stAppFolder = af.Path;

            registry = new WHSRegistry(true);
            WebSvcReg = new WHSWebServiceRegistry();

            Trace("Add the SubFolders");
            AddSubFolders();
        }

        public void AddSubFolders()
        {
            try
            {
                // Failures are reported in a popup and are not rethrown, so construction
                // continues.
                registry.WriteAppFolderAndSubFolders(stAppFolder);
            }
            catch (Exception e)
            {
                PopupMessage(TxText.CouldNotWriteAppFolders + e.Message);
            }
        }

        /// <summary>
        /// Any exception is swallowed, and stAppFolder is cleared in every case, so GetMainFolder
        /// must run before the folder path is needed again.
        /// </summary>
        public void RemoveApplicationFolder(bool fLeaveData)
        {
            try
            {
                registry.RemoveAppFolderAndSubFolders(stAppFolder, fLeaveData);

                //If we are keeping the data, then we are doing some sort of an upgrade...  Don't remove the application folder
                if (!fLeaveData)
                {
                    whs.RemoveApplicationFolder(AppGuid);
                }
            }
            catch
            {
            }
            stAppFolder = "";
        }

        private bool IsSharedFolderArcHoundFolder(string stShare)
        {
            // A case-insensitive substring test on the whole share path.
            return 0 <= stShare.ToLower().IndexOf("archound");
        }

        /// <summary>
        /// Writes the shared and vault folder locations to the registry and returns whether that
        /// write succeeded; a failure is reported in a popup and gives false.
        /// </summary>
        public bool CreateSubFoldersOnSharedFolder(string stShare, string stName)
        {
            bool fRet = false;
            try
            {
                Trace("Writing To Registry...");
                // A share whose path already contains the marker text is used as it is; any other
                // share gets stAppFolderNameWHS appended. For example share "D:\\Docs" is stored
                // as "D:\\Docs\\" followed by stAppFolderNameWHS.
                if (IsSharedFolderArcHoundFolder(stShare))
                {
                    fRet = registry.WriteSharedFolderAndVaultFolder(stShare, stName);
                    stShare += "\\" + CommonServerRegistry.stVaultSubFolder;
                    stName += "\\" + CommonServerRegistry.stVaultSubFolder;
                }
                else
                {
                    fRet = registry.WriteSharedFolderAndVaultFolder(stShare + "\\" + stAppFolderNameWHS, stName + "\\" + stAppFolderNameWHS);

                    stShare = stShare + "\\" + stAppFolderNameWHS + "\\" + CommonServerRegistry.stVaultSubFolder;
                    stName = stName + "\\" + stAppFolderNameWHS + "\\" + CommonServerRegistry.stVaultSubFolder;
                }
                Trace("Registry:\nConnector Software:  " + GetConnectorSoftwareSetupPath() + ", " + registry.GetConnectorSoftwareFolder());
            }
            catch (Exception e)
            {
                PopupMessage(TxText.CouldNotWriteAppSubfolders + e.Message);
            }

            return fRet;
        }

        public void RemoveSubFoldersOnSharedFolder(string stSharedFolder, bool fLeaveArchivesAndDB)
        {
            try
            {
                // Removal happens only for shares that pass the marker test, so a general user
                // share is never passed to RemoveSharedFolderAndSubFolders by this method.
                if (IsSharedFolderArcHoundFolder(stSharedFolder))
                {
                    registry.RemoveSharedFolderAndSubFolders(stSharedFolder, fLeaveArchivesAndDB);
                }
            }
            catch (Exception e)
            {
                PopupMessage(TxText.CouldNotRemoveFolders + e.Message);
            }
        }

        public bool CreateTempCacheDirectoryShare()
        {
            bool fRet = false;
            //This is the WHSINterop value name holding the public access to the website
            string stCacheFolder = registry.GetCacheFolder();

            string stMessage = "", stResults = "";
            Trace("Creating Temp Share: " + stCacheFolder);
            // The share grants Modify rights to authenticated users through CreateSharedDirectory.
            fRet = CreateWHSSharedDirectory(stCacheFolder, stCacheFolderSharedName, FileSystemRights.Modify, ref stResults);

            stMessage = stResults.Length > 0 ? stResults : "";
            return fRet;
        }

        public bool RemoveTempCacheDirectoryShare()
        {
            bool fRet = false;
            //This is the WHSINterop value name holding the public access to the website
            string stCacheFolder = stAppFolder + "\\" + CommonServerRegistry.stCacheSubFolder;
            fRet = RemoveShareFromDirectory(stCacheFolder, stCacheFolderSharedName);
            return fRet;
        }

        public bool CreateWHSSharedDirectory(string stSubDir, string stShareName, FileSystemRights rights, ref string stResults)
        {
            bool fRet = false;
            stResults = "";

            // The folder must exist before its ACL is read and the share is created in
            // CreateSharedDirectory.
            FolderHelper.GuaranteeFolder(stSubDir);

            //This is the magical method call
            if (CreateSharedDirectory(stSubDir, stShareName, rights, true))
            {
                stResults = "The Archive Folder has been Shared";
                fRet = true;
            }
            else
            {
                stResults = "The Folder is Already Shared.";
            }
            return fRet;
        }

        public bool RemoveOldVaultDirectoryShare()
        {
            bool fRet = false;
            //This is the WHSINterop value name holding the public access to the website
            string stVaultFolder = stAppFolder + "\\" + CommonServerRegistry.stVaultSubFolder;
            fRet = RemoveShareFromDirectory(stVaultFolder, stVaultFolderSharedName);
            return fRet;
        }

        /// <summary>
        /// Removes both shares; the return value reflects only the cache share removal, the later
        /// of the two calls.
        /// </summary>
        public bool RemoveOldDirectoryShares()
        {
            bool fRet = false;
            string stVaultFolder = stAppFolder + "\\" + CommonServerRegistry.stVaultSubFolder;
            string stCacheFolder = stAppFolder + "\\" + CommonServerRegistry.stCacheSubFolder;
            fRet = RemoveShareFromDirectory(stVaultFolder, stVaultFolderSharedName);
            fRet = RemoveShareFromDirectory(stCacheFolder, stCacheFolderSharedName);
            return fRet;
        }

        public bool RemoveShareFromDirectory(string stSubDir, string stShareName)
        {
            bool fResult = true;
            try
            {
                // The share is found by its name alone; stSubDir does not affect which share is
                // removed.
                Win32Share s = Win32Share.GetNamedShare(stShareName);

                // A share that does not exist counts as success, since there is nothing to remove.
                if (null != s)
                {
                    s.Delete();
                }
            }
            catch (Exception e)
            {
                fResult = false;
                // Errors appear in a plain MessageBox without the product title, unlike
                // PopupMessage.
                MessageBox.Show("Error removing share: " + stShareName + " - " + e.Message);
            }

            return fResult;
        }

        public void OpenSecurityOnWebServiceFolder()
        {
            // Makes sure the fixed folder and its App_Data subfolder exist; no access rules are
            // changed here.
            string stDir = "C:\\Inetpub\\wwwroot\\DAWebService";

            FolderHelper.GuaranteeFolder(stDir);

            FolderHelper.GuaranteeFolder(stDir + "\\App_Data");
        }

        /// <summary>
        /// Grants rights on the folder, then shares it through WMI, and falls back to
        /// Win32Share.Create when WMI does not report success. Returns true once either route
        /// succeeds.
        /// </summary>
        public bool CreateSharedDirectory(string stDir, string stShareName, FileSystemRights rights, bool fCreate)
        {
            bool fResult = false;

            // Tracing is switched off for the whole method and restored at the end, so only
            // failure popups appear.
            bool fOldTrace = fTrace;
            fTrace = false;

            string stCreateStr = fCreate ? "Create" : "Delete";

            //These are magic numbers that stand for a particular set of construct permission objects
            string s;
            s = "S-1-5-11";  //s-1-5-11 = Constant Authenticated Users
            // This identity receives the requested rights on stDir. SetAccessRule replaces
            // existing allow rules for the same identity instead of adding another one.
            SecurityIdentifier s1 = new SecurityIdentifier(s);

            //Construct the permission set object
            FileSystemAccessRule fsaru = new FileSystemAccessRule(s1, rights, AccessControlType.Allow);

            //Apply the properties:
            try
            {
                //Create a Directory Security object
                DirectorySecurity ds = Directory.GetAccessControl(stDir);

                //Add the permissions to the Directory Security Object
                ds.SetAccessRule(fsaru);

                //Apply the Directory Access Control to the folder
                Directory.SetAccessControl(stDir, ds);

                // A failure to set the ACL is reported but does not stop the sharing steps that
                // follow.
                Trace("SetAccessControl Succeeded: " + stCreateStr + " " + stShareName + " " + stDir);
            }
            catch (Exception e)
            {
                PopupMessage(string.Format(TxText.FolderAccessCouldNotBeSet, stDir, e.Message));
                Trace("SetAccessControl Failed: " + stCreateStr + " " + stDir + "\n\n" + e.Message);
            }


            // Common Params
            ManagementClass mc = new ManagementClass("Win32_Share");
            // With fCreate false the method name is "Delete" instead of "Create", and the same
            // parameters are filled in below.
            ManagementBaseObject inParams = mc.GetMethodParameters(stCreateStr);

            inParams["Description"] = stShareName;
            inParams["Name"] = stShareName;
            inParams["Path"] = stDir;
            // Both the description and the name are set to stShareName.
            inParams["Type"] = Win32Share.ShareType.DiskDrive;

            // These two are NULL params (I don't know why)
            inParams["MaximumAllowed"] = null;
            inParams["Password"] = null;

            // These are macro permissions that were earlier available from the share properties page in windows (now these are disabled on NTFS level)
            inParams["Access"] = null;

            try
            {
                // Execute the method and obtain the return values.
                ManagementBaseObject OutParams;
                // The method is invoked on the Win32_Share class; its ReturnValue is checked right
                // after.
                OutParams = mc.InvokeMethod(stCreateStr, inParams, null);

                // Display results
                // Note: The return code of 0 (zero) indicates that the method succeeded

                if ((uint)(OutParams.Properties["ReturnValue"].Value) != 0)
                {
                    // A nonzero ReturnValue is reported as a folder that could not be created, and
                    // the fallback below then runs.
                    PopupMessage(TxText.FolderCouldNotBeCreated + stShareName + ": " + stDir);
                    Trace("Management Class Win32_Share Failed: " + stCreateStr + " " + stShareName + " " + stDir);
                }
                else
                {
                    Trace("Management Class Win32_Share Succeeded: " + stCreateStr + " " + stShareName + " " + stDir);
                    fResult = true;
                }
            }
            catch (Exception e)
            {
                PopupMessage("Management Class Invoke Failed: '" + stDir + "' could not be shared.\n\n" + e.Message);
                Trace("Management Class Invoke Failed: '" + stDir + "' could not be shared.\n\n" + e.Message);
            }

            //Fallback share creation
            if (!fResult)
            {
                try
                {
                    // The fallback uses the share name as both name and description.
                    Win32Share.MethodStatus res = Win32Share.Create(stDir, stShareName, Win32Share.ShareType.DiskDrive, 10, stShareName, null);
                    fResult = (Win32Share.MethodStatus.Success == res);

                    if (Win32Share.MethodStatus.Success != res)
                    {
                        PopupMessage("Win32Share Create2 Failed: '" + stDir + "' could not be shared.\n\nError: " + res.ToString());
                    }
                }
                catch (Exception e)
                {
                    PopupMessage("Win32Share Create2 Failed: '" + stDir + "' could not be shared.\n\n" + e.Message);
                    Trace("Win32Share Create2 Failed: '" + stDir + "' could not be shared.\n\n" + e.Message);
                }
            }

            // Restores the caller's trace setting, so a caller with tracing on keeps it after this
            // call.
            fTrace = fOldTrace;
            return fResult;
        }

        public string GetArchivesLocation()
        {
            string stVaultFolder = registry.GetVaultFolder();
            if (string.IsNullOrEmpty(stVaultFolder))
            {
                // When the registry has no vault folder, a shortened display text is built. For
                // example stAppFolder "C:\\Some\\Path" gives "C:\\...\\" followed by
                // stAppFolderNameWHS. Math.Min keeps Substring from throwing for paths shorter
                // than three characters.
                stVaultFolder = stAppFolder.Substring(0, Math.Min(3, stAppFolder.Length)) + "...\\" + stAppFolderNameWHS;
            }

            return stVaultFolder;
        }

        public void RemoveOldVaultFolder()
        {
            // The share is removed before the folder is deleted.
            RemoveOldVaultDirectoryShare();
            FolderHelper.EliminateFolder(GetOldVaultFolder());
        }

        public string GetOldVaultFolder()
        {
            // The older vault location sits under the application folder, in contrast to the
            // registry value used by GetVaultFolder and GetArchivesLocation.
            return stAppFolder + "\\" + CommonServerRegistry.stVaultSubFolder;
        }

        public bool AnyFilesInVaultFolder(string stFolder)
        {
            bool fFound = false;

            if (Directory.Exists(stFolder))
            {
                DirectoryInfo dir = new DirectoryInfo(stFolder);

                // Only files directly in the folder count; files inside subfolders do not. A
                // missing folder gives false.
                fFound = (dir.GetFiles().Length > 0);
            }

            return fFound;
        }

        public string GetDatabasePath()
        {
            // Removes every occurrence of "\\" plus the database file name, so a path ending in
            // that file becomes its folder.
            return WebSvcReg.GetDatabasePath().Replace("\\" + ArcHoundRegistry.stOleDbDatabase, "");
        }

        public bool Trace(string stMessage)
        {
            bool fRet = false;
            // When tracing is off nothing is shown and false is returned.
            if (fTrace)
            {
                fRet = PopupMessage(stMessage);
            }
            return fRet;
        }

        public bool PopupMessage(string stMessage)
        {
            bool fRet = true;
            // OK-only box; the return value is true for OK, Retry or Yes and false for anything
            // else.
            DialogResult res = MessageBox.Show(stMessage, stProductTitle, MessageBoxButtons.OK);
            switch (res)
            {
                case DialogResult.OK:
                case DialogResult.Retry:
                case DialogResult.Yes:
                    fRet = true;
                    break;

                default:
                    fRet = false;
                    break;
            }
            return fRet;
        }

        public bool AskQuestion(string stMessage)
        {
            bool fRet = true;
            // Yes gives true and No gives false; OK and Retry are listed but cannot come from a
            // Yes/No box.
            DialogResult res = MessageBox.Show(stMessage, stProductTitle, MessageBoxButtons.YesNo);
            switch (res)
            {
                case DialogResult.OK:
                case DialogResult.Retry:
                case DialogResult.Yes:
                    fRet = true;
                    break;

                default:
                    fRet = false;
                    break;
            }
            return fRet;
        }

        public string CreateMangledBackupName(string stDescription)
        {
            string BackupName = "";

            //Cleanse the User Input
            stDescription = Regex.Replace(stDescription, "[^0-9A-Za-z]", " ");
            // The three replacements shrink space runs. The four spaces above become two after
            // this line, stay two after the triple replacement, and become one after the next pair
            // replacement, giving "A B".
            stDescription = stDescription.Replace("  ", " ");
            stDescription = stDescription.Replace("   ", " ");
            stDescription = stDescription.Replace("  ", " ");
            // Trimming removes spaces left from leading or trailing punctuation before the dash
            // and the stamp are appended.
            stDescription = stDescription.Trim();

            // Name
            BackupName += stDescription;
            BackupName += "-";

            // Date Time
            BackupName += DateTime.Now.ToString("yyyyMMddHHmm");

            return BackupName;
        }

        //Return true if file is Read Only
        public bool IsDBFileReadOnly()
        {
            bool fRet = false;

            try
            {
                FileAttributes faFileAttributes = File.GetAttributes(GetDatabaseFolderAndFile());
                // True when the ReadOnly attribute bit is set. On an error the popup is shown and
                // false is returned.
                fRet = !((faFileAttributes & FileAttributes.ReadOnly) == 0);
            }
            catch (Exception e)
            {
                PopupMessage(string.Format(TxText.ErrorRetrievingDBAttributes, GetDatabaseFolderAndFile(), e.Message));
            }

            return fRet;
        }

        public void CreateDAAppPool()
        {
            string stExisting = "";
            string stName = "";

            try
            {
                ArcHoundIIS dawp = new ArcHoundIIS();
                ApplicationPool[] pools = dawp.GetApplicationPools();
                // Any pool whose name starts with stDAAppPoolName, ignoring case, counts as
                // existing; if several match, the last one listed is kept.
                foreach (ApplicationPool ap in pools)
                {
                    string stNext = ap.Name;

                    if (stNext.ToLower().IndexOf(stDAAppPoolName.ToLower()) == 0)
                    {
                        stName = stNext;
                    }
                    stExisting += stNext + "\n";
                }

                // A pool is created only when none matched; the identity of an existing pool is
                // not checked or changed.
                if (stName.Length == 0)
                {
                    if (dawp.CreateApplicationPool(stDAAppPoolName) != null)
                    {
                        int nID = 0;
                        stName = stDAAppPoolName;
                        try
                        {
                            nID = dawp.GetAppPoolIdentity(stName);
                            // The identity is switched to LocalSystem only when it differs from
                            // it, and only for a newly created pool.
                            if ((int)AppPoolIdentity.LocalSystem != nID)
                            {
                                dawp.SetAppPoolIdentity(stName, AppPoolIdentity.LocalSystem);
                            }
                        }
                        catch (Exception e)
                        {
                            // Fills {0}:{1}:{2} with the identity number, the pool name and the
                            // message, for example "(0:DAAppPool)".
                            PopupMessage(string.Format(TxText.ErrorSettingAppPoolIdentity, nID,stName,e.Message));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                PopupMessage(string.Format(TxText.ErrorConfiguringAppPoolIdentity, stName, e.Message));
            }
        }

        public void AssignDAAppPoolToWebService()
        {
            try
            {
                ArcHoundIIS aiis = new ArcHoundIIS();
                // Points the web service at the pool named stDAAppPoolName, which CreateDAAppPool
                // is expected to have created first.
                aiis.SetWebServiceAppPool(stDAAppPoolName);
            }
            catch (Exception e)
            {
                PopupMessage(string.Format(TxText.ErrorSettingWebServiceAppPoolID, stDAAppPoolName, e.Message));
            }
        }

        public bool IsAppPoolOK()
        {
            bool fOK = false;
            try
            {
                ArcHoundIIS aiis = new ArcHoundIIS();
                // Any error gives a popup and false.
                fOK = aiis.IsWebServiceAppPoolCorrect(stDAAppPoolName);
            }
            catch (Exception e)
            {
                PopupMessage("Error Checking App Pool" + e.Message);
            }
            return fOK;
        }


        public void PopupWebEnumProperties()
        {
            try
            {
                ArcHoundIIS aiis = new ArcHoundIIS();
                string stRet = aiis.EnumerateWebRoot();
                int nLines = 0;
                string stPacked = "";
                // Output is shown in popups of 20 lines each. For example 45 lines give popups of
                // 20, 20 and 5 lines; the final popup is shown even when its chunk is empty.
                foreach (string st in stRet.Split('\n'))
                {
                    stPacked += st + "\n";
                    nLines++;
                    if (nLines >= 20)
                    {
                        PopupMessage("EnumerateWeb Properties:\n\n" + stPacked);
                        stPacked = "";
                        nLines = 0;
                    }
                }

                PopupMessage("EnumerateWeb Properties:\n\n" + stPacked);

                // The same 20-line chunking is repeated for the web service properties.
                stRet = aiis.EnumerateWebServiceProperties();
                nLines = 0;
                stPacked = "";
                foreach (string st in stRet.Split('\n'))
                {
                    stPacked += st + "\n";
                    nLines++;
                    if (nLines >= 20)
                    {
                        PopupMessage("EnumerateWeb Properties:\n\n" + stPacked);
                        stPacked = "";
                        nLines = 0;
                    }
                }

                PopupMessage("EnumerateWeb Properties:\n\n" + stPacked);
            }
            catch (Exception e)
            {
                PopupMessage(e.Message);
            }
        }

        public bool CopyConnectorSoftwareToSoftwareFolder()
        {
            bool fResult = false;

            //Get the source path to the files that will be distributed
            string stSrcMSI = registry.GetInstallFolder() + stAppFolderNameWHS;
            stSrcMSI = stSrcMSI + "\\" + stConnectorSoftwareFolder + "\\SetupClient.msi";

            Trace("Connector Software Setup File: " + stSrcMSI);

            // A missing setup file is only traced, and the ReadMe copy below is still attempted.
            if (System.IO.File.Exists(stSrcMSI))
            {
                //Get the destination path to the location of the Newly shared Software Folder
                string stDstMSI = registry.GetSharedFolder();

                Trace("Client Connector Software Dest Path: " + stDstMSI);

                //Make sure the destination path exists
                try
                {
                    if (!Directory.Exists(stDstMSI))
                    {
                        Trace("Client Connector Software Folder must be Created: " + stDstMSI);
                        // The destination shared folder is created if needed, because File.Copy
                        // does not create directories.
                        stDstMSI = FolderHelper.GuaranteeFolder(stDstMSI);
                        Trace("Client Connector Software Folder Created: " + stDstMSI);
                    }

                    //Move the Files from source to destination
                    File.Copy(stSrcMSI, stDstMSI + "\\SetupClient.msi", true);
                    fResult = true;
                }
                catch (Exception e)
                {
                    PopupMessage(TxText.ProblemCopyingClientConnector + e.Message);
                }
            }
            else
            {
                Trace("PROBLEM: DA Client Setup File NOT FOUND: " + stSrcMSI);
            }

            stSrcMSI = registry.GetInstallFolder() + stAppFolderNameWHS;
            stSrcMSI = stSrcMSI + "\\" + stConnectorSoftwareFolder + "\\ReadMe.txt";

            Trace("Connector Software ReadMe.txt File: " + stSrcMSI);

            if (System.IO.File.Exists(stSrcMSI))
            {
                //Get the destination path to the location of the Newly shared Software Folder
                string stDstMSI = registry.GetSharedFolder();

                Trace("Client Connector ReadMe.txt Dest Path: " + stDstMSI);

                //Make sure the destination path exists
                try
                {
                    if (!Directory.Exists(stDstMSI))
                    {
                        Trace("Client Connector Software Folder must be Created: " + stDstMSI);
                        stDstMSI = FolderHelper.GuaranteeFolder(stDstMSI);
                        Trace("Client Connector Software Folder Created: " + stDstMSI);
                    }

                    //Move the Files from source to destination
                    File.Copy(stSrcMSI, stDstMSI + "\\ReadMe.txt", true);
                    // The result is true if either copy succeeded, so a failed setup copy followed
                    // by a successful ReadMe copy still returns true.
                    fResult = true;
                }
                catch (Exception e)
                {
                    PopupMessage(TxText.ProblemCopyingReadme + e.Message);
                }
            }
            else
            {
                Trace("PROBLEM: DA Client ReadMe.txt File NOT FOUND: " + stSrcMSI);
            }


            return fResult;
        }

        public bool DeleteConnectorSoftwareFromSoftwareFolder()
        {
            bool fResult = false;

            //Get the destination path to the location of the Newly shared Software Folder
            string stDstMSI = registry.GetSharedFolder();

            stDstMSI += "\\SetupClient.msi";

            Trace("Removing Connector Software Setup File: " + stDstMSI);

            // A missing file is only traced and does not make the method fail.
            if (System.IO.File.Exists(stDstMSI))
            {

                try
                {
                    //Remove the Files from destination folder
                    File.Delete(stDstMSI);

                    fResult = true;

                }
                catch (Exception e)
                {
                    PopupMessage(TxText.ProblemDeletingClientConnector + e.Message);
                }
            }
            else
            {
                Trace("PROBLEM: DA Client Setup File NOT FOUND - could not be deleted during uninstall: " + stDstMSI);
            }

            stDstMSI = registry.GetSharedFolder();

            stDstMSI += "\\ReadMe.txt";

            Trace("Removing Connector Software ReadMe.txt File: " + stDstMSI);

            if (System.IO.File.Exists(stDstMSI))
            {

                try
                {
                    //Remove the Files from destination folder
                    File.Delete(stDstMSI);

                    // As with copying, the result is true if either of the two deletions
                    // succeeded.
                    fResult = true;

                }
                catch (Exception e)
                {
                    PopupMessage(TxText.ProblemDeletingReadme + e.Message);
                }
            }
            else
            {
                Trace("PROBLEM: DA Client ReadMe.txt File NOT FOUND - could not be deleted during uninstall: " + stDstMSI);
            }

            return fResult;
        }


        /// <summary>
        /// The constructor replaces this with the translated text wrapped as "&lt; text &gt;".
        /// </summary>
        public static string stUnassigned = "Unassigned";
        /// <summary>
        /// Controls whether Trace shows popups; IntegrityCheck turns it off when it completes, and
        /// CreateSharedDirectory changes it only for the time it runs.
        /// </summary>
        public bool fTrace = false;
        public Microsoft.HomeServer.SDK.Interop.v1.WHSInfoClass whs;
        public WHSRegistry registry;
        public WHSWebServiceRegistry WebSvcReg;
        public DAWebService service;
        public InstallationType nInstallationType;
        protected string stConnectorSoftwareFolder = "Connector Software";
        public string stAppFolderNameWHS = "Digital ArcHound";
        public string stVaultFolderSharedName = CommonServerRegistry.stVaultSharedFolder;
        public string stCacheFolderSharedName = CommonServerRegistry.stCacheSharedFolder;
        /// <summary>
        /// Empty until GetMainFolder or AddApplicationFolder sets it, and cleared again by
        /// RemoveApplicationFolder; several paths are built under it.
        /// </summary>
        public string stAppFolder = "";
        /// <summary>
        /// Set by HandshakeWithTheServer and passed with every database query; it is empty before
        /// the first successful handshake.
        /// </summary>
        public string stUnlockCode = "";

        public string stDAAppPoolName = "DAAppPool";

        public string stHKLMShares = "SOFTWARE\\Microsoft\\Windows Home Server\\Storage Manager\\Shares\\";
        public int nEvalDays = 1;
        /// <summary>
        /// Stays true until a handshake copies the server's evaluation flag.
        /// </summary>
        public bool fEval = true;

        public Client client;

        public bool fClientServerMatchDB = false;
        public bool fTooManyClients = false;

        /// <summary>
        /// Rebuilt from the registry license at the end of each IntegrityCheck that reaches part
        /// II.
        /// </summary>
        private Customer customer = null;

        public string stLastError = "";
        /// <summary>
        /// Set by the constructor and read by GetInstance.
        /// </summary>
        internal static WHSSettings Instance = null;

        public bool DetailedDiagnostics
        {
            get
            {
                bool fReg = false;
                try
                {
                    // Stored as the text "True" or "False" and compared ignoring case; a null
                    // value, or a failed read, gives false.
                    string stReg = registry.DetailedDiagnostics.ToLower();
                    fReg = stReg == "true";
                }
                catch
                {
                }
                return fReg;
            }
            set
            {
                registry.DetailedDiagnostics = value ? "True" : "False";
            }
        }


        public bool DisclaimerAccepted
        {
            get
            {
                bool fReg = false;
                try
                {
                    // Uses the same text storage and comparison rules as DetailedDiagnostics.
                    string stReg = registry.UserAgreementDisclaimer.ToLower();
                    fReg = stReg == "true";
                }
                catch
                {

                }
                return fReg;
            }
            set
            {
                registry.UserAgreementDisclaimer = value ? "True" : "False";
            }
        }
    }
}
