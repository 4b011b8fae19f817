/*
 * A titled list of InventoryItemsClass that copies the given items into itself; a null items list
 * throws.
 */
using System.Collections.Generic;

namespace SelfOrder.Models
{
    public class InventoryItemsTitleClass : List<InventoryItemsClass>
    {
        public string Title { get; set; }

        public InventoryItemsTitleClass(string title, List<InventoryItemsClass> items) : base(items)
        {
            Title = title;
        }
    }
}
