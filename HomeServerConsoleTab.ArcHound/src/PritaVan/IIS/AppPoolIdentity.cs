namespace PritaVan.IIS
{
	/// <summary>
	/// The AppPoolIdentityType value an application pool runs under.
	/// </summary>
	public enum AppPoolIdentity
	{
		LocalSystem = 1
	}
}
