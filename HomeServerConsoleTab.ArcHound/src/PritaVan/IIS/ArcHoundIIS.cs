using System;
using System.Collections.Generic;
using System.DirectoryServices;

namespace PritaVan.IIS
{
	class ArcHoundIIS
	{

		/// <summary>
		/// ApplyChanges writes this pool's Name to the web service.
		/// </summary>
		public ApplicationPool AppPool = new ApplicationPool();
		public WebServerType ServerType = WebServerType.IIS6;
		public string DomainName = "localhost";
		public string WebServiceName = "DAWebService";
		public string ErrorMessage = "";

		public ArcHoundIIS()
		{
		}

		/// <summary>
		/// Writes the pool name with no check or comparison; CommitChanges sends it to the
		/// metabase.
		/// </summary>
		public void ApplyChanges()
		{
			DirectoryEntry rootDE = new DirectoryEntry("IIS://localhost/W3SVC/1/ROOT/" + WebServiceName);
			rootDE.Properties["AppPoolId"].Value = AppPool.Name;
			rootDE.CommitChanges();
		}

		public void SetWebServiceAppPool(string stAppPoolName)
		{
			// A null name or one of three characters or fewer is ignored. The commit happens only
			// when the stored pool differs.
			if (stAppPoolName != null && stAppPoolName.Length > 3)
			{
				DirectoryEntry rootDE = new DirectoryEntry
					("IIS://localhost/W3SVC/1/ROOT/" + WebServiceName);
				if ((string)rootDE.Properties["AppPoolId"].Value != stAppPoolName)
				{
					rootDE.Properties["AppPoolId"].Value = stAppPoolName;
					rootDE.CommitChanges();
				}
			}
		}

		/// <summary>
		/// Returns false for a null or short name without reading the metabase.
		/// </summary>
		public bool IsWebServiceAppPoolCorrect(string stAppPoolName)
		{
			bool fReturn = false;

			if (stAppPoolName != null && stAppPoolName.Length > 3)
			{
				DirectoryEntry rootDE = new DirectoryEntry("IIS://localhost/W3SVC/1/ROOT/" + WebServiceName);
				fReturn = (string)rootDE.Properties["AppPoolId"].Value == stAppPoolName;
			}
			return fReturn;
		}

		public string EnumerateWebServiceProperties()
		{
			return EnumerateProperties("IIS://localhost/W3SVC/1/ROOT/" + WebServiceName);
		}

		public string EnumerateWebRoot()
		{
			return EnumerateProperties("IIS://localhost/W3SVC/1/ROOT");
		}

		public string EnumerateDefaultWebsite()
		{
			return EnumerateProperties("IIS://localhost/W3SVC/1");
		}

		public string EnumerateWebsite(int nWebsiteIndex)
		{
			return EnumerateProperties("IIS://localhost/W3SVC/" + nWebsiteIndex.ToString());
		}

		public string EnumerateWebW3SVC()
		{
			return EnumerateProperties("IIS://localhost/W3SVC");
		}

		public string EnumerateLocalHost()
		{
			return EnumerateProperties("IIS://localhost");
		}

		public string Enumerate(string stObject)
		{
			return EnumerateProperties(stObject);
		}

		/// <summary>
		/// Returns one ApplicationPool per child of AppPools, named after that child, or null when
		/// GetDirectoryEntry fails.
		/// </summary>
		public ApplicationPool[] GetApplicationPools()
		{
			if (ServerType != WebServerType.IIS6 && ServerType != WebServerType.IIS7)
				return null;

			DirectoryEntry deAppPools = GetDirectoryEntry("IIS://" + DomainName + "/W3SVC/AppPools");
			if (deAppPools == null)
				return null;

			List<ApplicationPool> lisAppPools = new List<ApplicationPool>();
			ApplicationPool AppPl;

			foreach (DirectoryEntry de in deAppPools.Children)
			{
				AppPl = new ApplicationPool();
				AppPl.Name = de.Name;
				lisAppPools.Add(AppPl);
			}
			return lisAppPools.ToArray();
		}

