// Stand-in for the directory search of System.DirectoryServices: it looks in the search root's
// domain, or with none in the domain the machine belongs to, and this machine reaches none.
using System;

namespace System.DirectoryServices
{
	public class DirectorySearcher : IDisposable
	{
		public DirectorySearcher(string filter)
		{
		}

		public DirectorySearcher(DirectoryEntry searchRoot, string filter)
		{
		}

		public void Dispose()
		{
		}

		public SearchResultCollection FindAll()
		{
			throw Metabase.Error("The specified domain either does not exist or could not be contacted.", 0x8007054B);
		}
	}
}
