/*
 * Holds a site name, comment and IIS path for one web site.
 */
namespace PritaVan.IIS
{
	public class WebSiteEntry
	{
		public string SiteName = "";
		public string Comment = "";
		public string IISPath = "";

		public WebSiteEntry()
		{
		}
	}
}
