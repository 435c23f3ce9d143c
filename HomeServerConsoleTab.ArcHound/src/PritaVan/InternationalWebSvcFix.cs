using System;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Globalization;
using System.Security.Principal;
using System.Windows.Forms;

namespace PritaVan
{
    /// <summary>
    /// Finds the localized NETWORK SERVICE account name and works with local groups through
    /// DirectoryServices.
    /// </summary>
    class InternationalWebSvcFix
    {
        //---------------------------------------------------------
        // determines if the language is NOT english
        //---------------------------------------------------------
        public bool IsEuropeanLocalized( ref string stLocalizedNetworkServiceAccountName)
        {
            bool fResult = true;
            // Only the first word of the English culture name counts, so "German (Austria)"
            // matches "german".
            string stCurrentLanguage = System.Globalization.CultureInfo.InstalledUICulture.EnglishName.ToLower();
            // parse up the localized string returned by the Localized Name property
            string [] arrWords = stCurrentLanguage.Split(new char[]{' '});

            // check the first word against a collection of popular European languages that install this OS
            if (arrWords.LongLength > 0) {
                switch (arrWords[0])
                {
                    case "french":
                        stLocalizedNetworkServiceAccountName = "AUTORITE NT\\SERVICE RÉSEAU";
                        break;
                    case "german":
                        stLocalizedNetworkServiceAccountName = "NT-AUTORITÄT\\NETZWERKDIENST";
                        break;
                    case "spanish":
                        stLocalizedNetworkServiceAccountName = "NT AUTHORITY\\SERVICIO DE RED";
                        break;
                    case "italian":
                        stLocalizedNetworkServiceAccountName = "NT AUTHORITY\\SERVIZIO DI RETE";
                        break;
                    // Other languages leave the ref argument unchanged and return false.
                    default:
                        // not a language we can hack for - just accept the old values in the db
                        fResult = false;
                        break;
                }
            }

            // Returns true only when one of the four languages matched and the account name was
            // set.
            return fResult;
        }

        //---------------------------------------------------------
        // Requires a System.DirectoryServices namespace reference.
        // Requires System and System.Windows.Forms libraries.
        // Determines the group members of a particular group.
        //---------------------------------------------------------
        public List<string> GetGroupMembers(string strDomain, string strGroup)
        {
            List<string> lisMembers = new List<string>();

            try
            {
                // The domain is always placed under DC=com, so a domain under another top-level
                // name cannot be found.
                using (DirectoryEntry root = new DirectoryEntry("LDAP://DC=" + strDomain + ",DC=com"))
                using (DirectorySearcher ds = new DirectorySearcher(root, "(CN=" + strGroup + ")"))
                using (SearchResultCollection results = ds.FindAll())
                foreach (SearchResult result in results)
                {
                    ResultPropertyCollection rpc = result.Properties;
                    foreach (object member in rpc["member"])
                    {
                        using (DirectoryEntry deMember = new DirectoryEntry("LDAP://" + member))
                        {
                            PropertyCollection propcol = deMember.Properties;
                            object memberValue = propcol["sAMAccountName"].Value;
                            if (memberValue != null)
                                lisMembers.Add(memberValue.ToString());
                        }
                    }
                }
            }
            catch
            {
            }

            return lisMembers;
        }

        //---------------------------------------------------------
        // requires System.DirectoryServices namespace reference
        // This routine lists all users currently in the IIS_WPG group of the local machine
        // Available users are those that have permission to access webpages on this computer
        //---------------------------------------------------------
        public bool DoesNetworkServiceGroupExist()
        {
            bool fResult = false;

            string stNetworkList = "";
            string stExpectedMembers = "";

            try
            {
                DirectoryEntry computer = new DirectoryEntry("WinNT://" + Environment.MachineName);

                DirectoryEntry group = computer.Children.Find("IIS_WPG", "group");
                // Invoking "members" through the WinNT provider returns the group's members as an
                // enumerable.
                object obRetVal = group.Invoke("members", null);

                foreach (object member in (IEnumerable)obRetVal)
                {
                    DirectoryEntry deMember = new DirectoryEntry(member);

                    // objectSid holds the binary SID, which is converted to its string form for
                    // the list.
                    string stSid = new SecurityIdentifier((byte[])deMember.Properties["objectSid"][0], 0).Value;
                    stNetworkList += deMember.Name + ", ";
                    stExpectedMembers += stSid + ", ";
                }
            }
            catch (Exception ex) 
            {
                // An error while listing IIS_WPG is caught here; it does not stop the NETWORK
                // SERVICE lookup below.
                fResult = false;
            }

            // see if the library has a user by the name of "Network Service"
            try
            {
                DirectoryEntry userGroup = new DirectoryEntry("WinNT://" + Environment.MachineName + ",computer");
                DirectoryEntry user = userGroup.Children.Find("NETWORK SERVICE", "user");
                if (user != null)
                {
                    // Success is judged only by finding a NETWORK SERVICE entry, not by membership
                    // of IIS_WPG.
                    fResult = true;
                }
            }
            catch (Exception ex) 
            {
                // Find throws when no entry matches, so a missing account ends up here and returns
                // false.
                fResult = false;
            }
       
            return fResult;
        }

        //---------------------------------------------------------
        // Requires System.DirectoryServices reference.
        // Requires the machine to be running the Administrator password ... doh!
        //---------------------------------------------------------
        public void CreateLocalNetworkServiceGroup()
        {
            try
            {
                DirectoryEntry computer = new DirectoryEntry("WinNT://" + Environment.MachineName + ",computer");

                // The new group exists only once its own entry is committed.
                DirectoryEntry group = computer.Children.Add("Network Service", "group");
                group.CommitChanges();
                group.Close();
                computer.Close();
            }
            catch
            {
            }
        }

        //---------------------------------------------------------
        // requires System.DirectoryServices reference
        //   MAY need this to be used for adding the NETWORK SERVICE account to
        //   the IIS_WPG group as it provides more fine grain control.
        //---------------------------------------------------------
        public void AddUserToGroup(string stGroupName, string stAccountName)
        {
            try
            {
                using (DirectoryEntry uEntry = new DirectoryEntry("WinNT://" + Environment.MachineName + ",computer"))
                using (DirectoryEntry uGroup = uEntry.Children.Find(stGroupName, "group"))
                using (DirectoryEntry uAccount = uEntry.Children.Find(stAccountName, "user"))
                {
                    if ((uGroup != null) && (uAccount != null))
                    {
                        // WinNT group Add takes the ADsPath of the account.
                        uGroup.Invoke("Add", new object[] { uAccount.Path.ToString() });
                    }
                }
            }
            catch
            {
            }
  
        }
    }
}
