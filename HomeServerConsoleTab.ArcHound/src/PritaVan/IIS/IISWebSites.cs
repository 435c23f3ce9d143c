/*
 * Collects the HTTP and HTTPS bindings of IIS web sites 1 and 2 by reading their ServerBindings
 * and SecureBindings metabase properties in the constructor. Each property is a
 * semicolon-separated list that is split into Port objects, held in WebPorts and WebPortsSSL
 * respectively. An exception stops the reading and is recorded in stError instead of being thrown,
 * so callers must check stError and may find the lists partly filled.
 */
namespace PritaVan.IIS
{
    using System;
    using System.Management;
    using System.Collections.Generic;
    using System.DirectoryServices;

    internal class IISWebSites
    {

        internal class Port
        {
            public string PortNum = "";
            public string Name = "";
            /// <summary>
            /// Parses one binding such as "IP:port:host" from its last two parts; the leading colon
            /// of an all-addresses binding is trimmed first, so ":80:" and "127.0.0.1:80:" yield
            /// PortNum "80" and Name "".
            /// </summary>
            public Port(string stProperties)
            {
                string[] rgPort;
                stProperties = stProperties.Trim().TrimStart(new char[] { ':' });

                if (stProperties != null && stProperties.Length > 0)
                {
                    rgPort = stProperties.Split(new char[] { ':' });

                    // A binding with fewer than two parts, such as "80" alone, leaves both fields
                    // empty, so ToString then reports it as "Default".
                    if (rgPort.Length >= 2)
                    {
                        this.PortNum = rgPort[rgPort.Length - 2];
                        this.Name = rgPort[rgPort.Length - 1];
                    }
                }
             
            }

            public Port(string stPort, string stName)
            {
                this.PortNum = stPort;
                this.Name = stName;
            }

            public override string ToString()
            {
                string stTmp="";

                // A Port counts as the default binding only when both its port and its name are
                // empty.
                if (this.Name.Length == 0 && this.PortNum.Length == 0)
                {
                    stTmp = "Default";
                }
                else
                {
                    // Otherwise the name comes first, so port "80" with name "" prints as ":80".
                    stTmp = Name + ":" + PortNum;
                }

                return stTmp;
            }
        }

        public List<Port> WebPorts = new List<Port>();
        public List<Port> WebPortsSSL = new List<Port>();

        public string stError = "";

        public IISWebSites()
        {
            
            try
            {
                ArcHoundIIS iis = new ArcHoundIIS();
                string stProperty="";

                string stProperty_ServerBindings = "ServerBindings";
                string stProperty_SecureBindings = "SecureBindings";

                // Only sites numbered 1 and 2 under W3SVC are read. A missing site returns an
                // empty or null value and adds nothing.
                for (int i = 1; i <= 2; i++)
                {
                    stProperty = iis.GetProperty("IIS://localhost/W3SVC/" + i.ToString(), stProperty_ServerBindings, false);

                    if (stProperty != null && stProperty.Length > 0)
                    {
                        // The trailing separator is trimmed so "a;b;" does not yield an empty last
                        // entry, and the length check below skips empty entries from ";;".
                        string[] rgstPort = stProperty.TrimEnd(new char[] { ';' }).Split(new char[] { ';' });

                        foreach (string stPortProperty in rgstPort)
                        {
                            if(stPortProperty.Length > 0)
                            {
                                WebPorts.Add(new Port(stPortProperty));
                            }
                        }
                    }
                }

                // Secure bindings are parsed in a second pass over the same two sites, using the
                // same splitting rules, into the separate SSL list.
                for (int i = 1; i <= 2; i++)
                {
                    stProperty = iis.GetProperty("IIS://localhost/W3SVC/" + i.ToString(), stProperty_SecureBindings, false);

                    if (stProperty != null && stProperty.Length > 0)
                    {
                        string[] rgstPort = stProperty.TrimEnd(new char[] { ';' }).Split(new char[] { ';' });

                        foreach (string stPortProperty in rgstPort)
                        {
                            if (stPortProperty.Length > 0)
                            {
                                WebPortsSSL.Add(new Port(stPortProperty));
                            }
                        }
                    }
                }



            }
            catch(Exception ex)
            {
                // The message is prefixed with the class name so callers can show stError
                // directly. Bindings added before the failure stay in the lists.
                stError = "IISWebSites: " + ex.Message;
            }


        }


    }
}
