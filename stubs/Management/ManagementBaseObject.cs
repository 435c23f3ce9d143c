// Stand-in for WMI (System.Management): an instance, or the in / out parameters of a method, with its properties.
using System.Collections.Generic;

namespace System.Management
{
    public class ManagementBaseObject : IDisposable
    {
        internal string stClassName;
        internal Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal ManagementBaseObject(string stClassName)
        {
            this.stClassName = stClassName;
        }

        public PropertyDataCollection Properties
        {
            get { return new PropertyDataCollection(values); }
        }

        public object this[string stPropertyName]
        {
            get { return Properties[stPropertyName].Value; }
            set { Properties[stPropertyName].Value = value; }
        }

        public void Dispose()
        {
        }
    }
}
