namespace PritaVan.Common
{
    public class SalamiWks : Salami
    {
        public SalamiWks()
        {
            pork = "WKS_PASSPHRASE_PLACEHOLDER";
            bbq = "WKS_SALT_PLACEHOLDER";
        }
    }
}
