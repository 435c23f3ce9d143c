// Stand-in for System.Data.OleDb.OleDbDataAdapter (Jet OLE DB): fills a table of a DataSet from its
// SelectCommand, opening and closing the connection itself, and gives integers as Int32 as Jet does
// (SQLite gives them as Int64).
using System;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    internal class OleDbDataAdapter
    {
        public OleDbCommand SelectCommand { get; set; }

        public int Fill(DataSet ds, string stTableName)
        {
            DataTable table = new DataTable(stTableName);

            SelectCommand.connection.Open();
            try
            {
                using (SqliteDataReader reader = SelectCommand.sqlite.ExecuteReader())
                {
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        Type type = reader.GetFieldType(i);
                        table.Columns.Add(reader.GetName(i), type == typeof(long) ? typeof(int) : type);
                    }

                    object[] values = new object[reader.FieldCount];
                    while (reader.Read())
                    {
                        reader.GetValues(values);
                        table.LoadDataRow(values, true);
                    }
                }
            }
            finally
            {
                SelectCommand.connection.Close();
            }

            ds.Tables.Add(table);
            return table.Rows.Count;
        }
    }
}
