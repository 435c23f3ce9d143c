// Stand-in for the Windows Home Server SDK: a shared folder, with what its registry key records about it
// (Description, Duplicated, MediaLibrary; none when it has no key).
using Microsoft.Win32;

namespace Microsoft.HomeServer.SDK.Interop.v1
{
    class ShareInfo : IShareInfo
    {
        private string stName;
        private string stPath;
        private string stDescription = "";
        private bool fDuplicated;
        private bool fMediaConnect;

        public ShareInfo(string stShareName, string stSharePath, RegistryKey key)
        {
            stName = stShareName;
            stPath = stSharePath;
            if (key != null)
            {
                stDescription = (string)key.GetValue("Description", "");
                fDuplicated = 0 != (int)key.GetValue("Duplicated", 0);
                fMediaConnect = 0 != (int)key.GetValue("MediaLibrary", 0);
            }
        }

        public string Name { get { return stName; } }
        public string Description { get { return stDescription; } }
        public string Path { get { return stPath; } }
        public bool IsDuplicated { get { return fDuplicated; } }
        public bool MediaConnectEnabled { get { return fMediaConnect; } }
    }
}
