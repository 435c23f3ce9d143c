// Stand-in for WMI (System.Management): a WQL query text.
namespace System.Management
{
    public class ObjectQuery
    {
        public ObjectQuery(string stQuery)
        {
            QueryString = stQuery;
        }

        public string QueryString { get; set; }
    }
}
