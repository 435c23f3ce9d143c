using System;
using System.IO;
using PritaVan;
using PritaVan.Common;
using PritaVan.Registry;

namespace PritaVan.Example
{
    /// <summary>
    /// The PritaVan library for its callers: edition settings, a trial licence, the archive database
    /// and its auto-save. Run in an empty folder, it leaves there ArcHoundStore-Template.mdb, the
    /// database template that the console installer copies.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            // Edition settings: the shared folder and its vault, kept in the registry
            WHSRegistry registry = new WHSRegistry(true);
            registry.WriteSharedFolderAndVaultFolder(@"D:\shares\Docs", "Docs");
            Console.WriteLine("Vault folder:     {0} (shared as {1})", registry.GetVaultFolder(), registry.GetVaultFolderUNC());

            // A trial licence, stored sealed in two places and read back from its sealed string
            Customer trial = new Customer(Handle.SWFam.WHS, Handle.HSType.HEY, new Fingerprint().ToString());
            trial.swtype = Handle.SWType.Server;
            trial.lictype = Customer.LicType.TEMP_LIC_15;
            trial.Dokie(DateTime.Now);
            registry.WriteLicense(trial.ToString());
            Customer stored = new Customer(registry.GetLicense());
            Console.WriteLine("Trial licence:    {0} days left, expired {1}, both copies agree {2}", stored.nNumRemainingDays, stored.IsExpired(), registry.IntegrityCheck());

            // The archive database: a new empty file (the Jet stand-in takes it as an empty database),
            // its tables and the default categories; a copy of it is the template
            FolderHelper.GuaranteeFolder(WHSWebServiceRegistry.stDatabaseFolder);
            File.Create(WHSWebServiceRegistry.stOleDbDatabasePathAndFile).Close();
            OleDbManagement dbm = new OleDbManagement();
            dbm.AddAllTables();
            dbm.AddDefaultCategories();
            Console.WriteLine("Categories:       {0}", dbm.GetCount("", "SELECT * FROM Categories"));
            File.Copy(WHSWebServiceRegistry.stOleDbDatabasePathAndFile, ArcHoundRegistry.stOleDbDatabaseTemplate, true);
            Console.WriteLine("Template written: {0}", ArcHoundRegistry.stOleDbDatabaseTemplate);

            // Auto-save: after every change here (frequency 1) the database is copied to the vault's AutoSave folder
            DBAutoSave autoSave = new DBAutoSave(Handle.SWFam.WHS, WHSWebServiceRegistry.stDatabaseFolder, ArcHoundRegistry.stOleDbDatabase, 1);
            autoSave.AutoSavePath = registry.GetVaultFolder();
            autoSave.DatabaseChanged(dbm);
            string stSaved = autoSave.AutoSavePath + "\\" + ArcHoundRegistry.stOleDbDatabase + "b";
            Console.WriteLine("Auto-saved:       {0}", File.Exists(stSaved) ? stSaved : autoSave.GetLastError());

            // The saved copy can be put back as the active database, and retired (renamed .mdbbr) once not needed
            autoSave.CopySavedDatabaseToActiveDatabase();
            autoSave.RetireSavedDatabase();
            Console.WriteLine("Retired:          {0}", File.Exists(stSaved) ? autoSave.GetLastError() : autoSave.AutoSavePath + "\\" + Path.GetFileName(Directory.GetFiles(autoSave.AutoSavePath, "*.mdbbr")[0]));
        }
    }
}
