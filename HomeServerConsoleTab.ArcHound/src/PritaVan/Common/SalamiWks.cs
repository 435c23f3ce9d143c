/*
 * Salami variant whose constructor sets its own passphrase and salt.
 */
namespace PritaVan.Common
{
    public class SalamiWks : Salami
    {
        public SalamiWks()
        {
            pork = "<LICENSE_PASSWORD_WKS>";
            bbq = "<LICENSE_SALT_WKS>";
        }
    }
}
