using System.Web;
using System.Web.Services;
using System.Xml.Serialization;
using System.Data.SqlClient;
using System.Security;
using System.Security.Cryptography;
using PritaVan.Common;


namespace PritaVan.Common.PritaVanData
{
}
