namespace PritaVan.Common
{
    public class SalamiWhs : Salami
    {
        public SalamiWhs()
        {
            pork = "WHS_PASSPHRASE_PLACEHOLDER";
            bbq = "WHS_SALT_PLACEHOLDER";
        }
    }
}
