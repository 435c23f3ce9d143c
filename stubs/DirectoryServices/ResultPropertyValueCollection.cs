// Stand-in for the directory search of System.DirectoryServices: the values of a result's property.
using System;
using System.Collections;

namespace System.DirectoryServices
{
	public class ResultPropertyValueCollection : ReadOnlyCollectionBase
	{
		internal ResultPropertyValueCollection()
		{
		}
	}
}
