// Stand-in for System.Data.OleDb.OleDbConnection (Jet OLE DB), which Mono does not have: it opens the
// file named by the connection string's Data Source part as an SQLite database (Mono.Data.Sqlite).
// As with Jet, a missing file is an error and is not created. No other part of the string is read.
using System;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    internal class OleDbConnection
    {
        internal SqliteConnection sqlite;

        public OleDbConnection(string stConnectionString)
        {
            string stDataSource = "";

            foreach (string stPart in stConnectionString.Split(';'))
            {
                if (stPart.Trim().StartsWith("Data Source=", StringComparison.OrdinalIgnoreCase))
                {
                    stDataSource = stPart.Substring(stPart.IndexOf('=') + 1).Trim();
                }
            }

            sqlite = new SqliteConnection("Data Source=" + stDataSource + ";FailIfMissing=True");
        }

        public void Open()
        {
            sqlite.Open();
        }

        public void Close()
        {
            sqlite.Close();
        }
    }
}
