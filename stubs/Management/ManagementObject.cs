// Stand-in for WMI (System.Management): an instance of a WMI class, whose methods can be called.
// Only Win32_Share has methods here (Create on the class, Delete on an instance).
namespace System.Management
{
    public class ManagementObject : ManagementBaseObject
    {
        internal ManagementObject(string stClassName) : base(stClassName)
        {
        }

        public ManagementBaseObject GetMethodParameters(string stMethodName)
        {
            if (stClassName != "Win32_Share" || stMethodName != "Create")
            {
                // No in parameters
                return null;
            }

            ManagementBaseObject inParams = new ManagementBaseObject("__PARAMETERS");
            foreach (string stName in Shares.stCreateParams)
            {
                inParams.values[stName] = null;
            }
            return inParams;
        }

        public ManagementBaseObject InvokeMethod(string stMethodName, ManagementBaseObject inParameters, InvokeMethodOptions options)
        {
            if (stClassName != "Win32_Share")
            {
                throw new ManagementException("Invalid method");
            }

            ManagementBaseObject outParams = new ManagementBaseObject("__PARAMETERS");
            outParams.values["ReturnValue"] = Shares.Invoke(stMethodName, this, inParameters);
            return outParams;
        }

        /// <summary>
        /// Unlike System.Management, which writes out-parameter values back into args, this stub
        /// only returns ReturnValue and maps args in Win32_Share.Create's order.
        /// </summary>
        public object InvokeMethod(string stMethodName, object[] args)
        {
            ManagementBaseObject inParams = GetMethodParameters(stMethodName);
            for (int i = 0; inParams != null && args != null && i < args.Length; i++)
            {
                inParams[Shares.stCreateParams[i]] = args[i];
            }
            return InvokeMethod(stMethodName, inParams, null)["ReturnValue"];
        }
    }
}
