/*
 * Defines an order line mapped for sqlite-net storage, plus two response shapes that carry an
 * order number and a delivery time. OrderClass keeps item, price, extras, customer and delivery
 * fields in one row, so the customer fields sit on every row. ExtrasAsString chooses the text
 * shown for a line's extras.
 */
using SQLite;
using System;

namespace SelfOrder.Models
{
    public class OrderClass
    {
        /// <summary>
        /// The auto-incremented primary key is stored in a column named _Id rather than id, so raw
        /// SQL must use the column name.
        /// </summary>
        [PrimaryKey, AutoIncrement, Column("_Id")]
        public int id { get; set; }
        public int InventoryItemID { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public decimal Quantity { get; set; }
        public decimal Price { get; set; }
        public decimal ExtrasPrice { get; set; }
        public decimal RealPrice { get; set; }
        public int MainGroupItemID { get; set; }
        public string MainGroupItemName { get; set; }
        public int FiscalMainGroupItemID { get; set; }
        public int FiscalMainGroupItemCode { get; set; }
        public string Comments { get; set; }
        public decimal VatValue { get; set; }
        public byte[] ImageAsByte { get; set; }
        public DateTime DeliveryDateTime { get; set; }
        public int Printed { get; set; }
        public int VatCodeID { get; set; }
        public string TransactionID { get; set; }
        public int Points { get; set; }
        public decimal DiscountPrice { get; set; }
        public decimal DiscountValue { get; set; }
        public int DefaultPrice { get; set; }
        public int DefaultDisabledByCatalog { get; set; }
        public int RetailDelivery { get; set; }
        public int DocumentType { get; set; }
        public int PaymentMethod { get; set; }
        public string MainItemComments { get; set; }
        /// <summary>
        /// Defaults to an empty string, so ExtrasAsString takes the comments branch until Extras is
        /// set. The next two properties default to "[]", the text of an empty JSON array.
        /// </summary>
        public string Extras { get; set; } = "";
        public string ExtraItemsNames { get; set; } = "[]";
        public string AllExtrasAsJson { get; set; } = "[]";
        public decimal SumPrice { get; set; }

        public string ExtrasAsString
        {
            get
            {
                // An empty Extras falls back to MainItemComments plus a trailing space: comments
                // "no salt" give "no salt ", and null comments give " ". A null Extras does not
                // equal "" and is returned as null.
                return Extras == "" ? MainItemComments + " " : Extras;
            }
        }

        public int StoreID { get; set; }
        public string CustomerName { get; set; }
        public string CustomerPhone { get; set; }
        public string CustomerAddress { get; set; }
        public string CustomerFloor { get; set; }
        public string CustomerLocation { get; set; }
        public string CustomerComments { get; set; }
        public string Guid { get; set; }
        public decimal MinimumQuantity { get; set; }
        public decimal MaximumQuantity { get; set; }
        public decimal QuantityStep { get; set; }
        public string QuantityFormat { get; set; }
    }

    /// <summary>
    /// Carries the same order number and delivery time as OrderResponseClass, plus a Status.
    /// </summary>
    public class OrderMobileResponseClass
    {
        public int OrderNumber { get; set; }
        public int Status { get; set; }
        public int DeliveryTime { get; set; }
    }

    public class OrderResponseClass
    {
        public int OrderNumber { get; set; }
        public int DeliveryTime { get; set; }
    }
}
