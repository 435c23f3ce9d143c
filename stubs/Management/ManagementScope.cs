// Stand-in for WMI (System.Management): the machine a query runs on; the stand-in only answers for this machine.
namespace System.Management
{
    public class ManagementScope
    {
        public ManagementScope(string stPath, ConnectionOptions options)
        {
        }
    }
}
