// Stand-in for the IIS metabase (ADSI): one node of the metabase file, read when first used
// and written by CommitChanges, as ADSI caches a node's properties.
using System;
using System.Xml;

namespace System.DirectoryServices
{
	public class DirectoryEntry : IDisposable
	{
		private string stPath;
		private XmlElement xeKey;
		private PropertyCollection props;
		private bool fNew;

		public DirectoryEntry(string path)
		{
			stPath = path == null ? "" : path;
		}

		public DirectoryEntry(object adsObject) : this(Convert.ToString(adsObject))
		{
		}

		public string Path
		{
			get { return stPath; }
		}

		public string Name
		{
			get { return stPath.TrimEnd('/').Substring(stPath.TrimEnd('/').LastIndexOf('/') + 1); }
		}

		/// <summary>
		/// The class of a metabase node is its KeyType.
		/// </summary>
		public string SchemaClassName
		{
			get { return Properties["KeyType"].Value as string; }
		}

		public PropertyCollection Properties
		{
			get
			{
				if (props == null)
					props = new PropertyCollection(Bind());
				return props;
			}
		}

		public DirectoryEntries Children
		{
			get { return new DirectoryEntries(this); }
		}

		/// <summary>
		/// Only the metabase's Create (class, name) is known: it gives the new child node, which
		/// exists only after its CommitChanges.
		/// </summary>
		public object Invoke(string methodName, params object[] args)
		{
			Bind();
			if (methodName.Equals("Create", StringComparison.OrdinalIgnoreCase) && args != null && args.Length == 2)
				return Create((string)args[1], (string)args[0]);
			throw Metabase.Error("Unknown name.", 0x80020006);
		}

		public void CommitChanges()
		{
			Bind();
			if (props == null)
				return;

			XmlDocument doc = Metabase.Load();
			string stKeyPath = Metabase.KeyPath(stPath);
			XmlElement xe = Metabase.Find(doc.DocumentElement, stKeyPath);
			if (fNew)
			{
				if (xe != null)
					throw Metabase.Error("Cannot create a file when that file already exists.", 0x800700B7);
				XmlElement xeParent = Metabase.Find(doc.DocumentElement, stKeyPath.Substring(0, Math.Max(0, stKeyPath.LastIndexOf('/'))));
				if (xeParent == null)
					throw Metabase.Error("The system cannot find the path specified.", 0x80070003);
				xe = (XmlElement)xeParent.AppendChild(doc.CreateElement("Key"));
				xe.SetAttribute("Name", Name);
			}
			else if (xe == null)
				throw Metabase.Error("The system cannot find the path specified.", 0x80070003);

			props.WriteTo(xe);
			doc.Save(Metabase.FileName);
			// Read again from the file on next use.
			xeKey = null;
			props = null;
			fNew = false;
		}

		public void Close()
		{
			xeKey = null;
			props = null;
		}

		public void Dispose()
		{
			Close();
		}

		/// <summary>
		/// A new child node, held under this one until its CommitChanges writes it.
		/// </summary>
		internal DirectoryEntry Create(string stName, string stClass)
		{
			DirectoryEntry de = new DirectoryEntry(stPath.TrimEnd('/') + "/" + stName);
			XmlElement xeParent = Bind();
			de.xeKey = (XmlElement)xeParent.AppendChild(xeParent.OwnerDocument.CreateElement("Key"));
			de.xeKey.SetAttribute("Name", stName);
			de.fNew = true;
			de.Properties["KeyType"].Value = stClass;
			return de;
		}

		/// <summary>
		/// The node's element in the file; a path that names no node fails here, on first use,
		/// as ADSI binds.
		/// </summary>
		internal XmlElement Bind()
		{
			if (xeKey == null)
			{
				xeKey = Metabase.Find(Metabase.Load().DocumentElement, Metabase.KeyPath(stPath));
				if (xeKey == null)
					throw Metabase.Error("The system cannot find the path specified.", 0x80070003);
			}
			return xeKey;
		}
	}
}
