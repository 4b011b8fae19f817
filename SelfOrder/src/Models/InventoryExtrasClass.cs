/*
 * Describes one extra option offered with an inventory item: its prices, per-catalog disabled
 * flags, quantity limits, selection rules and comments. Only Enabled, IsChecked and SelectedExtras
 * raise PropertyChanged so that bound controls refresh. The other members do not notify, so
 * changing them after binding leaves the view stale. RequiredName and CommentsVisibility are
 * recomputed from other properties on each read. An extra can also hold child extras in
 * AllExtrasAsJson and name entries in ExtraItemsNames.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Essentials;

namespace SelfOrder.Models
{
    public class InventoryExtrasClass : INotifyPropertyChanged
    {
        bool _isChecked;
        bool _isEnabled;
        /// <summary>
        /// This is a public field, not a property, and it starts at 0. Xamarin.Forms binding works
        /// only with properties, so it cannot be bound directly.
        /// </summary>
        public int specialOfferExtrasItemID = 0;

        public int InventoryItemID { get; set; }
        public int ExtrasItemID { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public int MainGroupItemID { get; set; }
        public string MainGroupItemName { get; set; }
        public decimal RetailPrice { get; set; }
        public bool RequiredField { get; set; }
        /// <summary>
        /// Computed on each read from RequiredField. It returns the localized required or
        /// non-required label from AppResources for the current UI culture.
        /// </summary>
        public string RequiredName { get
            {
                if (!this.RequiredField)
                    return Resources.AppResources.NonRequiredField;
                
                return Resources.AppResources.RequiredField;
            }
        }

        public bool MultipleSelection { get; set; }
        public bool IsIncluded { get; set; }
        public int DisabledByInventoryItemID { get; set; }
        public int MaxItemSelection { get; set; }
        public int DefaultPrice { get; set; }
        public int DefaultDisabledByCatalog { get; set; }
        public int TempDefaultPrice { get; set; }
        public int TempDefaultDisabledByCatalog { get; set; }

        public decimal Price { get; set; }
        public decimal Price2 { get; set; }
        public decimal Price3 { get; set; }
        public decimal Price4 { get; set; }
        public decimal Price5 { get; set; }
        public decimal Price6 { get; set; }
        /// <summary>
        /// Defaults to true, so an extra is active unless loaded data sets it to false.
        /// </summary>
        public bool Status { get; set; } = true;
        public bool DisabledByCatalog { get; set; }
        public bool DisabledByCatalog2 { get; set; }
        public bool DisabledByCatalog3 { get; set; }
        public bool DisabledByCatalog4 { get; set; }
        public bool DisabledByCatalog5 { get; set; }
        public bool DisabledByCatalog6 { get; set; }
        public decimal MinimumQuantity { get; set; }
        public decimal MaximumQuantity { get; set; }
        public decimal QuantityStep { get; set; }
        public int GroupID { get; set; }
        public string Comments { get; set; }
        public string ImageUrl { get; set; }
        public bool ImageVisibility { get; set; }
        public bool Enabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    OnPropertyChanged();
                }
            }
        }
        public bool HideComments { get; set; }
        /// <summary>
        /// False when Comments is the empty string or HideComments is set. A null Comments still
        /// yields true, because null does not equal "".
        /// </summary>
        public bool CommentsVisibility
        {
            get
            {
                if(Comments == "" || HideComments)
                    return false;

                return true;
                
            }
        }
        /// <summary>
        /// Like Enabled, the setter skips unchanged values, so assigning the same state twice
        /// raises no event.
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Starts as an empty string rather than null, so reads before any assignment never return
        /// null.
        /// </summary>
        private string _selectedExtras = "";
        public string SelectedExtras 
        {
            get
            {
                return _selectedExtras;
            }
            set
            {
                if (_selectedExtras != value)
                {
                    _selectedExtras = value;
                    OnPropertyChanged();
                }
            }
        }
        
        public bool DisabledByCatalogMain { get; set; }
        public List<ExtraItemsAsJson> ExtraItemsNames { get; set; }
        public List<InventoryExtrasClass> AllExtrasAsJson { get; set; }
        /// <summary>
        /// Public fields initialized to empty strings; as fields they never notify bound views.
        /// </summary>
        public string specialOfferExtras = "";
        public string specialOfferComments = "";
        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
