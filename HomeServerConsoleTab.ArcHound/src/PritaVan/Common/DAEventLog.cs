/*
 * Writes error entries to the Windows event log under a given source name, registering that source
 * with the application log name when it is first constructed.
 */
using System.Diagnostics;

namespace PritaVan.Common
{
	class DAEventLog
	{

		protected string stSource = "DA";
		protected string stAppName = "DA WHS Add-in";

		public DAEventLog(string stSrc, string stApp)
		{
			stSource = stSrc;
			stAppName = stApp;

			if (!EventLog.SourceExists(stSource))
				EventLog.CreateEventSource(stSource, stAppName);
		}

		public void LogError(string stEvent, int nEventID)
		{
			EventLog.WriteEntry(stSource, stEvent, EventLogEntryType.Error, nEventID);
		}

		public enum DAEvents
		{
			General = 0,
			UI = 1,
			Binder = 2,
			DAViewer = 3,
			AdobeViewer = 4,
			BrowserViewer = 5,
			FileMonitor = 6,
			FileEx = 7
		}

	}
}
