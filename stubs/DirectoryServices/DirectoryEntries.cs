// Stand-in for the IIS metabase (ADSI): the child nodes of a node.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace System.DirectoryServices
{
	public class DirectoryEntries : IEnumerable
	{
		private DirectoryEntry deParent;

		internal DirectoryEntries(DirectoryEntry deParent)
		{
			this.deParent = deParent;
		}

		public DirectoryEntry Find(string name, string schemaClassName)
		{
			foreach (DirectoryEntry de in this)
			{
				if (de.Name.Equals(name, StringComparison.OrdinalIgnoreCase)
					&& (schemaClassName == null || schemaClassName.Equals(de.SchemaClassName, StringComparison.OrdinalIgnoreCase)))
					return de;
			}
			throw Metabase.Error("The system cannot find the path specified.", 0x80070003);
		}

		public DirectoryEntry Add(string name, string schemaClassName)
		{
			return deParent.Create(name, schemaClassName);
		}

		public IEnumerator GetEnumerator()
		{
			List<DirectoryEntry> lisChildren = new List<DirectoryEntry>();
			foreach (XmlElement xe in deParent.Bind().SelectNodes("Key"))
				lisChildren.Add(new DirectoryEntry(deParent.Path.TrimEnd('/') + "/" + xe.GetAttribute("Name")));
			return lisChildren.GetEnumerator();
		}
	}
}
