// Stand-in for the Windows Home Server SDK's description of a shared folder.
namespace Microsoft.HomeServer.SDK.Interop.v1
{
    public interface IShareInfo
    {
        string Name { get; }
        string Description { get; }
        string Path { get; }
        bool IsDuplicated { get; }
        bool MediaConnectEnabled { get; }
    }
}
