/*
 * Manages an OLE DB database and the archive folder paths through static connection and path state
 * shared by all instances. The first constructed instance builds the process-wide connection
 * string from a registry template. It then checks with a scratch table whether that string gives
 * write access, and rebuilds the string once if it does not. Every construction refreshes the
 * vault, cache and history UNC paths from the registry for the server family. The SQL helpers open
 * a connection per call, report success as a bool or a count, and add failure messages to
 * stLastError instead of throwing. The schema methods create and drop the archive tables in an
 * order that respects the foreign key.
 */
namespace PritaVan
{
	using System;
	using System.Web.Services;
	using System.Web.Services.Protocols;
	using System.Data.OleDb;
	using System.Data.SqlClient;
	using System.Data;
 using PritaVan.Registry;
 using PritaVan.Common;

 public class OleDbManagement
 {
  /// <summary>
  /// Messages are appended with +=, so errors from several calls pile up. AddAllTables and
  /// AddDefaultCategories overwrite it instead when they catch an exception.
  /// </summary>
  public string stLastError = "";
  public string stConnectionError = "";

  /// <summary>
  /// Built by removing spaces and every "a" from the literal. UC below uses the same expression, so
  /// both always hold the same value.
  /// </summary>
  public string stUnlockCode =
   string.Format
   (
   "Rauma pleasa  atila  taska  ina",
   new object[0]
   )
   .Replace(" ", "")
   .Replace("a", "");

  public string UC =
   string.Format
   (
   "Rauma pleasa  atila  taska  ina",
   new object[0]
   )
   .Replace(" ", "")
   .Replace("a", "");
  /// <summary>
  /// Moved to the current time by each successful ExecSQL and each RefreshPaths.
  /// </summary>
  public DateTime dtLastDBMod = DateTime.Now;

  /// <summary>
  /// Fixed to WHS, so RefreshPaths always takes its WHS branch.
  /// </summary>
  static Handle.SWFam ServerFamily = Handle.SWFam.WHS;

  public static string stConnectionStringTemplate = "P";
  /// <summary>
  /// Static and built only while empty, so the first instance in the process decides it for all
  /// later ones.
  /// </summary>
  public static string stConnectionString         = "";
  /// <summary>
  /// The constructor appends to this static every time an instance is built. Only the value present
  /// at the first construction goes into stConnectionString.
  /// </summary>
  public static string EPS                        = "Jet OLEDB:Database ";

  protected static string stVaultPath      = "";
  protected static string stUncVaultPath   = "";
  protected static string stUncHistoryPath = "";
  protected static string stUncCachePath   = "";
  /// <summary>
  /// Read from the registry class when the type initialises, not per instance.
  /// </summary>
  protected static string stDBPath         = WHSWebServiceRegistry.stDatabaseFolder;
  protected static string stUncDBPath      = @"\\Server\C$\inetpub\wwwroot\DAWebService\App_Data";
  protected static string stDBPathAndFile  = WHSWebServiceRegistry.stOleDbDatabasePathAndFile;

  /// <summary>
  /// Assembles EPS and a replacement value by chained string replacements. It splices them into the
  /// second format argument of the connection string, then refreshes the folder paths.
  /// </summary>
  public OleDbManagement()
  {
   string stOne =
    (" Pork ass work order = get it done"
    .Replace("ork ", " ")
    .Replace("er", " "));

   EPS += stOne
    .Replace("done", ";")
    .Replace("et ", "oarch")
    .Replace("it", "ound")
    .Replace(" ", "");

   string stTwo = ("  zar c     hy ");
   stTwo = stTwo.Replace('y', '0');

   // The template is reloaded on every construction. Argument {0} receives the database file, and
   // {1} receives the EPS-derived text.
   stConnectionStringTemplate = CommonServerRegistry.stOleDbConnectionStringFormat;

   stTwo = stTwo.Replace(" ", "");
   if (stConnectionString.Length <= 0)
   {
    stConnectionString = string.Format(stConnectionStringTemplate, stDBPathAndFile, EPS.Replace("oarcho", stTwo.Replace('z', '0').Replace('y', 'z')));
    // Runs only together with the first build of the connection string.
    AdjustConnectionString();
   }

   RefreshPaths();
  }

