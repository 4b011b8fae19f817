/*
 * Holds the display text of each supported store as a string constant. CompanyInfoHelper switches
 * on these values to derive store and group IDs, so a store resolves only if its text stays unique
 * and matches CompanyInfoHelper.StoreName exactly. Identifier names and the text they hold differ,
 * and only the text is ever compared.
 */
namespace SelfOrder.Helpers
{
    public class Customers
    {
        public const string Demo = "Demo";
        public const string Draviren = "Maple Juice";
        public const string QuasatroPizza = "Oven Corner";
        public const string ToObtarix = "Olive Tree";
        public const string Delicious = "Tasty Spot";
        public const string PizzaIxnerix = "Dough Works";
        public const string ZennoVel = "Quick-Point";
        public const string Greedy = "Hungry Fox";
        public const string Evrabex = "Blue Anchor";
        public const string Zentalix_Xortiatis = "Paper Grill North";
        public const string Zentalix_Delfon = "Paper Grill West";
        public const string Brinerix = "Meat House";
        public const string Cyberen = "STREET BITES";
        public const string Calvalor_Ptolemaida = "Corner Deli";
        public const string Fenvavia_Espresso_Bar = "Bean Station";
        public const string Pelvinia = "Clay Pot";
        public const string Quarelor = "Knot";
        public const string The_Grill_Lab = "Smoke Kitchen";
        public const string Pizza_Zalravo = "Nonna Slice";
        public const string Lanletec = "Skewer Spot";
        public const string Madame = "Cocoa Lady";

        //Μulti store
        public const string GarvoniaAltoCafe = "Harbor View Bistro";
        /// <summary>
        /// Each pair below gets two store IDs from CompanyInfoHelper, but only the first constant
        /// of each pair has a nonzero group ID.
        /// </summary>
        public const string GarvoniaAltoCafe_2 = "Harbor View Bistro_2";
        public const string Retro = "Vintage";
        public const string Retro_2 = "Vintage II";
        public const string FensazaPasta = "Noodle Yard";
        public const string FensazaPasta_2 = "Noodle Yard_2";
        public const string ZenvemexHotel_Xalkidiki = "Seaside Inn";
        public const string ZenvemexHotel_Xalkidiki_2 = "Seaside Inn_2";
        public const string ZenvemexHotel_Asprovalta = "Seaside Inn II";
        public const string ZenvemexHotel_Asprovalta_2 = "Seaside Inn II_2";
    }
}
