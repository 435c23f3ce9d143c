/*
 * Salami variant whose constructor sets its own passphrase and salt.
 */
namespace PritaVan.Common
{
    public class SalamiSbs : Salami
    {
        public SalamiSbs()
        {
            pork = "<LICENSE_PASSWORD_SBS>";
            bbq = "<LICENSE_SALT_SBS>";
        }
    }
}
