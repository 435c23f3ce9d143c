// Stand-in for WMI (System.Management): runs a WQL query of the form
// "select <properties> from <class> [where <property>=<value>]" on this machine's instances.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementObjectSearcher
    {
        private ObjectQuery query;

        /// <summary>
        /// scope is ignored in this stub; System.Management runs the query in the scope it is
        /// given.
        /// </summary>
        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
        {
            this.query = query;
        }

        public ManagementObjectSearcher(string stQuery) : this(null, new ObjectQuery(stQuery))
        {
        }

        public ManagementObjectCollection Get()
        {
            Match m = Regex.Match(query.QueryString,
                @"^\s*select\s+.+?\s+from\s+(\w+)(?:\s+where\s+(\w+)\s*=\s*('?)(.*)\3)?\s*$", RegexOptions.IgnoreCase);
            if (!m.Success)
            {
                throw new ManagementException("Invalid query");
            }

            List<ManagementObject> found = new List<ManagementObject>();
            foreach (ManagementObject mo in ManagementClass.Instances(m.Groups[1].Value))
            {
                if (!m.Groups[2].Success || string.Equals(Convert.ToString(mo[m.Groups[2].Value]), m.Groups[4].Value, StringComparison.OrdinalIgnoreCase))
                {
                    found.Add(mo);
                }
            }
            return new ManagementObjectCollection(found);
        }
    }
}
