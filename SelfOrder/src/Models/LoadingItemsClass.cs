/*
 * Holds a single busy flag, which is true on construction.
 */
namespace SelfOrder.Models
{
	public class LoadingItemsClass
	{
		public bool IsBusy { get; set; } = true;
	}
}
