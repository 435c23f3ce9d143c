// Stand-in for the directory search of System.DirectoryServices: one result of a search.
using System;

namespace System.DirectoryServices
{
	public class SearchResult
	{
		private ResultPropertyCollection props = new ResultPropertyCollection();

		internal SearchResult()
		{
		}

		public ResultPropertyCollection Properties
		{
			get { return props; }
		}
	}
}