  /// <summary>
  /// If the scratch-table probe cannot write, rebuilds the connection string with an empty second
  /// argument and probes again.
  /// </summary>
  private void AdjustConnectionString()
  {
   if (IsDatabaseReadOnly())
   {
    string stBad = string.Format(stConnectionStringTemplate, stDBPathAndFile, "");
    stConnectionString = stBad;
    if (IsDatabaseReadOnly())
    {
     // even Admin is not getting read-write 
     stConnectionError = "Error (2) with Connection String\n" + stConnectionString; 
    }
   }
   else
   {
    stConnectionError = "Error (1) with Connection String\n" + stConnectionString; 
   }
   stConnectionError = "Connection String: OK\n" + stConnectionString;
   stConnectionError = "Connection String Unknown";
  }

  /// <summary>
  /// Rebuilds the UNC paths as \\machine\share, for example machine SRV with share Vault gives
  /// \\SRV\Vault. The DSK branch leaves the earlier values unchanged.
  /// </summary>
  public void RefreshPaths()
  {
   try
   {
    switch (ServerFamily)
    {
    case (PritaVan.Common.Handle.SWFam.WHS):
     WHSRegistry whsRegistry = new WHSRegistry(true);
     stVaultPath = whsRegistry.GetVaultFolder();
     stUncVaultPath = string.Format
      (
      @"\\{0}\{1}",
      System.Environment.MachineName,
      whsRegistry.GetVaultFolderUNC()
      );
     stUncCachePath = string.Format
      (
      @"\\{0}\{1}",
      System.Environment.MachineName,
      whsRegistry.GetCacheFolderUNC()
      );
     break;
    case (PritaVan.Common.Handle.SWFam.SBS):
     SBSRegistry sbsRegistry = new SBSRegistry(true);
     stVaultPath = sbsRegistry.GetVaultFolder();
     stUncVaultPath = string.Format
      (
      @"\\{0}\{1}", 
      System.Environment.MachineName,
      sbsRegistry.GetVaultFolderUNC()
      );
     stUncCachePath = string.Format
      (
      @"\\{0}\{1}",
      System.Environment.MachineName,
      sbsRegistry.GetCacheFolderUNC()
      );
     break;
    case (PritaVan.Common.Handle.SWFam.DSK):
     break;
    }
   }
   catch (Exception x)
   {
    stUncVaultPath = string.Format(@"\\{0}\{1}", System.Environment.MachineName, CommonServerRegistry.stVaultSharedFolder);
    stUncCachePath = string.Format(@"\\{0}\{1}", System.Environment.MachineName, CommonServerRegistry.stCacheSharedFolder);
    stLastError += x.Message;
   }
   // Built after the switch, so it also follows the fallback path. It always ends in the history
   // subfolder.
   stUncHistoryPath = stUncVaultPath + @"\" + CommonServerRegistry.stHistorySubFolder;
   dtLastDBMod = DateTime.Now;
  }

  /// <summary>
  /// Runs one non-query statement on a fresh connection. It returns true only when the statement
  /// completes.
  /// </summary>
  public bool ExecSQL(string stAuthorization, string stSQL)
  {
   bool fRetVal = false;
   OleDbConnection conn = new OleDbConnection(stConnectionString);
   OleDbCommand cmd = new OleDbCommand(stSQL, conn);
   try
   {
    // Create and Open a Connection
    conn.Open();

    // Execute the query
    cmd.ExecuteNonQuery();

    // Close the connection
    conn.Close();
    dtLastDBMod = DateTime.Now;
    fRetVal = true;
   }
   catch (Exception x)
   {
    conn.Close();
    // IndexOf > 0 means a message that mentions "data source" after its first character is
    // replaced by a generic text. Any other message is appended as it is.
    if (x.Message.ToLower().IndexOf("data source") > 0)
    {
     stLastError += "Database Error: Connection or Execution Error.  "; 
    }
    else
    {
     stLastError += x.Message.ToString();
    }
   }
   return (fRetVal);
  }

