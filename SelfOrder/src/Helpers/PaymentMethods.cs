/*
 * Assigns the fixed integer codes 1, 2 and 3 to three payment methods.
 */
namespace SelfOrder.Helpers
{
    public enum PaymentMethods { Metrita = 1, Karta = 2, EpiPistosi = 3 }
}
