// Stand-in for the Windows Home Server SDK's description of a client computer.
namespace Microsoft.HomeServer.SDK.Interop.v1
{
    public interface IComputerInfo
    {
        string ComputerName { get; }
        string Description { get; }
        string IPAddress { get; }
        int IsOnline { get; }
    }
}
