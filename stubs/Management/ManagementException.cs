// Stand-in for WMI (System.Management): an error that WMI reports, such as a property or method it does not know.
namespace System.Management
{
    public class ManagementException : SystemException
    {
        internal ManagementException(string stMessage) : base(stMessage)
        {
        }
    }
}
