// Stand-in for WMI (System.Management): the properties of an instance or of method parameters, by name.
using System.Collections.Generic;

namespace System.Management
{
    public class PropertyDataCollection
    {
        private Dictionary<string, object> values;

        internal PropertyDataCollection(Dictionary<string, object> values)
        {
            this.values = values;
        }

        public PropertyData this[string stPropertyName]
        {
            get
            {
                if (!values.ContainsKey(stPropertyName))
                {
                    throw new ManagementException("Not found");
                }
                return new PropertyData(values, stPropertyName);
            }
        }
    }
}
