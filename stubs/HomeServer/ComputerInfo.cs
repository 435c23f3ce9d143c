// Stand-in for the Windows Home Server SDK: a client computer as its registry key records it
// (Description, IPAddress, IsOnline).
using Microsoft.Win32;

namespace Microsoft.HomeServer.SDK.Interop.v1
{
    class ComputerInfo : IComputerInfo
    {
        private string stName;
        private string stDescription;
        private string stIPAddress;
        private int nOnline;

        public ComputerInfo(string stComputerName, RegistryKey key)
        {
            stName = stComputerName;
            stDescription = (string)key.GetValue("Description", "");
            stIPAddress = (string)key.GetValue("IPAddress", "");
            nOnline = (int)key.GetValue("IsOnline", 0);
        }

        public string ComputerName { get { return stName; } }
        public string Description { get { return stDescription; } }
        public string IPAddress { get { return stIPAddress; } }
        public int IsOnline { get { return nOnline; } }
    }
}