  /// <summary>
  /// Fills a DataSet table named "MiscTable" from the query. The data adapter opens and closes the
  /// connection itself.
  /// </summary>
  public DataSet GetTable(string stAuthorization, string stSQL)
  {
   DataSet ds = null;
   // Text with no "SELECT" in any case is taken as a table name, so "Archives" becomes "SELECT *
   // FROM Archives".
   if (stSQL.Trim().ToUpper().IndexOf("SELECT") == -1)
   {
    stSQL = "SELECT * FROM " + stSQL;
   }
   try
   {
    OleDbConnection ac = new OleDbConnection(stConnectionString);
    // The DataSet exists before Fill runs, so a failed query still returns an empty DataSet, not
    // null.
    ds = new DataSet();
    OleDbDataAdapter tableAdapter = new OleDbDataAdapter();
    tableAdapter.SelectCommand = new OleDbCommand (stSQL, ac);
    
    tableAdapter.Fill(ds, "MiscTable");
   }
   catch (Exception x)
   {
    if (x.Message.ToLower().IndexOf("data source") > 0)
    {
     stLastError += x.Message.ToString();
    }
    else
    {
     stLastError += "Database Error: Connection or Execution Error.  "; 
    }
   }
   return ds;
  }

  /// <summary>
  /// Counts by fetching every matching row. It returns 0 when the query fails or yields no table.
  /// </summary>
  public int GetCountTheHardWay(string stAuthorization, string stSQL)
  {
   int nRetVal = 0;
   DataSet ds = null;
   ds = GetTable(stAuthorization, stSQL);
   try
   {
    if ((ds != null) && (ds.Tables.Count > 0))
    {
     nRetVal = ds.Tables[0].Rows.Count;
    }
   }
   catch {}
   return nRetVal;
  }
    
  /// <summary>
  /// Turns a "SELECT *" query into a count query. For example, "SELECT * FROM Archives WHERE
  /// CategoryID = 3" becomes "SELECT COUNT(1) FROM Archives WHERE CategoryID = 3".
  /// </summary>
  public int GetCount(string stAuthorization, string stSQL)
  {
   int nRetVal = 0;
   DataSet ds = null;
   // Only these three casings are rewritten. With any other casing, the first cell of the first
   // row is read unchanged.
   stSQL = stSQL.Replace("select *", "SELECT COUNT(1)");
   stSQL = stSQL.Replace("SELECT *", "SELECT COUNT(1)");
   stSQL = stSQL.Replace("Select *", "SELECT COUNT(1)");
   ds = GetTable(stAuthorization, stSQL);
   
   try
   {
    if ((ds != null) && (ds.Tables.Count > 0))
    {
     // If there is no row, or the cell is not a boxed int, this throws and the method returns 0.
     nRetVal = (int)ds.Tables[0].Rows[0][0];
    }
   }
   catch {}
   return nRetVal;
  }

  /// <summary>
  /// Creates, alters and drops a scratch table. Only the result of the final DROP is kept, so the
  /// database counts as read-only exactly when that drop fails.
  /// </summary>
  public bool IsDatabaseReadOnly()
  {
   bool fRetVal = false;
   string stSQL = "";
   stSQL += "CREATE TABLE TempRO ( ";
   stSQL += "TempID INT IDENTITY CONSTRAINT TempID_pk PRIMARY KEY NOT NULL, ";
   stSQL += "TempName NVARCHAR(50) UNIQUE ); ";
   fRetVal = ExecSQL(UC, stSQL);
   stSQL = "ALTER TABLE TempRO DROP CONSTRAINT TempID_pk; ";
   fRetVal = ExecSQL(UC, stSQL);
   stSQL = "DROP TABLE TempRO; ";
   fRetVal = ExecSQL(UC, stSQL);
   return (!fRetVal);
  }

  public string GetArchiveDatabasePathAndFile()
  {
   return (stDBPathAndFile);
  }

  public string GetArchiveDatabasePath()
  {
   return (stDBPath);
  }

  public string GetArchiveDatabaseFolderUNC()
  {
   return (stUncDBPath);
  }
  
  public string GetArchiveVaultFolderUNC()
  {
   return (stUncVaultPath);
  }

  internal string GetArchiveVaultFolder()
  {
   return (stVaultPath);
  }

