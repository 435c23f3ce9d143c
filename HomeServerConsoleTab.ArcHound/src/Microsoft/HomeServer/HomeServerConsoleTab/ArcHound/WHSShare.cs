namespace Microsoft.HomeServer.HomeServerConsoleTab.ArcHound
{
    /// <summary>
    /// One of the Home Server's shared folders, as the shared folder list shows it.
    /// </summary>
    public class WHSShare
    {
        public string stName = "";
        public string stPath = "";
        public string stDesc = "";

        public WHSShare(string stShareName, string stSharePath, string stDescription)
        {
            stName = stShareName;
            stPath = stSharePath;
            stDesc = stDescription;
        }

        /// <summary>
        /// Name, description and path separated by tabs, for the list box's two tab stops.
        /// </summary>
        public override string ToString()
        {
            return stName + "\t" + stDesc + "\t" + stPath;
        }
    }
}
