// Stand-in for the Windows Home Server SDK: an application folder that WHSInfoClass made.
namespace Microsoft.HomeServer.SDK.Interop.v1
{
    class ApplicationFolder : IApplicationFolder
    {
        private string stPath;

        public ApplicationFolder(string stFolder)
        {
            stPath = stFolder;
        }

        public string Path
        {
            get { return stPath; }
        }
    }
}
