namespace PritaVan.IIS
{
	/// <summary>
	/// The IIS versions whose metabase layout ArcHoundIIS knows.
	/// </summary>
	public enum WebServerType
	{
		IIS6,
		IIS7
	}
}
