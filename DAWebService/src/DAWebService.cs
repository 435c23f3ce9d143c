/*
 * Provides a web service that clients use to handshake, pass an authorization check, and then read
 * and change an archive database and move document files between a cache folder and a vault
 * folder. Every data-facing web method first calls IsAuthorized with the caller's handle. That
 * call rebuilds a Client, requires its stIP to match the request's address, and registers it in
 * the application-wide ClientList. License state lives in static fields shared by all requests:
 * Handshake runs IntegrityCheck to load the Customer and client limit from the registry, and
 * EchoSQL can install a new license through AppLic. Database work goes through DBM, the client
 * list and DBAutoSave are cached in application state, and Notify drops timestamp marker files in
 * the vault after changes.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Data;
using System.IO;
using System.Text;
using PritaVan;
using PritaVan.Common;
using PritaVan.Registry;
using System.Collections.Generic;
using System.Management;



// DAWebService - Document Archiving Web Service
[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
[WebServiceAttribute(Namespace = @"http://whs.docvault.example/")]
public class DAWebService : WebService {
    // The API version in order make sure the dll is the same version
    //  Update these for all versions
    public static string stVersion = @"v3.1.105";
    /// <summary>
    /// Drive letter whose free space GetDiskAvailabilityStats reports. Every new instance resets
    /// this shared value to "D" in its constructor, and that method then replaces it with the root
    /// of the vault folder.
    /// </summary>
    public static string stArchivesDriveLetter = "";
    /// <summary>
    /// Cached machine name. InitializeServer fills it on construction and ServerName fills it when
    /// empty; GetVolumesWMI uses it to build the WMI scope.
    /// </summary>
    public static string stServerName = "";
    public static string stArchiveCacheDirectory = "";
    public static string stArchiveVaultDirectory = "";
    public static string stArchiveHistoryDirectory = "";
    public static string stArchiveDBDirectory = "";
    /// <summary>
    /// Once this is true, IsDatabaseReadOnly returns true without asking DBM again, so a read-only
    /// result stays for the life of the process.
    /// </summary>
    public static bool fDatabaseIsReadOnly = false;
    /// <summary>
    /// Shared by every request: most methods overwrite it on failure and GetLastError reports it,
    /// so under concurrent calls it holds whichever request wrote last.
    /// </summary>
    public static string stLastError = "Service Initialized";
    /// <summary>
    /// Only appended to, each time the DBM getter discards a failing OleDbManagement.
    /// </summary>
    public static string stLastDBMStatus = "";
    /// <summary>
    /// Successes in the ClientList and AutoSave accessors append text, while a failing setter
    /// replaces the whole string with its error.
    /// </summary>
    public static string stLastClientsStatus = "";
    /// <summary>
    /// Set by every Handshake to "OK" or to the error from constructing a WHSRegistry, and reported
    /// by GetLastError.
    /// </summary>
    public static string stRegInfo = "";

    /// <summary>
    /// Holds the result of the last IntegrityCheck run by Handshake; while false, every Handshake
    /// reruns the check, and the NOIC command in EchoSQL clears it to force a rerun.
    /// </summary>
    private static bool fIntegrityChecked = false;
    /// <summary>
    /// Toggled by the NOTIFY and NONOTIFY commands; while false, Notify returns before touching any
    /// file.
    /// </summary>
    private static bool fNotificationOn = true;
    /// <summary>
    /// Toggled by AUTOSAVE and NOAUTOSAVE; ExecSQL tells AutoSave about database changes only while
    /// this is true.
    /// </summary>
    private static bool fAutoSaveOn = true;

    /// <summary>
    /// Process-wide license holder, replaced by IntegrityCheck and AppLic and copied into each
    /// authorized client through SetCustomerInfo.
    /// </summary>
    private static Customer customer = null;
    /// <summary>
    /// Set by GetNumLic from the fourth character of an installation ID longer than four
    /// characters.
    /// </summary>
    private static bool fImportWiz = false;
    /// <summary>
    /// Installation ID last accepted by GetNumLic; the LIC command returns it.
    /// </summary>
    private static string stLic = "";
    /// <summary>
    /// Computed by the first Handshake; if the Fingerprint call throws, it stays empty and the next
    /// Handshake tries again.
    /// </summary>
    private static string stFingerprint = "";
    /// <summary>
    /// Client limit pushed into ClientList.ClientLimit by IntegrityCheck; it starts at V and falls
    /// back to V whenever the stored license fails the registry check.
    /// </summary>
    private static ClientMgmt.LicNums nNumLic = ClientMgmt.LicNums.V;
    /// <summary>
    /// Chooses which registry class AppLic and IntegrityCheck open and which family an installed
    /// license must name; with DSK neither method opens a registry.
    /// </summary>
    private static Handle.SWFam ServerFamily = Handle.SWFam.WHS;    //only family right now

    /// <summary>
    /// Read through the DBM property rather than directly, because it may be null or may have been
    /// discarded after an error.
    /// </summary>
    public OleDbManagement oleDBM;

    /// <summary>
    /// Each construction refreshes stServerName and resets the shared drive letter, so a letter
    /// found by an earlier GetDiskAvailabilityStats call does not carry over.
    /// </summary>
    public DAWebService() {
        InitializeServer();

        stArchivesDriveLetter = "D";
    }

    /// <summary>
    /// Caller's IP address from the current HTTP request. IsAuthorized compares it with the
    /// client's stIP and Handshake stamps it onto greeting clients; it needs HttpContext.Current,
    /// so it works only inside a request.
    /// </summary>
    private string AD {
        get {
            return HttpContext.Current.Request.UserHostAddress;
        }
    }

    /// <summary>
    /// Caller's host name, used only in the diagnostic text written to stLastError.
    /// </summary>
    private string NM {
        get {
            return HttpContext.Current.Request.UserHostName;
        }
    }

    /// <summary>
    /// Application-wide client registry stored under the "ClientList" key, so all requests share
    /// one list. When the slot is empty or holds another type, the getter builds a new ClientMgmt
    /// for ServerFamily and stores it through the setter.
    /// </summary>
    internal ClientMgmt ClientList {
        get {
            ClientMgmt theList = null;
            try {
                // An object of another type under this key makes the cast throw, and that case is
                // treated like an empty slot.
                theList = (ClientMgmt)HttpContext.Current.Application["ClientList"];
            } catch {
                theList = null;
                stLastClientsStatus += "Client List Not Retrieved from AppCache ";
            }

            if (theList == null) {
                theList = new ClientMgmt(ServerFamily);
                this.ClientList = theList;
            }

            return theList;
        }
        set {
            try {
                // Lock serializes this write against other requests touching application state.
                HttpContext.Current.Application.Lock();
                HttpContext.Current.Application["ClientList"] = value;
                HttpContext.Current.Application.UnLock();

                stLastClientsStatus += " Client List OK ";
            } catch (Exception e) {
                stLastClientsStatus = "Error Creating Client List: " + e.Message;
            }
        }
    }

    /// <summary>
    /// Same pattern as ClientList under the "AutoSave" key. A missing instance is built from the
    /// registry's database folder and database name with a last argument of 10, then stored through
    /// the setter.
    /// </summary>
    internal DBAutoSave AutoSave {
        get {
            DBAutoSave theAS = null;
            try {
                theAS = (DBAutoSave)HttpContext.Current.Application["AutoSave"];
            } catch {
                theAS = null;
                stLastClientsStatus += "AutoSave Not Set ";
            }

            if (theAS == null) {
                theAS = new DBAutoSave(ServerFamily, WHSWebServiceRegistry.stDatabaseFolder, ArcHoundRegistry.stOleDbDatabase, 10);
                this.AutoSave = theAS;
            }

            return theAS;
        }
        set {
            try {
                HttpContext.Current.Application.Lock();
                HttpContext.Current.Application["AutoSave"] = value;
                HttpContext.Current.Application.UnLock();

                stLastClientsStatus += " AutoSave OK ";
            } catch (Exception e) {
                stLastClientsStatus = "Error Creating AutoSave: " + e.Message;
            }
        }
    }

    /// <summary>
    /// Fills stServerName from the machine name only when it is empty, then returns the cached
    /// value.
    /// </summary>
    public string ServerName {
        get {
            if (stServerName.Length == 0) {
                stServerName = Environment.MachineName;
            }

            return stServerName;
        }
    }

    // Only contains 1 instance so that the session doesn't open backup.
    //  Note that this keeps it open only while the web service is running
    protected OleDbManagement DBM {
        // Probes an existing OleDbManagement by reading its UC property; if that throws, the
        // instance is dropped and the error appended to stLastDBMStatus. The finally block then
        // creates a fresh one, so callers get a non-null manager unless the constructor itself
        // throws.
        get {
            try {
                if (oleDBM != null) {
                    // The value is discarded; the read only tests whether the manager still
                    // answers without throwing.
                    object ucTemp = oleDBM.UC;
                }
            } catch (Exception e) {
                oleDBM = null;
                stLastDBMStatus = stLastDBMStatus + "-DBM Error: " + e.Message;
            } finally {
                if (oleDBM == null) {
                    oleDBM = new OleDbManagement();
                }
            }

            return oleDBM;
        }
    }


    /// <summary>
    /// Needs no handle, so a client can compare versions before it has handshaken.
    /// </summary>
    [WebMethod]
    public string ServiceVersion() {
        return stVersion;
    }

    protected void InitializeServer() {
        // This computer is the server
        stServerName = Environment.MachineName;
    }

    /// <summary>
    /// Joins the local date and time in the server's short formats; it has no WebMethod attribute,
    /// so clients cannot call it.
    /// </summary>
    public string GetTimeStamp() {
        DateTime localDateTime;

        localDateTime = DateTime.Now;
        return localDateTime.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
    }

    /// <summary>
    /// Rebuilds a Client from the serialized handle and applies the full check below.
    /// </summary>
    private bool IsAuthorized(string stHandle) {
        // Build Client from pass in handle
        return IsAuthorized(new Client(stHandle));
    }
    
    /// <summary>
    /// A client passes only when cli.Hey() is true and the IP stored in its handle equals this
    /// request's address, so a handle sent from another address fails. A passing client is added to
    /// ClientList if absent and receives the shared customer; either outcome rewrites stLastError
    /// with diagnostics.
    /// </summary>
    private bool IsAuthorized(Client cli) {
        bool fAuthorized = false;

        if (cli != null && cli.Hey() && cli.stIP == this.AD) {
            // We have the item, but had a duplicate check
            if (!ClientList.IsInList(cli)) {
                ClientList.Add(cli, this.AD);
            }

            // Had problems with this not being initialized
            try {
                // If copying the customer throws, the customer is rebuilt through IntegrityCheck
                // and the copy is retried once; an exception from the retry reaches the calling
                // web method.
                cli.SetCustomerInfo(customer);
            } catch {
                customer = null;
                IntegrityCheck();
                cli.SetCustomerInfo(customer);
            }

            fAuthorized = true;
            stLastError = "No Error IP-ANC-V=" + this.AD + ", " + this.NM + ", " + cli.stIP + ", " + stVersion;
        }

        if (!fAuthorized) {
            stLastError = "Software is not authorized." + "\n" +
              "Clients=" + ClientList.GetNumConnected() + "\n" +
              "IP-ANC-V=" + this.AD + ", " + this.NM + ", " + cli.stIP + ", " + stVersion;
        }

        return fAuthorized;
    }

    /// <summary>
    /// Installs a license string received through EchoSQL. The string is parsed as a Customer and
    /// given this machine's fingerprint if it has none. It is accepted only when its fingerprint
    /// equals this machine's and its family equals ServerFamily, and then it becomes the shared
    /// customer and is written to the registry with a receive time. The returned codes show the
    /// path taken: AL-NOFP when a fingerprint was added, AL-WL when written, AL-FPxSF-MISMATCH on
    /// rejection, AL-NOREG when no registry applies.
    /// </summary>
    private string AppLic(string stTemp) {
        string stMsg = "";
        CommonServerRegistry csr = null;

        switch (ServerFamily) {
            case Handle.SWFam.WHS:
                csr = new WHSRegistry(true);
                break;
            case Handle.SWFam.SBS:
                csr = new SBSRegistry(true);
                break;
            case Handle.SWFam.DSK:
                // default in this case WHS
                break;
        }

        if (csr != null) {
            Customer cust = new Customer(stTemp);
            string stPrint = new Fingerprint().ToString();

            // For example, a license with an empty fingerprint receives the local one, so only the
            // family test can reject it, and the result then reads " AL-NOFP AL-WL".
            if (cust.stFingerprint.Length == 0) {
                cust.stFingerprint = stPrint;
                stMsg += " AL-NOFP";
            }

            if (cust.stFingerprint == stPrint && cust.swfam == ServerFamily) {
                DAWebService.customer = cust;
                DAWebService.customer.IsExpired();

                csr.WriteLicense(cust.ToString());
                csr.WriteLicenseRCVDate(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString());

                stMsg += " AL-WL";
            } else {
                // mismatch
                stMsg += " AL-FPxSF-MISMATCH";
            }
        } else {
            stMsg += " AL-NOREG";
        }

        return stMsg;
    }

    /// <summary>
    /// Rebuilds the shared customer and client limit from the registry. When the registry check
    /// passes, the stored license is loaded, given a fingerprint if it lacks one, and its
    /// installation ID sets the limit through GetNumLic. Returns false only when neither the stored
    /// license nor the temp value alone is valid.
    /// </summary>
    protected bool IntegrityCheck() {
        bool fValid = true;
        CommonServerRegistry csr = null;
        switch (ServerFamily) {
            case Handle.SWFam.WHS:
                csr = new WHSRegistry(true);
                break;
            case Handle.SWFam.SBS:
                csr = new SBSRegistry(true);
                break;
            case Handle.SWFam.DSK:
                // default in this case WHS
                break;
            }

        if (csr != null) {
            // Is stored license valid
            if (!csr.IntegrityCheck()) {
                // See if we have a tempname and it's valid
                Customer license = new Customer(csr.GetLicense());
                Customer template = new Customer(csr.GetTemp());

                // Exactly one of the two values must parse as valid for it to be kept. For
                // example, an invalid license with a valid temp value makes the temp the written
                // license, while two valid or two invalid values fall through to a fresh server
                // customer of type HEY.
                if (license.fInvalidCode && !template.fInvalidCode) {
                    DAWebService.customer = template;
                    csr.WriteLicense(template.ToString());
                } else if (!license.fInvalidCode && template.fInvalidCode) {
                    DAWebService.customer = license;
                    csr.WriteLicense(license.ToString());
                } else {
                    DAWebService.customer = new Customer(ServerFamily, Handle.HSType.HEY, (new Fingerprint()).ToString());
                    DAWebService.customer.swtype = Handle.SWType.Server;
                    fValid = false;
                }

                // Extra logic to set server to 'V' for any errors
                nNumLic = ClientMgmt.LicNums.V;
                ClientList.ClientLimit = nNumLic;
            } else {
                // get from registry
                DAWebService.customer = new Customer(csr.GetLicense());

                // If there is not fingerprint in this customer...make one
                if (DAWebService.customer.stFingerprint.Length == 0) {
                    DAWebService.customer.stFingerprint = (new Fingerprint()).ToString();
                }

                nNumLic = GetNumLic(DAWebService.customer.stInstallationID);
                ClientList.ClientLimit = nNumLic;
            }
        }

        customer.IsExpired();

        return fValid;
    }

    /// <summary>
    /// Reads the limit from the second character of the ID: '3' gives III, '5' gives V, 'A' gives
    /// X, and anything else keeps III. It sets fImportWiz from the fourth character, where 'F'
    /// clears it and 'H' or 'W' set it. For example, "X5YF00" gives V with fImportWiz false. IDs of
    /// four characters or fewer, and a null ID that throws into the empty catch, return III and
    /// leave stLic unchanged.
    /// </summary>
    private ClientMgmt.LicNums GetNumLic(string stID) {
        ClientMgmt.LicNums nTemp = ClientMgmt.LicNums.III;

        try {
            string stLookAt = stID;
            if (stLookAt.Length > 4) {
                switch (stLookAt[1]) {
                    case '3':
                        nTemp = ClientMgmt.LicNums.III;
                        break;
                    case '5':
                        nTemp = ClientMgmt.LicNums.V;
                        break;
                    case 'A':
                        nTemp = ClientMgmt.LicNums.X;
                        break;
                    case '4':
                    default:
                        break;
                }

                switch (stLookAt[3]) {
                    case 'F': // Full client
                        fImportWiz = false;
                        break;
                    case 'H': // WHS Edition
                        fImportWiz = true;
                        break;
                    case 'W': // Wiz
                        fImportWiz = true;
                        break;
                    case 'G': // Generic Edition
                    default:
                        break;
                }

                stLic = stLookAt;
            }
        } catch {
            //DEFAULT NUM
        }

        return nTemp;
    }

    /// <summary>
    /// Drives a client's session from its greeting. A Hi greeting registers the client, attaches
    /// the customer and answers with a HEY handle. A Hey greeting re-registers the client if
    /// missing and echoes it back. A Bye greeting removes the client, forces an autosave and drops
    /// a marker file. Returns "UNK" when Dokie() is false, when no branch matches, or when anything
    /// throws.
    /// </summary>
    [WebMethodAttribute()]
    public string Handshake(string stGreeting) {
        string stRes = "UNK";
        
        try {
            Client cli = new Client(stGreeting);

            if (stFingerprint.Length == 0) {
                try {
                    stFingerprint = (new Fingerprint()).ToString();
                } catch {
                }
            }

            // Integrity Check Once
            if (!fIntegrityChecked || cli.IsServer()) {
                fIntegrityChecked = IntegrityCheck();
            }

            cli.Dokie();

            if (cli.Dokie()) {
                // The caller's address is stored before the handle is serialized, so later
                // IsAuthorized calls from the same address match.
                cli.stIP = this.AD;
                if (cli.Hi()) {
                    // Must clean out the old parts
                    ClientList.Add(cli, this.AD);
                    bool fAdded = cli.addResult == Client.AddResult.OK;
                    cli.SetCustomerInfo(customer);
                    cli.hstype = Handle.HSType.HEY;
                    stRes = cli.ToString();

                    Notify(NotificationType.ClientHandshake);
                } else if (cli.Hey()) {
                    // Must clean out the old parts
                    if (!ClientList.IsInList(cli)) {
                        ClientList.Add(cli, this.AD);
                    }
                    cli.SetCustomerInfo(customer);
                    stRes = cli.ToString();
                } else if (cli.Bye()) {
                    // The handle is serialized before removal, and the forced save that follows
                    // does not consult fAutoSaveOn.
                    stRes = cli.ToString();
                    ClientList.Remove(cli);

                    //Force autosave
                    AutoSave.AutoSave(DBM);

                    Notify(NotificationType.ClientHandshake);
                }
            }
        } catch (Exception e) {
            stLastError = "Error Handshaking: " + e.Message;
        }

        // Probes registry access on every call only to record the outcome in stRegInfo; the
        // created object is not used afterwards.
        try {
            WHSRegistry whsr = new WHSRegistry(true);
            stRegInfo = "OK";
        } catch (Exception e) {
            stRegInfo = "Cannot Access the Registry from the Web Service: " + e.Message;
        }

        return stRes;
    }

    /// <summary>
    /// Runs no SQL itself. It interprets a few control words and treats any other non-empty text as
    /// a license for AppLic, and it takes no handle. Commands that blank stSQL return only their
    /// result, and the rest get the input echoed in quotes. For example, "NUMLIC" returns the bare
    /// limit, "NOTIFY" returns " 'NOTIFY'", and an invalid license returns only its quoted echo;
    /// null or empty input returns "".
    /// </summary>
    [WebMethodAttribute()]
    public string EchoSQL(string stSQL) {
        string stRes = "";

        // Check for command first
        if (stSQL != null && stSQL.Length > 0) {
            switch (stSQL) {
                case "HELO":
                    break;
                case "NOTIFY":
                    fNotificationOn = true;
                    break;
                case "NONOTIFY":
                    fNotificationOn = false;
                    break;
                case "AUTOSAVE":
                    fAutoSaveOn = true;
                    AutoSave.Enabled = fAutoSaveOn;
                    break;
                case "NOAUTOSAVE":
                    fAutoSaveOn = false;
                    AutoSave.Enabled = fAutoSaveOn;
                    break;
                case "NOIC":
                    stSQL = "";
                    fIntegrityChecked = false;
                    break;
                case "NUMLIC":
                    stSQL = "";
                    stRes = ClientList.ClientLimit.ToString();
                    // The limit is read before culling, so expired entries are removed only for
                    // later calls.
                    ClientList.CullExpiredItems();
                    break;
                case "CULL":
                    stSQL = "";
                    // The remaining-minutes report is taken before the cull, so it can list
                    // clients that the cull then removes.
                    stRes = ClientList.GetClientRemainingMinutes();
                    ClientList.CullExpiredItems();
                    break;
                case "LIC":
                    stSQL = "";
                    stRes = stLic;
                    ClientList.CullExpiredItems();
                    break;
                case "CD":
                    stSQL = "";
                    stRes = Environment.CurrentDirectory;
                    break;
                default:
                    // Not a command, must be a license, license this client
                    Customer cust = new Customer(stSQL);

                    if (!cust.fInvalidCode) {
                        stRes = AppLic(stSQL);
                    }
                    break;
            }
            // Echo back the command or license that was passed in
            if (stSQL.Length > 0) {
                stRes += " '" + stSQL + "'";
            }
        }
        
        return stRes;
    }

    [WebMethodAttribute()]
    public string GetLastError() {
        // Reading DBM and AutoSave here can create them as a side effect, so the report never
        // fails just because they did not exist yet.
        return stLastError +
            " \nDBMError: " + DBM.stLastError +
            "\nDBMStatus: " + stLastDBMStatus +
            "\nDBMConn: " + DBM.stConnectionError +
            "\nAutoSave: " + AutoSave.GetLastError() +
            "\nLCStatus: " + stLastClientsStatus +
            "\nReg: " + stRegInfo +
            "\nICWS: " + fIntegrityChecked;
    }

    [WebMethodAttribute()]
    public void RefreshPaths() {
        // The paths are refreshed first because the autosave path is then read from the refreshed
        // vault folder.
        DBM.RefreshPaths();
        AutoSave.AutoSavePath = DBM.GetArchiveVaultFolderUNC();
    }

    [WebMethodAttribute()]
    public void ClearLastError() {
        stLastError = "";
    }

    [WebMethodAttribute()]
    public bool IsDatabaseReadOnly(string stHandle) {
        bool rv = false;

        // The assignment inside the condition copies the cached flag into rv, so an authorized
        // caller whose flag is already true gets true without a database query, and unauthorized
        // callers get false.
        if (IsAuthorized(stHandle) && !(rv = fDatabaseIsReadOnly)) {
            try {
                fDatabaseIsReadOnly = DBM.IsDatabaseReadOnly();
                rv = fDatabaseIsReadOnly;
                stLastError = fDatabaseIsReadOnly ? "Database is Read Only" : "Database is Read/Write";
            } catch (Exception e) {
                stLastError = e.Message;
            }

            try {
                //should only happen if auto save path isn't set or DBM needed more time
                if (AutoSave.AutoSavePath.Length == 0 && DBM.GetArchiveVaultFolderUNC().Length > 0) {
                    AutoSave.AutoSavePath = DBM.GetArchiveVaultFolderUNC();
                    AutoSave.SaveFrequency = 3;
                }
            } catch (Exception e) {
                stLastError = e.Message;
            }
        }

        return rv;
    }

    [WebMethodAttribute()]
    public string GetLastModTime() {
        // Needs no handle; DBM's last-modified time is formatted as, for example, "3:07:45 PM
        // 6/05/21", with two spaces before the date.
        return DBM.dtLastDBMod.ToString("h:mm:ss tt  M/dd/yy");
    }

    [WebMethodAttribute()]
    public string GetArchiveCacheDirectory(string stHandle) {
        // Each directory getter returns an empty string to unauthorized callers.
        string rv = "";
        if (IsAuthorized(stHandle)) {
            rv = DBM.GetArchiveCacheFolderUNC();
        }
        return rv;
    }

    [WebMethodAttribute()]
    public string GetArchiveVaultDirectory(string stHandle) {
        string rv = "";
        if (IsAuthorized(stHandle)) {
            rv = DBM.GetArchiveVaultFolderUNC();
        }
        return rv;
    }

    [WebMethodAttribute()]
    public string GetArchiveVaultHistoryDirectory(string stHandle) {
        string rv = "";
        if (IsAuthorized(stHandle)) {
            rv = DBM.GetArchiveHistoryFolderUNC();
        }
        return rv;
    }

    [WebMethodAttribute()]
    public string GetArchiveDatabaseDirectory(string stHandle) {
        string rv = "";
        if (IsAuthorized(stHandle)) {
            rv = DBM.GetArchiveDatabasePathAndFile();
        }
        return rv;
    }

    [WebMethodAttribute()]
    public bool MoveTempFileToVault(string stHandle, string stFileName) {
        bool fMoveOK = false;

        // Names of five characters or fewer are refused. Only the last path segment is kept, so
        // the file always comes from directly inside the cache folder; for example, C:\scan\a1.pdf
        // becomes a1.pdf.
        if (IsAuthorized(stHandle) && stFileName.Length > 5) {
            string stTempSource = "";
            string stTempDest = "";

            try {
                string[] stFNA = stFileName.Split(new char[] { '\\', '/' });
                stFileName = stFNA[stFNA.Length - 1];

                // Each directory call runs IsAuthorized again with the same handle.
                stTempSource = GetArchiveCacheDirectory(stHandle) + "\\" + stFileName;
                stTempDest = GetArchiveVaultDirectory(stHandle) + "\\" + stFileName;

                // The copy overwrites any vault file of the same name, and the cache copy is
                // deleted only once the destination exists.
                File.Copy(stTempSource, stTempDest, true);	//moved to overwrite mode
                if (File.Exists(stTempDest)) {
                    File.Delete(stTempSource);
                    fMoveOK = true;
                }

                Notify(NotificationType.FileAdded);

            } catch (Exception e) {
                stLastError = "MoveTempFileToVault: " + stTempDest + " -- " + e.Message;
            }
        }

        return fMoveOK;
    }

    [WebMethodAttribute()]
    public bool ConfirmFileIsInVault(string stHandle, string stFileName) {
        bool fIsHere = false;
        if (IsAuthorized(stHandle) && stFileName.Length > 5) {
            string stTemp = "";
            try {
                // As in MoveTempFileToVault, only the last path segment is looked for in the vault
                // folder.
                string[] stFNA = stFileName.Split(new char[] { '\\', '/' });
                stFileName = stFNA[stFNA.Length - 1];
                stTemp = GetArchiveVaultDirectory(stHandle) + "\\" + stFileName;

                if (File.Exists(stTemp)) {
                    fIsHere = true;
                }
            } catch (Exception e) {
                stLastError = "VerifyVaultFile: " + stFileName + " -- " + e.Message;
            }
        }

        return fIsHere;
    }

    [WebMethodAttribute()]
    public DataSet GetArchiveList(string stHandle) {
        DataSet ds = null;

        if (IsAuthorized(stHandle)) {
            // Authorization is checked here and again inside GetTable.
            ds = GetTable(stHandle, "Archives");
        }

        return ds;
    }

    [WebMethodAttribute()]
    public bool DoesArchiveExist(string stHandle, string stFileName) {
        bool rv = false;
        if (IsAuthorized(stHandle)) {
            try {
                // InFolder throws for a name with a ".." segment, which lands in the catch and
                // returns false.
                string stPath = InFolder(GetArchiveVaultDirectory(stHandle), stFileName);
                rv = File.Exists(stPath);
            } catch (Exception e) {
                stLastError = e.Message;
            }
        }

        return rv;
    }

    [WebMethodAttribute()]
    public bool RemoveArchive(string stHandle, int nItemID, string stFileName) {
        bool rv = false;

        if (IsAuthorized(stHandle)) {
            // The row is deleted first. The result is true only when the SQL succeeded and the
            // file existed and was deleted, so a missing file leaves the row gone but returns
            // false.
            rv = ExecSQL(stHandle, "DELETE FROM Archives WHERE ArchiveID=" + nItemID.ToString());

            // Delete the file
            try {
                string stPath = InFolder(GetArchiveVaultDirectory(stHandle), stFileName);
                if (File.Exists(stPath)) {
                    File.Delete(stPath);
                }
                else {
                    rv = false;
                }
            } catch (Exception e) {
                stLastError = e.Message;
                rv = false;
            }
        }

        return rv;
    }

    [WebMethodAttribute()]
    public string AddCategory(string stHandle, string stCategory) {
        string rs = "";

        // Accepts names of 2 to 31 characters. A row is inserted only when none has that exact
        // name, and the full Categories list is returned either way in "id:name;" form.
        if (IsAuthorized(stHandle) && stCategory.Length > 1 && stCategory.Length < 32) {
            DataSet ds = null;

            // First check if this category already exists
            ds = DBM.GetTable(stHandle, "SELECT CategoryID FROM Categories WHERE CategoryName='" + QuoteSqlText(stCategory) + "'");
            if (ds != null) {
                if (ds.Tables[0].Rows.Count == 0) {
                    // Category does not exist, create it!
                    string stSQL = "INSERT INTO Categories (CategoryName) VALUES( '" + QuoteSqlText(stCategory) + "');";
                    ExecSQL(stHandle, stSQL);
                }
            }

            rs = GetDelimitedList(stHandle, "Categories", "CategoryName");
        }

        return rs;
    }

    [WebMethodAttribute()]
    public bool RemoveCategory(string stHandle, int nCategoryID) {
        bool rv = false;

        if (IsAuthorized(stHandle)) {
            // Deletion happens only when DBM allows it. Matching subcategories are then deleted
            // for IDs above zero, and the result then reflects that second delete.
            if (DBM.CanCategoryBeDeleted(nCategoryID)) {
                rv = ExecSQL(stHandle, "DELETE FROM Categories WHERE CategoryID=" + nCategoryID);
                if (rv) {
                    // Don't let it remove the default category...we don't like bad values
                    if (nCategoryID > 0) {
                        rv = ExecSQL(stHandle, "DELETE FROM Subcategories WHERE CategoryID=" + nCategoryID);
                    }
                }
            }
        }

        return rv;
    }

    [WebMethodAttribute()]
    public string AddSubcategory(string stHandle, string stSubcategory) {
        string rs = "";

        // Same flow as AddCategory but through GetTable; the inserted row gets only a name.
        if (IsAuthorized(stHandle) && stSubcategory.Length > 1 && stSubcategory.Length < 32) {
            DataSet ds = null;

            // First check if this subcategory already exists
            ds = GetTable(stHandle, "SELECT SubcategoryID FROM Subcategories WHERE SubcategoryName='" + QuoteSqlText(stSubcategory) + "'");
            if (ds != null) {
                if (ds.Tables[0].Rows.Count == 0) {
                    // Subcategory does not exist, create it!
                    string stSQL = "INSERT INTO Subcategories (SubcategoryName) VALUES( '" + QuoteSqlText(stSubcategory) + "');";
                    ExecSQL(stHandle, stSQL);
                }
            }

            rs = GetDelimitedList(stHandle, "Subcategories", "SubcategoryName");
        }

        return rs;
    }

    [WebMethodAttribute()]
    public bool RemoveSubcategory(string stHandle, int nSubcategoryID) {
        bool rv = false;

        if (IsAuthorized(stHandle)) {
            // Deletes only when DBM reports that the subcategory can be deleted.
            if (DBM.CanSubcategoryBeDeleted(nSubcategoryID)) {
                rv = ExecSQL(stHandle, "DELETE FROM Subcategories WHERE SubcategoryID=" + nSubcategoryID);
            }
        }

        return rv;
    }

    [WebMethodAttribute()]
    public int GetUserID(string stHandle, string stUser) {
        int nID = 0;
        // Returns 0 when no account has the name and also for unauthorized callers, empty names or
        // a failed query. It returns the ID when exactly one row matches and -1 when the name is
        // duplicated, and AddNewUser relies on 0 meaning the name is free.
        if (IsAuthorized(stHandle) && stUser.Length > 0) {
            DataSet rs = (GetTable(stHandle, "Select * From UserAccounts WHERE UserName = '" + QuoteSqlText(stUser) + "'"));
            if (rs != null && rs.Tables.Count > 0) {
                DataTable dataTable = rs.Tables[0];

                switch (dataTable.Rows.Count) {
                    case 0:
                        // none - zero is ok...meaning new user
                        break;
                    case 1:
                        // one, all is well
                        nID = (int)(dataTable.Rows[0]["UserAccountID"]);
                        break;
                    default:
                        // more than one, bad news
                        nID = -1;
                        break;
                }
            }

            // Clean up as we go
            rs = null;
        }

        return nID;
    }

    [WebMethodAttribute()]
    public DataSet AddNewUser(string stHandle, string stNewUser) {
        DataSet ds = null;

        // Inserts only when GetUserID returns 0 and then reads the new row back by name. Null
        // comes back when unauthorized, when the name already exists, or when the insert fails.
        if (IsAuthorized(stHandle) && stNewUser.Length > 0) {
            // Make sure the UserID doesn't already exist
            int nUserID = GetUserID(stHandle, stNewUser);
            if (nUserID == 0) {
                string stSQL = "INSERT INTO UserAccounts ( UserName ) VALUES ( '{0}' )";
                string stFullSQL = "";

                stFullSQL = string.Format(stSQL, QuoteSqlText(stNewUser));

                // Add the new user
                if (ExecSQL(stHandle, stFullSQL)) {
                    ds = GetTable(stHandle, "SELECT * FROM UserAccounts WHERE UserName='" + QuoteSqlText(stNewUser) + "'");
                }
            }
        }

        return ds;
    }

    [WebMethodAttribute()]
    public DataSet GetUsers(string stHandle) {
        // Authorization happens inside GetTable.
        return GetTable(stHandle, "UserAccounts");
    }

    [WebMethodAttribute()]
    public bool ExecSQL(string stHandle, string stSQL) {
        bool fSuccess = false;

        if (IsAuthorized(stHandle)) {
            // Any statement text is passed through to DBM for the caller's handle.
            fSuccess = DBM.ExecSQL(stHandle, stSQL);

            // The lowercased text is searched anywhere, including inside names or quoted values.
            // For example, "SELECT * FROM Updates" counts as a change because it contains
            // "update".
            string stCmp = stSQL.ToLower();

            // Used for DB change notification
            bool fDBModCmds = (stCmp.IndexOf("insert") >= 0) ||
              (stCmp.IndexOf("update") >= 0) ||
              (stCmp.IndexOf("delete") >= 0);

            if (fSuccess) {
                if (fDBModCmds) {
                    if (fAutoSaveOn) {
                        AutoSave.DatabaseChanged(DBM);
                    }

                    // Runs after a successful modifying statement even when autosave is off.
                    Notify(NotificationType.Database);
                }
            }
        }

        return fSuccess;
    }

    [WebMethodAttribute()]
    public DataSet GetTable(string stHandle, string stSQL) {
        DataSet ds = null;

        if (IsAuthorized(stHandle)) {
            // Unauthorized callers get null.
            ds = DBM.GetTable(stHandle, stSQL);
        }

        return ds;
    }

    [WebMethodAttribute()]
    public string GetDelimitedList(string stHandle, string stTableName, string stColumn) {
        string stFormat = "{0}:{1};";
        string rv = "";

        if (IsAuthorized(stHandle)) {
            DataSet ds = null;
            ds = GetTable(stHandle, "SELECT * FROM " + stTableName);
            if (ds != null) {
                if (ds.Tables.Count > 0) {
                    DataTable dataTable = ds.Tables[0];
                    foreach (DataRow dataRow in dataTable.Rows) {
                        // The key comes from the first column and must be an Int32. The value
                        // column must hold a string, because a DBNull value makes the cast throw.
                        // For example, rows (1, Tax) and (2, Home) give "1:Tax;2:Home;".
                        int nKey = (int)dataRow[0];
                        rv += string.Format(stFormat, nKey.ToString(), (string)dataRow[stColumn]);
                    }
                }
            }
        }

        return rv;
    }

    [WebMethodAttribute()]
    public int GetNumArchives(string stHandle) {
        // Every count goes through GetCount, which returns 0 to unauthorized callers.
        return GetCount(stHandle, "SELECT * FROM Archives");
    }

    [WebMethodAttribute()]
    public int GetRowCount(string stHandle, string stTableName) {
        return GetCount(stHandle, "SELECT * FROM " + stTableName);
    }

    [WebMethodAttribute()]
    public int GetCount(string stHandle, string stSQL) {
        int rv = 0;
        if (IsAuthorized(stHandle)) {
            rv = DBM.GetCount(stHandle, stSQL);
        }
        return rv;
    }

    [WebMethodAttribute()]
    public bool GetDiskUsageStats(string stHandle, ref long nTotalArchives, ref long nAverageFileSize, ref long nTotalDiskSpaceUsed, ref long nDBSize) {
        bool rv = false;
        if (IsAuthorized(stHandle)) {
            string stArchiveFld = GetArchiveVaultDirectory(stHandle);
            string stDBFile = DBM.GetArchiveDatabasePathAndFile();

            try {
                long nTotalsize = 0;
                long nTemp = 0;

                DirectoryInfo diArchiveFld = new DirectoryInfo(stArchiveFld);
                FileInfo[] fis = diArchiveFld.GetFiles("*.pdf");

                // Total Archives
                nTotalArchives = fis.Length;

                //CALC Values
                foreach (FileInfo fileInfo in fis) {
                    nTemp += fileInfo.Length;
                }

                // With no files the average is set to 0 without dividing, and nTotalsize stays 0.
                if (nTotalArchives <= 0) {
                    nAverageFileSize = 0;
                } else {
                    nAverageFileSize = nTemp / nTotalArchives;
                    nTotalsize = nTemp;
                }

                // Total Disk Space Used
                nTotalDiskSpaceUsed = nTotalsize;

                // DB Size
                FileInfo fiDBFile = new FileInfo(stDBFile);
                nDBSize = fiDBFile.Length;

                rv = true;
            } catch (Exception e) {
                stLastError = stDBFile + ":  " + e.Message;
                rv = false;
            }
        }
        return rv;
    }

    [WebMethodAttribute()]
    public bool GetDiskAvailabilityStats(string stHandle, ref long nTotalDiskSpaceAvail, ref string stVolumesAvailable) {
        bool rv = false;
        if (IsAuthorized(stHandle)) {
            try {
                // Go get our list of volumes that are available WMI
                List<Volume> vols = this.GetVolumesWMI();

                // Build text field to put the volumes, free space in a handy list
                string stVol;

                nTotalDiskSpaceAvail = 0;

                // Get the archives disk drive without the whole UNC thing
                try {
                    // GetPathRoot of "D:\Vault" is "D:\", so trimming the backslash and then the
                    // colon leaves "D".
                    string stRes = Path.GetPathRoot(DBM.GetArchiveVaultFolder()).Trim(new char[] { '\\' }).Trim(new char[] { ':' });
                    stArchivesDriveLetter = stRes;
                } catch {
                    stArchivesDriveLetter = "D";
                }

                stVolumesAvailable = "";
                foreach (Volume vol in vols) {
                    //Search for drive letter in drivepath
                    if (vol.stDrivePath.ToUpper().IndexOf(stArchivesDriveLetter) == 0) {
                        nTotalDiskSpaceAvail = vol.nFreeSpace;
                    }

                    stVol = string.Format("{0} ({1})",
                      vol.stDrivePath.Replace("\\", ""),
                      CalcHelper.GetSizeWithUnits(vol.nSize));

                    stVolumesAvailable += stVol + "   ";
                }
                // Trim off the extra spaces - also a backup to discriminate string length for delimitation
                stVolumesAvailable = stVolumesAvailable.Trim();
                rv = true;
            } catch (Exception e) {
                stLastError = e.Message;
                rv = false;
            }
        }

        return rv;
    }

    [WebMethodAttribute()]
    public string GetNumArchivesByCategory(string stHandle) {
        string stFormat = "{0}:{1};";
        string rv = "";

        DataSet ds = null;
        ds = GetTable(stHandle, "SELECT * FROM Categories ORDER BY CategoryName");
        if (ds != null) {
            if (ds.Tables.Count > 0) {
                DataTable dataTable = ds.Tables[0];
                foreach (DataRow dataRow in dataTable.Rows) {
                    int nKeyCat = (int)dataRow["CategoryID"];
                    string stSQLCat = "SELECT COUNT(1) FROM Archives WHERE CategoryID=" + nKeyCat;

                    // Reusing ds does not disturb the loop, because dataTable still refers to the
                    // category table.
                    ds = GetTable(stHandle, stSQLCat);
                    if (ds != null && ds.Tables.Count > 0) {
                        rv += string.Format(stFormat,
                            (string)dataRow["CategoryName"],
                            (int)ds.Tables[0].Rows[0][0]);
                    } else {
                        rv += string.Format(stFormat, (string)dataRow["CategoryName"], 0);
                    }
                }
            }
        }

        return rv;
    }

    [WebMethodAttribute()]
    public string GetActiveComputers(string stHandle) {
        string rv = "";

        if (IsAuthorized(stHandle)) {
            rv = ClientList.GetConnectedComputers();
        }

        return rv;
    }

    /// <summary>
    /// Codes that clients pass as nType to GetF and PutF; only Doc moves any bytes.
    /// </summary>
    private enum DAFileTypes {
        Doc = 100,
        Thumb = 200,
        Arfx = 300
    }

    [WebMethodAttribute()]
    public byte[] GetF(string stHandle, int nType, string stFN) {
        byte[] buffer = new byte[1];

        if (IsAuthorized(stHandle)) {
            // Casting an int to an enum never throws; values matching no member simply reach no
            // case.
            DAWebService.DAFileTypes dat = (DAFileTypes)nType;

            switch (dat) {
                case DAFileTypes.Thumb:
                    break;
                case DAFileTypes.Arfx:
                    break;
                case DAFileTypes.Doc:
                    // Read the document bytes into memory
                    FileStream fs = null;

                    try {
                        string stFile = InFolder(DBM.GetArchiveVaultFolderUNC().TrimEnd(new char[] { '\\' }), stFN);

                        fs = File.Open(stFile, FileMode.Open, FileAccess.Read);
                        BinaryReader br = new BinaryReader(fs);

                        br.BaseStream.Position = 0;

                        // Convert.ToInt32 throws for files of 2 GB or more, and that exception
                        // lands in the catch below.
                        buffer = br.ReadBytes(Convert.ToInt32(br.BaseStream.Length));
                        br.Close();
                    } catch (Exception e) {
                        stLastError = e.Message;
                    } finally {
                        if (fs != null) fs.Close();
                    }
                    break;
            }
        }

        return buffer;
    }

    [WebMethodAttribute()]
    public bool PutF(string stHandle, int nType, string stFN, byte[] buffer) {
        bool fIsOk = false;

        if (IsAuthorized(stHandle)) {
            DAWebService.DAFileTypes dat = (DAFileTypes)nType;

            switch (dat) {
                case DAFileTypes.Thumb:
                    break;
                case DAFileTypes.Arfx:
                    break;
                case DAFileTypes.Doc:
                    // Write the document bytes to the cache
                    FileStream fs = null;

                    try {
                        string stFile = InFolder(DBM.GetArchiveCacheFolderUNC().TrimEnd(new char[] { '\\' }), stFN);

                        fs = File.Open(stFile, FileMode.CreateNew, FileAccess.ReadWrite);
                        BinaryWriter bw = new BinaryWriter(fs);

                        bw.Write(buffer);
                        bw.Close();

                        fIsOk = true;
                    } catch (Exception e) {
                        stLastError = e.Message;
                    } finally {
                        if (fs != null) fs.Close();
                    }
                    break;
            }
        }

        return fIsOk;
    }

    private enum NotificationType {
        ClientHandshake = 0,
        FileAdded = 1,
        FileRemoved = 2,
        Database = 3,
    }

    /// <summary>
    /// Each event type deletes and recreates its own marker file in the vault folder, da-cli.dax,
    /// da-fila.dax, da-filr.dax or da-dbc.dax, holding the local time as yyyy-MM-dd HH:mm:ss.
    /// Failures are only recorded in stLastError.
    /// </summary>
    private void Notify(NotificationType nType) {
        if (!fNotificationOn) {
            return;
        }

        try {
            string stFile = "da-";
            string stFilePath = DBM.GetArchiveVaultFolderUNC();

            switch (nType) {
                case NotificationType.ClientHandshake:
                    stFile += "cli";
                    break;
                case NotificationType.FileAdded:
                    stFile += "fila";
                    break;
                case NotificationType.FileRemoved:
                    stFile += "filr";
                    break;
                case NotificationType.Database:
                    stFile += "dbc";
                    break;
            }

            stFile += ".dax";

            string stFullFile = stFilePath + "\\" + stFile;
            if (File.Exists(stFullFile)) {
                File.Delete(stFullFile);
            }

            using (FileStream fs = File.Create(stFullFile, 1024)) {
                // GetBytes never emits the byte order mark even though the encoding enables one,
                // so the file holds only the timestamp text.
                Byte[] pritaVanInfo = new System.Text.UTF8Encoding(true).GetBytes(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

                // Add some information to the file.
                fs.Write(pritaVanInfo, 0, pritaVanInfo.Length);
            }
        } catch (Exception e) {
            stLastError = e.Message;
        }
    }

    
    internal class CalcHelper {
        /// <summary>
        /// Uses GB above 1024 MB with truncation, KB below 1 MB, and otherwise MB after adding
        /// 524000 before dividing. For example, 500,000 bytes give "488 KB", 3,000,000 bytes give
        /// (3,524,000 / 1,048,576) = "3 MB", and exactly 1024 MB stays "1,024 MB".
        /// </summary>
        public static string GetSizeWithUnits(long nSize) {
            string stFormat = "{0} {1}";
            string stUnits = "MB";
            string rv = "";

            // Work out MB
            long nMB = nSize / 1048576;

            if (nMB > 1024) {
                // Do in GB
                nSize = nMB / 1024;
                stUnits = "GB";
            } else {
                // Do in MB
                if (nMB < 1) {
                    // KB
                    nSize = nSize / 1024;
                    stUnits = "KB";
                } else {
                    nSize = (nSize + 524000) / 1048576;
                    stUnits = "MB";
                }
            }

            rv = string.Format(stFormat, nSize.ToString("#,##0"), stUnits);

            return rv;
        }
    }

    /// <summary>
    /// GetVolumesWMI fills only stDrivePath, nSize and nFreeSpace; the other fields keep their
    /// initial values.
    /// </summary>
    internal class Volume {
        public StringBuilder VolLabel = new StringBuilder(256);  // Label for the volume
        public UInt32 serNum;               // Volume Serial Number  
        public UInt32 maxCompLen;           // Max FileName length   
        public StringBuilder FSName = new StringBuilder(256);     // File System Name
        public UInt32 VolFlags;             // File system flags     
        public string stSerialNumber = "";  // Flattened version of serial number

        public string stDrivePath = "";
        public Int64 nSize = 0;
        public Int64 nFreeSpace = 0;
    }

    /// <summary>
    /// Queries Win32_LogicalDisk with the DriveType=3 filter on the machine named by ServerName and
    /// maps Name, Size and FreeSpace into Volume objects. A failure is recorded in stLastError and
    /// returns whatever volumes were collected before it, possibly none.
    /// </summary>
    internal List<Volume> GetVolumesWMI() {
        List<Volume> volumes = new List<Volume>();

        // Set up sorts of WMI interfaces
        try {
            ConnectionOptions oConn = new ConnectionOptions();
            ManagementScope oScope = new ManagementScope("\\\\" + this.ServerName, oConn);

            ObjectQuery oQuery = new ObjectQuery("select FreeSpace,Size,Name from Win32_LogicalDisk where DriveType=3");
            ManagementObjectSearcher oResult = new ManagementObjectSearcher(oScope, oQuery);
            ManagementObjectCollection oReturnCollection = oResult.Get();

            foreach (ManagementObject oReturn in oReturnCollection) {
                Volume vol = new Volume();

                // Uppercasing lets GetDiskAvailabilityStats match drive letters by prefix.
                vol.stDrivePath = oReturn["Name"].ToString().ToUpper();
                // A disk reporting a null Size or FreeSpace makes ToString throw, which ends the
                // loop while keeping earlier entries.
                vol.nSize = long.Parse(oReturn["Size"].ToString());
                vol.nFreeSpace = long.Parse(oReturn["FreeSpace"].ToString());

                volumes.Add(vol);
            }
        } catch (Exception e) {
            stLastError = e.Message;
        }

        return volumes;
    }

    /// <summary>
    /// Returns the seed path when no file exists there, and otherwise appends -1, -2 and so on
    /// before the extension until a name is free. For example, with report.pdf and report-1.pdf
    /// present, report-2.pdf comes back. If path parsing throws, "X_" is prefixed to whatever was
    /// built, which is only "X_" when the failure comes before the first assignment.
    /// </summary>
    internal string GetUniqueFileName(string stSeedFileName) {
        int nAppend = 0;
        bool fDone = false;
        string stTempFile = "";
        try {
            string stTempFN = Path.GetFileNameWithoutExtension(stSeedFileName);
            string stTempDir = Path.GetDirectoryName(stSeedFileName).TrimEnd(new char[] { '\\' }) + "\\";
            string stTempExt = Path.GetExtension(stSeedFileName);

            stTempFile = stTempDir + stTempFN + stTempExt;

            while (!fDone) {
                if (File.Exists(stTempFile)) {
                    nAppend++;
                    stTempFile = stTempDir + stTempFN + "-" + nAppend.ToString() + stTempExt;
                } else {
                    fDone = true;
                }
            }
        } catch (Exception) {
            // Build in the X to it so we don't recognize it later
            stTempFile = "X_" + stTempFile;
        }

        return stTempFile;
    }

    // A client's file name joined to a folder; a name with a parent-directory segment would leave it
    private static string InFolder(string stFolder, string stFN) {
        // Splits on both separators and refuses only a segment that is exactly "..": "a/../b.pdf"
        // throws ArgumentException, which callers catch into stLastError, while "a..b.pdf" passes.
        if (Array.IndexOf(stFN.Split(new char[] { '\\', '/' }), "..") >= 0) {
            throw new ArgumentException("The file name leaves its folder: " + stFN);
        }
        return stFolder + "\\" + stFN;
    }

    // Doubles single quotes so a value can be placed inside a quoted SQL literal
    private static string QuoteSqlText(string stValue) {
        // For example, it's becomes it''s; a null value throws.
        return stValue.Replace("'", "''");
    }
}
