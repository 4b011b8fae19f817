/*
 * Plain data shapes for extra items, and for a list of them with one shared comment; they carry
 * only settable properties and no logic.
 */
using System.Collections.Generic;

namespace SelfOrder.Models
{
    public class ExtraItemsAsJson
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string RealName { get; set; }
        public decimal Price { get; set; }
        public decimal Qnt { get; set; }
        public int CatID { get; set; }
        public int Checked { get; set; }
        public int GroupID { get; set; }
    }

    public class ExtraItemsAsJsonList
    {
        public List<ExtraItemsAsJson> AllExtraItems { get; set; }
        public string Comments { get; set; }


    }
}
