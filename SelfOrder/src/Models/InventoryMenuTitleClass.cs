/*
 * A titled list of InventoryMenuClass: one constructor starts it empty, and the other copies the
 * given items into it.
 */
using System.Collections.Generic;

namespace SelfOrder.Models
{
	public class InventoryMenuTitleClass : List<InventoryMenuClass>
	{
		public string Title { get; set; }

		public InventoryMenuTitleClass(string title)
		{
			Title = title;
		}

        public InventoryMenuTitleClass(string title, IEnumerable<InventoryMenuClass> items) : base(items)
        {
            Title = title;
        }
    }
}
