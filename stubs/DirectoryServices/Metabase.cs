// Stand-in for the IIS metabase (the ADSI IIS:// provider): keeps the metabase nodes and their
// properties in one XML file, named by the IIS_METABASE environment variable, else
// IISMetabase.xml in the working folder (metabase.xml beside this file is its seed).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Xml;

namespace System.DirectoryServices
{
	/// <summary>
	/// Reads and writes the metabase file: a node is a Key element with a Name, each value of a
	/// property one Property element with a Name and a Type (String unless given).
	/// </summary>
	internal static class Metabase
	{
		public static string FileName
		{
			get
			{
				string stFile = Environment.GetEnvironmentVariable("IIS_METABASE");
				return string.IsNullOrEmpty(stFile) ? "IISMetabase.xml" : stFile;
			}
		}

		public static XmlDocument Load()
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(FileName);
			return doc;
		}

		/// <summary>
		/// The node path of an IIS://server/node/... path. This machine is localhost or its own
		/// name; there is no LDAP or WinNT directory here, so those paths fail as on a machine
		/// that belongs to no domain.
		/// </summary>
		public static string KeyPath(string stPath)
		{
			if (!stPath.StartsWith("IIS://", StringComparison.OrdinalIgnoreCase))
				throw Error("The specified domain either does not exist or could not be contacted.", 0x8007054B);

			string[] rgstPath = stPath.Substring(6).Split(new char[] { '/' }, 2);
			if (!rgstPath[0].Equals("localhost", StringComparison.OrdinalIgnoreCase)
				&& !rgstPath[0].Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase))
				throw Error("The RPC server is unavailable.", 0x800706BA);

			return rgstPath.Length > 1 ? rgstPath[1].Trim('/') : "";
		}

		/// <summary>
		/// The Key element of a node path under xeRoot (names match in any case), or null.
		/// </summary>
		public static XmlElement Find(XmlElement xeRoot, string stKeyPath)
		{
			XmlElement xeKey = xeRoot;
			foreach (string stName in stKeyPath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				XmlElement xeNext = null;
				foreach (XmlElement xe in xeKey.SelectNodes("Key"))
				{
					if (xe.GetAttribute("Name").Equals(stName, StringComparison.OrdinalIgnoreCase))
						xeNext = xe;
				}
				if (xeNext == null)
					return null;
				xeKey = xeNext;
			}
			return xeKey;
		}

		/// <summary>
		/// The Property elements of one property of a node, in the order of its values.
		/// </summary>
		public static List<XmlElement> Values(XmlNode xnKey, string stName)
		{
			List<XmlElement> lisValues = new List<XmlElement>();
			foreach (XmlElement xe in xnKey.SelectNodes("Property"))
			{
				if (xe.GetAttribute("Name").Equals(stName, StringComparison.OrdinalIgnoreCase))
					lisValues.Add(xe);
			}
			return lisValues;
		}

		public static object Read(XmlElement xeValue)
		{
			string stType = xeValue.GetAttribute("Type");
			if (stType.Length == 0)
				return xeValue.InnerText;
			return Convert.ChangeType(xeValue.InnerText, Type.GetType("System." + stType), CultureInfo.InvariantCulture);
		}

		public static XmlElement Write(XmlDocument doc, string stName, object value)
		{
			XmlElement xeValue = doc.CreateElement("Property");
			xeValue.SetAttribute("Name", stName);
			if (!(value is string))
				xeValue.SetAttribute("Type", value.GetType().Name);
			xeValue.InnerText = Convert.ToString(value, CultureInfo.InvariantCulture);
			return xeValue;
		}

		public static COMException Error(string stMessage, uint nCode)
		{
			return new COMException(stMessage, unchecked((int)nCode));
		}
	}
}