  public string GetArchiveCacheFolderUNC()
  {
   return (stUncCachePath);
  }

  public string GetArchiveHistoryFolderUNC()
  {
   return (stUncHistoryPath);
  }

  /// <summary>
  /// Allowed only when no archive has this category. A failed count also returns 0, so a failed
  /// query allows the delete as well.
  /// </summary>
  public bool CanCategoryBeDeleted(int nCategoryID)
  {
   bool fRetVal = false;
   string stSQL = "SELECT * FROM Archives WHERE CategoryID = " + nCategoryID.ToString();
   int nArchives = GetCount(UC, stSQL);
   fRetVal = (nArchives == 0);
   return fRetVal;
  }

  /// <summary>
  /// Same rule as CanCategoryBeDeleted, applied to SubcategoryID.
  /// </summary>
  public bool CanSubcategoryBeDeleted(int nSubcategoryID)
  {
   bool fRetVal = false;
   string stSQL = "SELECT * FROM Archives WHERE SubcategoryID = " + nSubcategoryID.ToString();
   int nArchives = GetCount(UC, stSQL);
   fRetVal = (nArchives == 0);
   return fRetVal;
  }

  /// <summary>
  /// Drops the foreign key and primary key constraints first, then the tables. Results of the
  /// individual statements are ignored, so the method always returns true.
  /// </summary>
  public bool DropAllTables()
  {
   bool fRetVal = false;
   string stSQL = "";
   stSQL += "ALTER TABLE Archives DROP CONSTRAINT Business_fk; ";
   ExecSQL(UC, stSQL);
   stSQL = "";
   stSQL += "ALTER TABLE Archives DROP CONSTRAINT ArchiveID_pk; ";
   ExecSQL(UC, stSQL);
   stSQL = "";
   stSQL += "ALTER TABLE Categories DROP CONSTRAINT CategoryID_pk; ";
   ExecSQL(UC, stSQL);
   stSQL = "";
   stSQL += "ALTER TABLE SubCategories DROP CONSTRAINT SubcategoryID_pk; ";
   ExecSQL(UC, stSQL);
   stSQL = "";
   stSQL += "ALTER TABLE Companies DROP CONSTRAINT CompanyID_pk;";
   ExecSQL(UC, stSQL);
   stSQL = "";
   stSQL += "ALTER TABLE UserAccounts DROP CONSTRAINT UserAccountID_pk;";
   ExecSQL(UC, stSQL);
   stSQL = "DROP TABLE Archives; ";
   ExecSQL(UC, stSQL);
   stSQL = "";
   stSQL += "DROP TABLE UserAccounts; ";
   ExecSQL(UC, stSQL);
   stSQL = "";
   stSQL += "DROP TABLE Categories; ";
   ExecSQL(UC, stSQL);
   stSQL = "";
   stSQL += "DROP TABLE Subcategories; ";
   ExecSQL(UC, stSQL);
   stSQL = "";
   stSQL += "DROP TABLE Contacts; ";
   ExecSQL(UC, stSQL);
   stSQL = "";
   stSQL += "DROP TABLE Companies; ";
   ExecSQL(UC, stSQL);
   stSQL = "";
   stSQL += "DROP TABLE AutoSave; ";
   ExecSQL(UC, stSQL);
   fRetVal = true;
   return (fRetVal);
  }

