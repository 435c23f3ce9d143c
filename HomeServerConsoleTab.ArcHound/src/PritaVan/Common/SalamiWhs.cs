/*
 * Salami variant whose constructor sets its own passphrase and salt.
 */
namespace PritaVan.Common
{
    public class SalamiWhs : Salami
    {
        public SalamiWhs()
        {
            pork = "<LICENSE_PASSWORD_WHS>";
            bbq = "<LICENSE_SALT_WHS>";
        }
    }
}
