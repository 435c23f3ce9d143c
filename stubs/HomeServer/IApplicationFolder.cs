// Stand-in for the Windows Home Server SDK's application folder.
namespace Microsoft.HomeServer.SDK.Interop.v1
{
    public interface IApplicationFolder
    {
        string Path { get; }
    }
}