  /// <summary>
  /// Creates the tables. The result starts from the Archives create and is ANDed with each later
  /// create, so any single failure makes it false.
  /// </summary>
  public bool AddAllTables()
  {
   bool fRetVal = false;
   try
   {
    string stSQL = "CREATE TABLE Archives ( ";
    stSQL += "ArchiveID INT IDENTITY CONSTRAINT ArchiveID_pk PRIMARY KEY NOT NULL, ";
    stSQL += "DocumentTitle NVARCHAR(80) NOT NULL, ";
    stSQL += "FileSize INT, ";
    stSQL += "ArchivedByName NVARCHAR(32), ";
    stSQL += "ArchivedByID INT, ";
    stSQL += "UpdatedByID INT, ";
    stSQL += "DateArchived DATETIME NOT NULL, ";
    stSQL += "DateUpdated DATETIME, ";
    stSQL += "DateOnDocument DATETIME, ";
    stSQL += "DateOnDocumentFlag BIT, ";
    stSQL += "DateProcessed DATETIME, ";
    stSQL += "DateProcessedFlag BIT, ";
    stSQL += "UserDate1 DATETIME, ";
    stSQL += "Description NVARCHAR(255), ";
    stSQL += "BusinessID INT, ";
    stSQL += "CategoryID INT, ";
    stSQL += "SubCategoryID INT, ";
    stSQL += "NumPages INT, ";
    stSQL += "Keywords NVARCHAR(255), ";
    stSQL += "PrivateKeywords NVARCHAR(255), ";
    stSQL += "Notes NVARCHAR(1024), ";
    stSQL += "BusinessFlag BIT, ";
    stSQL += "FileName NVARCHAR(255) ); ";
    fRetVal = ExecSQL(UC, stSQL);

    stSQL = "";
    stSQL += "CREATE TABLE UserAccounts ( ";
    stSQL += "UserAccountID INT IDENTITY CONSTRAINT UserAccountID_pk PRIMARY KEY NOT NULL,";
    stSQL += "UserName NVARCHAR(50), ";
    stSQL += "FirstName NVARCHAR(50), ";
    stSQL += "LastName NVARCHAR(50), ";
    stSQL += "ReadOnlyAccess BIT, ";
    stSQL += "WriteAccess BIT, ";
    stSQL += "AdminAccess BIT ); ";
    fRetVal &= ExecSQL(UC, stSQL);

    stSQL = "";
    stSQL += "CREATE TABLE Categories ( ";
    stSQL += "CategoryID INT IDENTITY CONSTRAINT CategoryID_pk PRIMARY KEY NOT NULL, ";
    stSQL += "CategoryName NVARCHAR(50) UNIQUE ); ";
    fRetVal &= ExecSQL(UC, stSQL);

    stSQL = "";
    stSQL += "CREATE TABLE Subcategories ( ";
    stSQL += "SubcategoryID INT IDENTITY CONSTRAINT SubCategoryID_pk PRIMARY KEY NOT NULL, ";
    stSQL += "CategoryID INT, ";
    stSQL += "SubcategoryName NVARCHAR(50) ); ";
    fRetVal &= ExecSQL(UC, stSQL);

    stSQL = "";
    stSQL += "CREATE TABLE Contacts ( ";
    stSQL += "ContactID INT IDENTITY CONSTRAINT ContactID_pk PRIMARY KEY NOT NULL, ";
    stSQL += "FirstName NVARCHAR(50), ";
    stSQL += "MiddleName NVARCHAR(50), ";
    stSQL += "LastName NVARCHAR(50), ";
    stSQL += "Addr1 NVARCHAR(50), ";
    stSQL += "Addr2 NVARCHAR(50), ";
    stSQL += "BusinessPhone NVARCHAR(50), ";
    stSQL += "HomePhone NVARCHAR(50) ); ";
    fRetVal &= ExecSQL(UC, stSQL);

    stSQL = "";
    stSQL += "CREATE TABLE Companies ( ";
    stSQL += "CompanyID INT IDENTITY CONSTRAINT CompanyID_pk PRIMARY KEY NOT NULL, ";
    stSQL += "FullName NVARCHAR(50), ";
    stSQL += "ShortName NVARCHAR(50), ";
    stSQL += "Description NVARCHAR(50),";
    stSQL += "Street NVARCHAR(50), ";
    stSQL += "City NVARCHAR(50), ";
    stSQL += "State NVARCHAR(50), ";
    stSQL += "Zip NVARCHAR(12), ";
    stSQL += "County NVARCHAR(50), ";
    stSQL += "Country NVARCHAR(50) ); ";
    fRetVal &= ExecSQL(UC, stSQL);

    stSQL = "";
    stSQL += "CREATE TABLE AutoSave ( ";
    stSQL += "AutoSaveID INT IDENTITY CONSTRAINT AutoSaveID_pk PRIMARY KEY NOT NULL, ";
    stSQL += "DateSaved DATETIME, ";
    stSQL += "SWFamilyID INT, ";
    stSQL += "Notes NVARCHAR(255) ); ";
    fRetVal &= ExecSQL(UC, stSQL);

    // Added last because it references Companies, which must already exist. Its result is not
    // included in fRetVal.
    stSQL = "";
    stSQL += "ALTER TABLE Archives ADD CONSTRAINT Business_fk ";
    stSQL += "FOREIGN KEY (BusinessID) REFERENCES Companies(CompanyID); ";
    ExecSQL(UC, stSQL);
   }
   catch (Exception x)
   {
    stLastError = x.Message;
    fRetVal = false;
   }
   return fRetVal;
  }

