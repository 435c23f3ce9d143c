namespace Microsoft.HomeServer.HomeServerConsoleTab.ArcHound.View
{
    /// <summary>
    /// Language check of the install: takes the installed UI language's English name, such as
    /// "English (United States)", and tells whether that language is English.
    /// </summary>
    public class IntlDlg
    {
        public bool fEnglish = false;
        protected string stVersion = "";

        public string Version
        {
            get
            {
                return stVersion;
            }
            set
            {
                stVersion = value;
                fEnglish = (stVersion.IndexOf("English") == 0);
            }
        }
    }
}
