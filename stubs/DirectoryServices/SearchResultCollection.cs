// Stand-in for the directory search of System.DirectoryServices: the results of a search.
using System;
using System.Collections;

namespace System.DirectoryServices
{
	public class SearchResultCollection : ReadOnlyCollectionBase, IDisposable
	{
		internal SearchResultCollection()
		{
		}

		public void Dispose()
		{
		}
	}
}
