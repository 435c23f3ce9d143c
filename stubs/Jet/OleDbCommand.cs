// Stand-in for System.Data.OleDb.OleDbCommand (Jet OLE DB): turns the Jet SQL the project sends into
// SQLite's (INT IDENTITY keys that number themselves, #yyyy-MM-dd HH:mm:ss# date literals, text that
// compares without regard to case as in Jet) and runs it on the connection's SQLite database.
// A statement SQLite cannot run throws, as a Jet error would.
using System;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    internal class OleDbCommand
    {
        internal OleDbConnection connection;
        internal SqliteCommand sqlite;

        public OleDbCommand(string stSQL, OleDbConnection conn)
        {
            connection = conn;
            sqlite = new SqliteCommand(FromJet(stSQL), conn.sqlite);
        }

        public int ExecuteNonQuery()
        {
            return sqlite.ExecuteNonQuery();
        }

        internal static string FromJet(string stSQL)
        {
            stSQL = Regex.Replace(stSQL, @"\bINT\s+IDENTITY\b", "INTEGER", RegexOptions.IgnoreCase);
            stSQL = Regex.Replace(stSQL, @"\bNVARCHAR\s*\(\s*\d+\s*\)", "$0 COLLATE NOCASE", RegexOptions.IgnoreCase);
            stSQL = Regex.Replace(stSQL, @"#(\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2})#", "'$1'");
            return stSQL;
        }
    }
}
