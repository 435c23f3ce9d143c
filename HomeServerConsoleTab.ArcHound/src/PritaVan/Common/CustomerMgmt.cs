/*
 * An empty class with only a default constructor and no state.
 */
using System.Management;

namespace PritaVan.Common
{
    public class CustomerMgmt
    {
        public CustomerMgmt()
        {
        }
    }
}
