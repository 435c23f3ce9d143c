// Stand-in for the directory search of System.DirectoryServices: with no search root it looks
// in the domain the machine belongs to, and this machine belongs to none.
using System;

namespace System.DirectoryServices
{
	public class DirectorySearcher
	{
		public DirectorySearcher(string filter)
		{
		}

		public SearchResultCollection FindAll()
		{
			throw Metabase.Error("The specified domain either does not exist or could not be contacted.", 0x8007054B);
		}
	}
}
