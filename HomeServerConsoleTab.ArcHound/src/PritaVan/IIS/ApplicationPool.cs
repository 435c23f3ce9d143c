/*
 * Carries the name of one IIS application pool for ArcHoundIIS.
 */
namespace PritaVan.IIS
{
	public class ApplicationPool
	{
		public string Name = "";
		public ApplicationPool()
		{
		}
	}
}
