// Stand-in for the IIS metabase (ADSI): the properties of a node, as read from the file, with
// the ones that were changed since.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace System.DirectoryServices
{
	public class PropertyCollection
	{
		private XmlElement xeKey;
		private Dictionary<string, PropertyValueCollection> dictValues =
			new Dictionary<string, PropertyValueCollection>(StringComparer.OrdinalIgnoreCase);
		private List<string> lisChanged = new List<string>();

		internal PropertyCollection(XmlElement xeKey)
		{
			this.xeKey = xeKey;
			foreach (XmlElement xe in xeKey.SelectNodes("Property"))
			{
				string stName = xe.GetAttribute("Name");
				if (!dictValues.ContainsKey(stName))
					dictValues[stName] = new PropertyValueCollection(this, stName);
				dictValues[stName].lisValues.Add(Metabase.Read(xe));
			}
		}

		/// <summary>
		/// A property the node does not hold is inherited from the nearest node above it that
		/// holds it, as in the metabase (a new application pool takes AppPoolIdentityType from
		/// AppPools); it becomes the node's own when it is set.
		/// </summary>
		public PropertyValueCollection this[string propertyName]
		{
			get
			{
				PropertyValueCollection pvc;
				if (!dictValues.TryGetValue(propertyName, out pvc))
				{
					pvc = new PropertyValueCollection(this, propertyName);
					for (XmlNode xn = xeKey.ParentNode; xn is XmlElement && pvc.lisValues.Count == 0; xn = xn.ParentNode)
					{
						foreach (XmlElement xe in Metabase.Values(xn, propertyName))
							pvc.lisValues.Add(Metabase.Read(xe));
					}
				}
				return pvc;
			}
		}

		public ICollection PropertyNames
		{
			get
			{
				List<string> lisNames = new List<string>();
				foreach (KeyValuePair<string, PropertyValueCollection> kvp in dictValues)
				{
					if (kvp.Value.lisValues.Count > 0)
						lisNames.Add(kvp.Key);
				}
				return lisNames;
			}
		}

		public int Count
		{
			get { return PropertyNames.Count; }
		}

		internal void Changed(string stName, PropertyValueCollection pvc)
		{
			dictValues[stName] = pvc;
			if (!lisChanged.Contains(stName))
				lisChanged.Add(stName);
		}

		/// <summary>
		/// Writes the changed properties into the node's element of a freshly read file.
		/// </summary>
		internal void WriteTo(XmlElement xe)
		{
			foreach (string stName in lisChanged)
			{
				foreach (XmlElement xeOld in Metabase.Values(xe, stName))
					xe.RemoveChild(xeOld);
				foreach (object value in dictValues[stName].lisValues)
					xe.AppendChild(Metabase.Write(xe.OwnerDocument, stName, value));
			}
		}
	}
}
