// Stand-in for WMI (System.Management): options of a method call (none are used).
namespace System.Management
{
    public class InvokeMethodOptions
    {
    }
}