		public DirectoryEntry CreateApplicationPool(string AppPoolName)
		{
			if (ServerType != WebServerType.IIS6 && ServerType != WebServerType.IIS7)
				return null;

			DirectoryEntry de = GetDirectoryEntry("IIS://" + DomainName + "/W3SVC/AppPools");
			if (de == null)
				return null;
			// The child is created with schema class IIsApplicationPool and committed before it is
			// returned.
			DirectoryEntry deAppPool = de.Children.Add(AppPoolName, "IIsApplicationPool");
			deAppPool.CommitChanges();
			return deAppPool;
		}

		/// <summary>
		/// Does no existence check; a missing pool shows up as an exception when its properties are
		/// first read or committed.
		/// </summary>
		public DirectoryEntry GetApplicationPool(string AppPoolName)
		{
			return GetDirectoryEntry("IIS://" + DomainName + "/W3SVC/AppPools/"
																										+ AppPoolName);
		}

		public void SetAppPoolIdentity(string stAppPoolName, AppPoolIdentity nIdentity)
		{
			int nIdentityVal = (int)nIdentity;

			DirectoryEntry deAppPool = GetApplicationPool(stAppPoolName);
			deAppPool.Properties["AppPoolIdentityType"].Value = nIdentityVal;
			deAppPool.CommitChanges();
		}

		public int GetAppPoolIdentity(string stAppPoolName)
		{
			DirectoryEntry deAppPool = GetApplicationPool(stAppPoolName);
			// The cast throws if the property has no value.
			return (int)deAppPool.Properties["AppPoolIdentityType"].Value;
		}

		/// <summary>
		/// Returns null when the entry cannot be created, leaving the message in ErrorMessage.
		/// </summary>
		private DirectoryEntry GetDirectoryEntry(string Path)
		{
			DirectoryEntry de = null;
			try
			{
				de = new DirectoryEntry(Path);
			}
			catch
			{
				SetError("Couldn't access node");
				return null;
			}

			if (de == null)
			{
				SetError("Couldn't access node");
				return null;
			}

			return de;
		}

		/// <summary>
		/// A null message is stored as an empty string.
		/// </summary>
		protected void SetError(string ErrorMessage)
		{
			if (ErrorMessage == null) this.ErrorMessage = "";
			else this.ErrorMessage = ErrorMessage;
		}

		/// <summary>
		/// Each value is followed by ';', and by "=type" when fShowType is set. For example, the
		/// Int32 value 2 gives "2=System.Int32;".
		/// </summary>
		public string GetProperty(string metabasePath, string stPropName, bool fShowType)
		{
			string stReturn = "";
			try
			{
				DirectoryEntry de = new DirectoryEntry(metabasePath);

				foreach (object obj in de.Properties[stPropName])
				{
					if (fShowType)
						stReturn += string.Format("{0}={1};", obj.ToString(), obj.GetType());
					else
						stReturn += string.Format("{0};", obj.ToString(), obj.GetType());
				}
			}
			catch (System.Exception ex)
			{
				stReturn += string.Format("Failed in EnumeratePath with the following exception: \n{0}",
										ex.Message);
			}
			return stReturn;
		}

		/// <summary>
		/// The output has a header line, the property count, one line per property name, and then
		/// each value with its type in brackets.
		/// </summary>
		public string EnumerateProperties(string metabasePath)
		{
			string stReturn = "Enumerated Properties for " + metabasePath + "\n";
			try
			{
				DirectoryEntry de = new DirectoryEntry(metabasePath);
				PropertyCollection propcol = de.Properties;
				stReturn += string.Format("\nTotal properties = {0}", propcol.Count);
				foreach (string propname in propcol.PropertyNames)
				{
					stReturn += string.Format("\n{0} =", propname);
					foreach (object obj in de.Properties[propname])
					{
						stReturn += string.Format("\t{0} \t({1})", obj.ToString(), obj.GetType());
					}
				}
				stReturn += string.Format("\nDone.\n");
			}
			catch (System.Exception ex)
			{
				stReturn += string.Format("Failed in EnumeratePath with the following exception: \n{0}",
										ex.Message);
			}
			return stReturn;
		}
	}
}
