// Stand-in for WMI (System.Management): connection settings; the stand-in only answers for this machine.
namespace System.Management
{
    public class ConnectionOptions
    {
    }
}
