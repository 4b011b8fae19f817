/*
 * Resolves the app's configured store name into a numeric store ID and group ID, each through a
 * string switch over the Customers constants. StoreName is a compile-time constant, and the two
 * static readonly fields call the lookups once, when the class is first initialized. Changing
 * which store a build targets therefore means changing only StoreName. A name that no case matches
 * yields 0 from both lookups.
 */
namespace SelfOrder.Helpers
{
    public class CompanyInfoHelper
    {
		/// <summary>
		/// Holds the same text as Customers.Lanletec, so StoreID resolves to 30. Because that name
		/// has no group case, GroupID resolves to 0.
		/// </summary>
		public const string StoreName = "Skewer Spot";
		public static readonly int StoreID = GetStoreID(StoreName);
		public static readonly int GroupID = GetGroupID(StoreName);

        /// <summary>
        /// Compares the exact, case-sensitive text against each Customers constant. C# rejects
        /// duplicate case values, so two constants with the same text would not compile here. Null
        /// or unmatched names reach the default and return 0. Matched IDs run from 1 to 31 with no
        /// gaps, and each _2 constant gets its own ID.
        /// </summary>
        public static int GetStoreID(string storeName)
		{
            switch (storeName)
            {
                case Customers.Demo : 
                    return 1;
                case Customers.GarvoniaAltoCafe :
                    return 2;
                case Customers.Draviren :
                    return 3;
                case Customers.QuasatroPizza :
                    return 4;
                case Customers.ToObtarix :
                    return 5;
                case Customers.FensazaPasta :
                    return 6;
                case Customers.Delicious :
                    return 7;
                case Customers.PizzaIxnerix :
                    return 8;
                case Customers.ZennoVel :
                    return 9;
                case Customers.FensazaPasta_2 :
                    return 10;
                case Customers.Evrabex :
                    return 11;
                case Customers.ZenvemexHotel_Xalkidiki :
                    return 12;
                case Customers.ZenvemexHotel_Xalkidiki_2 :
                    return 13;
                case Customers.Greedy :
                    return 14;
                case Customers.GarvoniaAltoCafe_2 :
                    return 15;
                case Customers.Zentalix_Xortiatis :
                    return 16;
                case Customers.Zentalix_Delfon :
                    return 17;
                case Customers.Retro :
                    return 18;
                case Customers.Retro_2 :
                    return 19;
                case Customers.Calvalor_Ptolemaida :
                    return 20;
                case Customers.Fenvavia_Espresso_Bar :
                    return 21;
                case Customers.Pelvinia :
                    return 22;
				case Customers.ZenvemexHotel_Asprovalta :
					return 23;
				case Customers.ZenvemexHotel_Asprovalta_2 :
					return 24;
                case Customers.Brinerix :
                    return 25;
                case Customers.Cyberen :
                    return 26;
                case Customers.Quarelor :
                    return 27;
                case Customers.The_Grill_Lab :
                    return 28;
                case Customers.Pizza_Zalravo :
                    return 29;
                case Customers.Lanletec :
                    return 30;
                case Customers.Madame :
                    return 31;
                default :
                    return 0;
            }
		}

		/// <summary>
		/// Only five Customers constants have a group, and the values skip 4. Every other name
		/// returns 0, including each _2 constant and Retro_2.
		/// </summary>
		public static int GetGroupID(string storeName)
		{
			switch (storeName)
			{
				case Customers.FensazaPasta :
					return 1;
				case Customers.ZenvemexHotel_Xalkidiki :
					return 2;
				case Customers.GarvoniaAltoCafe :
					return 3;
				case Customers.Retro :
					return 5;
				case Customers.ZenvemexHotel_Asprovalta :
					return 6;
				default :
					return 0;
			}
		}

	}
}
