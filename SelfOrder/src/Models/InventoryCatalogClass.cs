/*
 * Pairs a catalog's numeric ID with its display name, with no behavior.
 */
namespace SelfOrder.Models
{
    public class InventoryCatalogClass
    {
        public int CatalogID { get; set; }
        public string CatalogName { get; set; }
    }
}
