namespace PritaVan
{
    /// <summary>
    ///     The edition of the operating system, as GetProductInfo writes it.
    /// </summary>
    public enum ProductType
    {
        Undefined = 0
    }
}
