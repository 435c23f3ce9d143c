/*
 * Gathers server, database, disk and client-computer figures into public fields for display. The
 * constructor fills the text fields with the localized Offline and Unknown strings. Refresh then
 * runs LoadRealStats, counts client computers from the home server SDK, runs LoadVolumeStats,
 * reads the archive location and finally runs LoadActiveComputers, whose results replace the
 * computer list and active count taken from the SDK. Each service call catches its own exception
 * and shows it in a popup, so one failing call still leaves the other fields updated.
 */
using System;
using System.Collections.Generic;
using Microsoft.HomeServer.SDK.Interop.v1;
using Microsoft.HomeServer.HomeServerConsoleTab.ArcHound;
using PritaVan;

namespace Microsoft.HomeServer.HomeServerConsoleTab.ArcHound
{
    class WHSStats
    {
        public int    nActiveUsers;
        public int    nTotalUsers;
        public long   nTotalArchives;
        public long   nAverageFileSize;
        public long   nTotalDiskSpaceUsed;
        public long   nTotalDiskSpaceAvail;
        public long   nDBSize;
        public WHSSettings    settings;
        public string stServerStatus = "";
        public string stServerVersion = "";
        public string stArchiveLocation = "";
        public string stComputers = "";
        public string stOtherDisks = "";
        public string stOtherVolumes = "";
        public string stDBStatus = "";

        public WHSStats(WHSSettings mysettings)
        {
            settings = mysettings;
            stServerStatus = settings.TxText.Offline;
            stServerVersion = settings.TxText.Unknown;
            stArchiveLocation = settings.TxText.Unknown;
            stOtherDisks = settings.TxText.Unknown;
            stOtherVolumes = settings.TxText.Unknown;
            stDBStatus = settings.TxText.Unknown;

        }
        public void Refresh()
        {
            List<string> TraceList = new List<string>();
            WHSInfoClass info = new WHSInfoClass();

            LoadRealStats(TraceList);
            Array arrComputers = info.GetClientComputerInfo();
            int nOnline = 0;

            // populdate computer status
            stComputers = "";
            nTotalUsers = 0;
            foreach (IComputerInfo entry in arrComputers)
            {
                // nTotalUsers counts every client computer the SDK reports, whether it is online
                // or not.
                nTotalUsers++;
                // IsOnline is added as an integer, so this counts online computers.
                nOnline += entry.IsOnline;
                stComputers += entry.ComputerName + " ";
            }
            stComputers.Replace("\\", "");
            stComputers.Trim();
            nActiveUsers = nOnline;
            
            LoadVolumeStats();
            // Drops everything before the first " D", including its leading space: "C: D: E:"
            // becomes "D: E:". If " D" is absent, IndexOf gives -1, the length becomes 0 and
            // nothing is removed.
            stOtherVolumes = stOtherVolumes.Remove(0,stOtherVolumes.IndexOf(" D")+1);

            stArchiveLocation = settings.GetArchivesLocation();
            LoadActiveComputers();
        }
        public void LoadRealStats(List<string> TraceList)
        {
            if (settings.IsWebServiceOnline(TraceList))
            {
                stServerStatus = settings.TxText.Connected;
                stServerVersion = settings.service.ServiceVersion();

                bool fReadOnly = false;
                try
                {
                    // If this call fails, the error is shown, the database is shown as read-write
                    // and the archive location keeps its old value.
                    fReadOnly = settings.service.IsDatabaseReadOnly(settings.stUnlockCode);

                    stArchiveLocation = settings.GetArchivesLocation();
                }
                catch (Exception e)
                {
                    settings.PopupMessage(e.Message);
                }

                if (fReadOnly)
                {
                    stDBStatus = settings.TxText.ReadOnly;
                }
                else
                {
                    stDBStatus = settings.TxText.ReadWrite;
                }

                try
                {
                    // The archive count, average size, used space and database size come back
                    // through ref arguments. If the call throws, they keep their previous values.
                    settings.service.GetDiskUsageStats(settings.stUnlockCode, ref nTotalArchives, ref nAverageFileSize, ref nTotalDiskSpaceUsed, ref nDBSize);
                }
                catch (Exception e)
                {
                    settings.PopupMessage(e.Message);
                }
            }
            else
            {
                stServerStatus = settings.TxText.Offline;
                stServerVersion = settings.TxText.Unknown;
                stDBStatus = settings.TxText.Unknown;
                // Offline zeroes the counts and sizes; Refresh reads the archive location again.
                nTotalArchives = 0;
                nAverageFileSize = 0;
                nTotalDiskSpaceUsed = 0;
                nDBSize = 0;
                nTotalDiskSpaceAvail = 0;
            }
        }
        public void LoadVolumeStats()
        {
            try
            {
                // The service writes the available space and the volume text through ref. Its text
                // replaces the Unknown string set in the constructor.
                settings.service.GetDiskAvailabilityStats(settings.stUnlockCode, ref nTotalDiskSpaceAvail, ref stOtherVolumes);
            }
            catch (Exception e)
            {
                settings.PopupMessage(e.Message);
            }
        }
        public void LoadActiveComputers()
        {
            try
            {
                // This list comes from the service. It replaces the one built from the SDK in
                // Refresh, and nActiveUsers is recounted from it.
                stComputers = settings.service.GetActiveComputers(settings.stUnlockCode).Trim();

                if (stComputers.Length > 0)
                {
                    // Counts the comma-separated names, so "PC1, PC2" gives 2. The empty case is
                    // handled separately because Split would return one empty element and give a
                    // count of 1.
                    string[] arr = stComputers.Split(new char[] { ',' });
                    nActiveUsers = arr.Length;
                }
                else
                {
                    nActiveUsers = 0;
                }

                // Turns the list into space-separated names, so "PC1, PC2" becomes "PC1 PC2".
                stComputers = stComputers.Replace(", ", " ");
            }
            catch (Exception e)
            {
                // On failure the computer list is cleared, but nActiveUsers keeps the online count
                // from the SDK loop in Refresh.
                stComputers = "";
                settings.PopupMessage(e.Message);
            }
        }
    }
}
