/*
 * Menu item data with computed properties that the UI reads. They decide whether to show the price
 * and comments, which image URL and placeholder to load, the price text, and a grayscale
 * transformation for inactive items. Each computed value is re-evaluated on every read, and none
 * of them raises change notifications.
 */
using System;
using System.Collections.Generic;
using FFImageLoading.Transformations;

namespace SelfOrder.Models
{
    public class InventoryItemsClass
    {
        public int InventoryItemID { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public int MainGroupItemID { get; set; }
        public string MainGroupItemName { get; set; }
        public decimal RetailPrice { get; set; }
        public string Comments { get; set; }
        public bool Weight { get; set; }
        public decimal VatValue { get; set; }
        public int FiscalMainGroupItemID { get; set; }
        public int FiscalMainGroupItemCode { get; set; }
        public bool ImageVisibility { get; set; }
        public string ImageUrl { get; set; }
        public int VatCodeID { get; set; }
        public int Points { get; set; }
        public bool Status { get; set; }
        public bool SpecialOffer { get; set; }
        public decimal StartingPrice { get; set; }
        public decimal MinimumQuantity { get; set; }
        public decimal MaximumQuantity { get; set; }
        public decimal QuantityStep { get; set; }
        /// <summary>
        /// Shown when either price is nonzero. With StartingPrice 0 and RetailPrice 0, the price is
        /// hidden.
        /// </summary>
        public bool RetailPriceVisibility
        {
            get
            {
                if (StartingPrice != 0 || RetailPrice != 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        public bool CommentsVisibility
        {
            get
            {
                // Only an empty string hides comments; a null Comments compares unequal to "" and
                // shows them.
                if (Comments == "")
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
        public string FinalImageUrl
        {
            get
            {
                // With images turned off, both the URL and the placeholder become null, so nothing
                // is loaded.
                if(ImageVisibility == false)
                    return null;

                return ImageUrl;
            }
        }
        public string ImageLoadingPlaceholder
        {
            get
            {
                if (ImageVisibility == false)
                    return null;

                return "NoImage.jpg";
            }
        }
        public string RetailPriceAsString
        {
            get
            {
                // StartingPrice takes precedence over RetailPrice: a StartingPrice of 3.5 gives
                // the StartingPriceFrom text followed by 3.50€. The format uses the current
                // culture, so the decimal separator may be a comma.
                if (StartingPrice != 0)
                {
                    return Resources.AppResources.StartingPriceFrom + String.Format("{0:0.00}€", StartingPrice);
                }
                else
                {
                    return String.Format("{0:0.00}€", RetailPrice);
                }
            }
        }
        public List<FFImageLoading.Work.ITransformation> ImageTransformation
        {
            get
            {
                // Active items get no transformation. Inactive ones get a new list holding a
                // grayscale filter on every read.
                if (Status == true)
                    return null;
                else
                    return new List<FFImageLoading.Work.ITransformation>() { new GrayscaleTransformation() };
                

            }
        }
    }
}
