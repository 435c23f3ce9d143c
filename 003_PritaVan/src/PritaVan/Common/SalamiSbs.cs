namespace PritaVan.Common
{
    public class SalamiSbs : Salami
    {
        public SalamiSbs()
        {
            pork = "SBS_PASSPHRASE_PLACEHOLDER";
            bbq = "SBS_SALT_PLACEHOLDER";
        }
    }
}
