// Stand-in for WMI (System.Management): one property of an instance or of method parameters.
using System.Collections.Generic;

namespace System.Management
{
    public class PropertyData
    {
        private Dictionary<string, object> values;

        internal PropertyData(Dictionary<string, object> values, string stName)
        {
            this.values = values;
            Name = stName;
        }

        public string Name { get; private set; }

        public object Value
        {
            get { return values[Name]; }
            set { values[Name] = value; }
        }
    }
}
