/*
 * Customer record stored through SQLite-net, with name, phone, address parts, location and a
 * default flag; each public property maps to a table column.
 */
using SQLite;

namespace SelfOrder.Models
{
    public class CustomerClass
    {
        /// <summary>
        /// The database generates the key on insert and stores it in a column named _Id.
        /// </summary>
        [AutoIncrement, PrimaryKey, Column("_Id")]
        public int id { get; set; }
        
        public string Name { get; set; }
        
        public string Phone { get; set; }
        
        public string Address { get; set; }
        
        public string Floor { get; set; }
        
        public string Location { get; set; }
        
        public int LocationID { get; set; }
        
        public string Comments { get; set; }
        
        public string AddressStreet { get; set; }
        
        public string AddressNumber { get; set; }

        public bool IsDefault { get; set; }

    }
}
