namespace ArcHound.Controls
{
    using Microsoft.HomeServer.HomeServerConsoleTab.ArcHound;

    /// <summary>
    /// The sixteen default category names (OleDbManagement.AddDefaultCategories) in English and in
    /// German, in the same order. A category that carries one language's default name is renamed
    /// to the other's; the user's own categories are left alone.
    /// </summary>
    public class CategoryLanguagesText
    {
        public static readonly string[] rgstEnglish = {
            "Identification Records", "Household Bills", "Store Receipts", "Tax Records",
            "Owners Manual", "Insurance Policies", "Credit Card Bills", "Mortgage Payments",
            "Auto Loan Payments", "Checks Paid", "Checks Received", "Bank Statements",
            "Broker Statements", "Education Documents", "Medical Records", "Other Documents" };

        public static readonly string[] rgstGerman = {
            "Ausweisdokumente", "Haushaltsrechnungen", "Kassenbelege", "Steuerunterlagen",
            "Bedienungsanleitungen", "Versicherungspolicen", "Kreditkartenabrechnungen", "Hypothekenzahlungen",
            "Autokreditraten", "Ausgestellte Schecks", "Erhaltene Schecks", "Kontoauszüge",
            "Depotauszüge", "Ausbildungsunterlagen", "Arztunterlagen", "Sonstige Dokumente" };

        public void TranslateEnglishToGerman()
        {
            Rename(rgstEnglish, rgstGerman);
        }

        public void TranslateGermanToEnglish()
        {
            Rename(rgstGerman, rgstEnglish);
        }

        /// <summary>
        /// The web service's ExecSQL is the console's only way to the database, so the SQL text
        /// carries the names: fixed values of this class, quotes doubled.
        /// </summary>
        protected void Rename(string[] rgstFrom, string[] rgstTo)
        {
            for (int nIndex = 0; nIndex < rgstFrom.Length; nIndex++)
            {
                WHSSettings.Instance.Run("UPDATE Categories SET CategoryName = '" + rgstTo[nIndex].Replace("'", "''") +
                                         "' WHERE CategoryName = '" + rgstFrom[nIndex].Replace("'", "''") + "'");
            }
        }
    }
}
