/*
 * Wraps each service operation the tests use as a typed SOAP call. Every method passes its
 * arguments in order to Invoke under the operation's name and casts element 0 of the returned
 * array to its declared type. The URL given at construction chooses the service. Hello builds the
 * first greeting, and the string it returns is the handle most other methods take as stHandle.
 * Methods with ref parameters send their current values and read the updated values back from the
 * later elements of the same array.
 */
using System.Data;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using PritaVan.Common;

namespace PritaVan.Tests
{
    /// <summary>
    /// Test helper: a SOAP client for the DA web service calls the tests make, as a web reference
    /// would generate it.
    /// </summary>
    [WebServiceBinding(Name = "DAWebServiceSoap", Namespace = "http://whs.docvault.example/")]
    public class DAWebServiceClient : SoapHttpClientProtocol
    {
        /// <summary>
        /// Url belongs to the SoapHttpClientProtocol base class, and every Invoke below posts to
        /// it, so one instance talks to exactly one service.
        /// </summary>
        public DAWebServiceClient(string stUrl)
        {
            Url = stUrl;
        }

        /// <summary>
        /// A client computer's handshake (HI); the service's answer is the client string that later calls carry.
        /// </summary>
        public string Hello()
        {
            // The greeting carries the WHS family, the HI type, this machine's fingerprint and
            // this process's ID as its last field. Every Hello from the same test process
            // therefore sends the same identity, and Handshake returns the service's answer
            // unchanged.
            Client cli = new Client(Handle.SWFam.WHS, Handle.HSType.HI, new Fingerprint().ToString(), Process.GetCurrentProcess().Id.ToString());
            return Handshake(cli.ToString());
        }

