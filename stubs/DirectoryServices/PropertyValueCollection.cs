// Stand-in for the IIS metabase (ADSI): the values of one property of a node.
using System;
using System.Collections;
using System.Collections.Generic;

namespace System.DirectoryServices
{
	public class PropertyValueCollection : IEnumerable
	{
		internal List<object> lisValues = new List<object>();
		private PropertyCollection owner;
		private string stName;

		internal PropertyValueCollection(PropertyCollection owner, string stName)
		{
			this.owner = owner;
			this.stName = stName;
		}

		/// <summary>
		/// Null without a value, the value itself with one, an object[] with several.
		/// </summary>
		public object Value
		{
			get
			{
				if (lisValues.Count == 0)
					return null;
				return lisValues.Count == 1 ? lisValues[0] : lisValues.ToArray();
			}
			set
			{
				lisValues.Clear();
				if (value is object[])
					lisValues.AddRange((object[])value);
				else if (value != null)
					lisValues.Add(value);
				owner.Changed(stName, this);
			}
		}

		public object this[int index]
		{
			get { return lisValues[index]; }
		}

		public IEnumerator GetEnumerator()
		{
			return lisValues.GetEnumerator();
		}
	}
}
