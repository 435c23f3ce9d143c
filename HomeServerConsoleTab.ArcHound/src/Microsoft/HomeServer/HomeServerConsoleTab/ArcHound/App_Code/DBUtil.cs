/*
 * Holds database helper methods for the console tab. CreateArchiveFolder and CreateMgtTable both
 * return false for every input. CreateMgtTable builds its command text only in a local string.
 */
namespace Microsoft.HomeServer.HomeServerConsoleTab.ArcHound.App_Code
{
    class DBUtil
    {
        public DBUtil()
        {

        }

        public bool CreateArchiveFolder(string stPath, string stName)
        {
            bool retval = false;
            
            return retval;  
        }

        public bool CreateMgtTable()
        {
            bool retval = false;
            string stSQLCmd = "";

            //// Create Keys Table.
            stSQLCmd += "CREATE TABLE Keys";
            stSQLCmd += "";
            stSQLCmd += "";
            stSQLCmd += "";
            stSQLCmd += "";
            stSQLCmd += "";
            stSQLCmd += "";
            stSQLCmd += "";
            stSQLCmd += "";
            stSQLCmd += "";
            stSQLCmd += "";
            stSQLCmd += "";



            return retval;  
        }


    }
}
