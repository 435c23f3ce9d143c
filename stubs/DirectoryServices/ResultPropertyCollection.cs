// Stand-in for the directory search of System.DirectoryServices: the properties of a result.
using System;
using System.Collections;

namespace System.DirectoryServices
{
	public class ResultPropertyCollection : DictionaryBase
	{
		internal ResultPropertyCollection()
		{
		}

		public ResultPropertyValueCollection this[string name]
		{
			get { return (ResultPropertyValueCollection)Dictionary[name.ToLowerInvariant()]; }
		}
	}
}