        /// <summary>
        /// With a bare SoapDocumentMethod, the SOAP action and element names come from the binding
        /// namespace plus the method name, so the string passed to Invoke must match the method
        /// name exactly.
        /// </summary>
        [SoapDocumentMethod] public string ServiceVersion() { return (string)Invoke("ServiceVersion", new object[0])[0]; }
        [SoapDocumentMethod] public string Handshake(string stGreeting) { return (string)Invoke("Handshake", new object[] { stGreeting })[0]; }
        [SoapDocumentMethod] public string EchoSQL(string stSQL) { return (string)Invoke("EchoSQL", new object[] { stSQL })[0]; }
        [SoapDocumentMethod] public string GetLastError() { return (string)Invoke("GetLastError", new object[0])[0]; }
        /// <summary>
        /// Void operations discard Invoke's result. A SOAP fault from the service is thrown as a
        /// SoapException here rather than returned, as with the non-void calls.
        /// </summary>
        [SoapDocumentMethod] public void ClearLastError() { Invoke("ClearLastError", new object[0]); }
        [SoapDocumentMethod] public string GetLastModTime() { return (string)Invoke("GetLastModTime", new object[0])[0]; }
        [SoapDocumentMethod] public void RefreshPaths() { Invoke("RefreshPaths", new object[0]); }
        [SoapDocumentMethod] public string GetArchiveCacheDirectory(string stHandle) { return (string)Invoke("GetArchiveCacheDirectory", new object[] { stHandle })[0]; }
        [SoapDocumentMethod] public string GetArchiveVaultDirectory(string stHandle) { return (string)Invoke("GetArchiveVaultDirectory", new object[] { stHandle })[0]; }
        [SoapDocumentMethod] public string GetArchiveVaultHistoryDirectory(string stHandle) { return (string)Invoke("GetArchiveVaultHistoryDirectory", new object[] { stHandle })[0]; }
        [SoapDocumentMethod] public string GetArchiveDatabaseDirectory(string stHandle) { return (string)Invoke("GetArchiveDatabaseDirectory", new object[] { stHandle })[0]; }
        /// <summary>
        /// The byte array travels base64-encoded in the SOAP body, and nType is sent through
        /// unchanged; the tests use 100 for both PutF and GetF.
        /// </summary>
        [SoapDocumentMethod] public bool PutF(string stHandle, int nType, string stFN, byte[] buffer) { return (bool)Invoke("PutF", new object[] { stHandle, nType, stFN, buffer })[0]; }
        [SoapDocumentMethod] public bool MoveTempFileToVault(string stHandle, string stFileName) { return (bool)Invoke("MoveTempFileToVault", new object[] { stHandle, stFileName })[0]; }
        [SoapDocumentMethod] public bool ConfirmFileIsInVault(string stHandle, string stFileName) { return (bool)Invoke("ConfirmFileIsInVault", new object[] { stHandle, stFileName })[0]; }
        [SoapDocumentMethod] public bool DoesArchiveExist(string stHandle, string stFileName) { return (bool)Invoke("DoesArchiveExist", new object[] { stHandle, stFileName })[0]; }
        [SoapDocumentMethod] public byte[] GetF(string stHandle, int nType, string stFN) { return (byte[])Invoke("GetF", new object[] { stHandle, nType, stFN })[0]; }
        [SoapDocumentMethod] public bool RemoveArchive(string stHandle, int nItemID, string stFileName) { return (bool)Invoke("RemoveArchive", new object[] { stHandle, nItemID, stFileName })[0]; }
        /// <summary>
        /// The DataSet is rebuilt from the XML the service returns, so its tables and column types
        /// are whatever the service's schema describes.
        /// </summary>
        [SoapDocumentMethod] public DataSet GetArchiveList(string stHandle) { return (DataSet)Invoke("GetArchiveList", new object[] { stHandle })[0]; }
        [SoapDocumentMethod] public bool ExecSQL(string stHandle, string stSQL) { return (bool)Invoke("ExecSQL", new object[] { stHandle, stSQL })[0]; }
        [SoapDocumentMethod] public string GetDelimitedList(string stHandle, string stTableName, string stColumn) { return (string)Invoke("GetDelimitedList", new object[] { stHandle, stTableName, stColumn })[0]; }
        [SoapDocumentMethod] public int GetNumArchives(string stHandle) { return (int)Invoke("GetNumArchives", new object[] { stHandle })[0]; }
        [SoapDocumentMethod] public string GetNumArchivesByCategory(string stHandle) { return (string)Invoke("GetNumArchivesByCategory", new object[] { stHandle })[0]; }
        [SoapDocumentMethod] public string AddCategory(string stHandle, string stCategory) { return (string)Invoke("AddCategory", new object[] { stHandle, stCategory })[0]; }
        [SoapDocumentMethod] public bool RemoveCategory(string stHandle, int nCategoryID) { return (bool)Invoke("RemoveCategory", new object[] { stHandle, nCategoryID })[0]; }
        [SoapDocumentMethod] public string AddSubcategory(string stHandle, string stSubcategory) { return (string)Invoke("AddSubcategory", new object[] { stHandle, stSubcategory })[0]; }
        [SoapDocumentMethod] public bool RemoveSubcategory(string stHandle, int nSubcategoryID) { return (bool)Invoke("RemoveSubcategory", new object[] { stHandle, nSubcategoryID })[0]; }
        [SoapDocumentMethod] public int GetUserID(string stHandle, string stUser) { return (int)Invoke("GetUserID", new object[] { stHandle, stUser })[0]; }
        /// <summary>
        /// Cast to DataSet, as with GetArchiveList; the tests expect null back when the user
        /// already exists.
        /// </summary>
        [SoapDocumentMethod] public DataSet AddNewUser(string stHandle, string stNewUser) { return (DataSet)Invoke("AddNewUser", new object[] { stHandle, stNewUser })[0]; }
        [SoapDocumentMethod] public bool IsDatabaseReadOnly(string stHandle) { return (bool)Invoke("IsDatabaseReadOnly", new object[] { stHandle })[0]; }
        /// <summary>
        /// results[0] is the return value and results[1] to results[4] are the ref parameters in
        /// declaration order. For example, the tests send four zeros and receive the archive count,
        /// average size, space used and database size in the same variables.
        /// </summary>
        [SoapDocumentMethod] public bool GetDiskUsageStats(string stHandle, ref long nTotalArchives, ref long nAverageFileSize, ref long nTotalDiskSpaceUsed, ref long nDBSize) { object[] results = Invoke("GetDiskUsageStats", new object[] { stHandle, nTotalArchives, nAverageFileSize, nTotalDiskSpaceUsed, nDBSize }); nTotalArchives = (long)results[1]; nAverageFileSize = (long)results[2]; nTotalDiskSpaceUsed = (long)results[3]; nDBSize = (long)results[4]; return (bool)results[0]; }
        /// <summary>
        /// Same layout as GetDiskUsageStats: results[0] is the bool result, results[1] is the free
        /// space and results[2] is the volume list written back into the ref string.
        /// </summary>
        [SoapDocumentMethod] public bool GetDiskAvailabilityStats(string stHandle, ref long nTotalDiskSpaceAvail, ref string stVolumesAvailable) { object[] results = Invoke("GetDiskAvailabilityStats", new object[] { stHandle, nTotalDiskSpaceAvail, stVolumesAvailable }); nTotalDiskSpaceAvail = (long)results[1]; stVolumesAvailable = (string)results[2]; return (bool)results[0]; }
        [SoapDocumentMethod] public string GetActiveComputers(string stHandle) { return (string)Invoke("GetActiveComputers", new object[] { stHandle })[0]; }
    }
}
