/*
 * Declares an empty class that holds no state and has only a parameterless constructor.
 */
using System.Data.SqlClient;

namespace PritaVan.Common
{
    public class CustomerMgmt
    {
        public CustomerMgmt()
        {
        }
    }
}
