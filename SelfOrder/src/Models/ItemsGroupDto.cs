/*
 * Groups a list of inventory items under a title, using public fields rather than properties.
 */
using System.Collections.Generic;

namespace SelfOrder.Models
{
    public class ItemsGroupDto
    {
        public string Title;
        public List<InventoryItemsClass> Items;
    }
}