  public bool AddDefaultData()
  {
   bool fRetVal = false;
   return fRetVal;
  }
  
  /// <summary>
  /// Inserts 16 category names. Each insert's result is ignored, so a name that fails the UNIQUE
  /// constraint is skipped quietly, and the method returns true unless an exception escapes.
  /// </summary>
  public bool AddDefaultCategories()
  {
   bool fRetVal = false;
   try
   {
    string stSQL = "";
    stSQL += "INSERT INTO Categories (CategoryName ) VALUES( 'Identification Records');";
    ExecSQL(UC, stSQL);

    stSQL = "";
    stSQL += "INSERT INTO Categories (CategoryName) VALUES( 'Household Bills'); ";
    ExecSQL(UC, stSQL);

    stSQL = "";
    stSQL += "INSERT INTO Categories (CategoryName) VALUES( 'Store Receipts'); ";
    ExecSQL(UC, stSQL);

    stSQL = "";
    stSQL += "INSERT INTO Categories (CategoryName) VALUES( 'Tax Records'); ";
    ExecSQL(UC, stSQL);

    stSQL = "";
    stSQL += "INSERT INTO Categories (CategoryName) VALUES( 'Owners Manual'); ";
    ExecSQL(UC, stSQL);

    stSQL = "";
    stSQL += "INSERT INTO Categories (CategoryName) VALUES( 'Insurance Policies'); ";
    ExecSQL(UC, stSQL);

    stSQL = "";
    stSQL += "INSERT INTO Categories (CategoryName) VALUES( 'Credit Card Bills'); ";
    ExecSQL(UC, stSQL);

    stSQL = "";
    stSQL += "INSERT INTO Categories (CategoryName) VALUES( 'Mortgage Payments'); ";
    ExecSQL(UC, stSQL);

    stSQL = "";
    stSQL += "INSERT INTO Categories (CategoryName) VALUES( 'Auto Loan Payments'); ";
    ExecSQL(UC, stSQL);

    stSQL = "";
    stSQL += "INSERT INTO Categories (CategoryName) VALUES( 'Checks Paid'); ";
    ExecSQL(UC, stSQL);

    stSQL = "";
    stSQL += "INSERT INTO Categories (CategoryName) VALUES( 'Checks Received'); ";
    ExecSQL(UC, stSQL);

    stSQL = "";
    stSQL += "INSERT INTO Categories (CategoryName) VALUES( 'Bank Statements'); ";
    ExecSQL(UC, stSQL);

    stSQL = "";
    stSQL += "INSERT INTO Categories (CategoryName) VALUES( 'Broker Statements'); ";
    ExecSQL(UC, stSQL);

    stSQL = "";
    stSQL += "INSERT INTO Categories (CategoryName) VALUES( 'Education Documents'); ";
    ExecSQL(UC, stSQL);

    stSQL = "";
    stSQL += "INSERT INTO Categories (CategoryName) VALUES( 'Medical Records'); ";
    ExecSQL(UC, stSQL);

    stSQL = "";
    stSQL += "INSERT INTO Categories (CategoryName) VALUES( 'Other Documents'); ";
    ExecSQL(UC, stSQL);

    fRetVal = true;
   }
   catch (Exception x)
   {
    stLastError = x.Message;
    fRetVal = false;
   }
   return fRetVal;
  }
  
  public bool AddDefaultSubCategories()
  {
   bool fRetVal = false;
   return fRetVal;
  }

  public static bool fAddHiddenKeywords = false;

  public void AddPassword(string stConnection, string stPassword)
  {
  }

  public string GetInsertSQL()
  {
  return null;
  }
 }
}
