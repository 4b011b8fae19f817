/*
 * Menu item data, plus BodyGroupDto, which pairs a group title with its items through public
 * fields. ItemIsVisible starts as true and IsVisible as false.
 */
using System.Collections.Generic;

namespace SelfOrder.Models
{
    public class InventoryMenuClass
    {
        public int InventoryItemID { get; set; }
        public string Name { get; set; }
        public int MainGroupItemID { get; set; }
        public string MainGroupItemName { get; set; }
        public decimal RetailPrice { get; set; }
        public bool ItemIsVisible { get; set; } = true;
        public bool IsVisible { get; set; }
    }

	public class BodyGroupDto
	{
		public string Title;
		public List<InventoryMenuClass> Items;
	}
}
