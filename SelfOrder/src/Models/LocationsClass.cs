/*
 * Plain holder for a delivery location with its minimum order, its delivery time and an AA value.
 */
namespace SelfOrder.Models
{
    public class LocationsClass
	{
        public int LocationID { get; set; }
        public string Location { get; set; }
        public decimal MinimumOrder { get; set; }
        public int DeliveryTime { get; set; }
        public int AA { get; set; }
    }
}
