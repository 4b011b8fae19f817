/*
 * Two table kinds pinned to values 7 and 8; int casts keep these numbers.
 */
namespace SelfOrder.Helpers
{
    public enum TableType { TakeAway = 7, Delivery = 8 }
}
