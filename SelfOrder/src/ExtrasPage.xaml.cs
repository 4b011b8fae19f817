/*
 * Shows one inventory item with its extras so the user can pick extras and a quantity, or edit an
 * order that already exists. The constructor fills the header from the item and takes the quantity
 * rules from the order when one is given, otherwise from the item. It also copies the item's
 * extras into a flat list and binds one row per extras group to the list view. The quantity label
 * is the state the handlers share: plus and minus write it, and SumPriceLabel parses it back to
 * price the item. ChangeDefaultPrice changes which price and catalog columns the copied extras
 * use, and the back handlers undo sub-extra choices in the caller's list.
 */
using DevExpress.XamarinForms.Navigation;
using FFImageLoading;
using Newtonsoft.Json;
using Plugin.Media;
using SelfOrder.Models;
using SelfOrder.Objects;
using SelfOrder.Resources;
using Syncfusion.ListView.XForms;
using Syncfusion.SfListView.XForms.PlatformConfiguration.iOSSpecific;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TouchEffect.EventArgs;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

namespace SelfOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExtrasPage : ContentPage
    {
        #region CANCELLATION TOKEN
        CancellationTokenSource source = new CancellationTokenSource();
        #endregion
        #region VARIABLES
        const string withoutPrefix = "Χωρίς ";
        const int withoutQuantity = 0;
        /// <summary>
        /// Used both to show the quantity and, through the label text, as the form SumPriceLabel
        /// and the plus/minus handlers parse back. "{0:0.0#}" is for weighted items and "{0:0}" for
        /// the rest.
        /// </summary>
        string quantityFormat = "";
        bool isAlreadyRun;
        public int orderID;
        /// <summary>
        /// Index (0 to 5) of the price column currently copied into each extra's RetailPrice.
        /// </summary>
        public int defaultPrice;
        /// <summary>
        /// Index (0 to 5) of the catalog-disabled column currently copied into each extra's
        /// DisabledByCatalogMain.
        /// </summary>
        public int defaultDisabledByCatalog;
        byte[] imageAsByte;
        /// <summary>
        /// Set by the back button's tap handler so that a second tap is ignored until OnAppearing
        /// or the drawer's back press clears it.
        /// </summary>
        bool eventIsRaised;
        public bool isSubExtra;
        public bool isSpecialOffer;
        public int previousExtrasItemID;
        double headerDrawerHeight;
        double footerDrawerHeight;
        public int statusBarHeight;
        /// <summary>
        /// A value of 0 in any of these three means not set, and the plus/minus handlers fall back
        /// to their own defaults.
        /// </summary>
        decimal minimumQuantity;
        decimal maximumQuantity;
        decimal quantityStep;
        public bool openSpecialOfferDialog;
        #endregion
        #region CLASSES
        InventoryItemsClass mainItem;
        /// <summary>
        /// Read by SelectedGroupSwitches, where null means no group has been saved.
        /// </summary>
        InventoryExtrasClass extrasSelectedGroup;
        StoresClass storeInfo;
        /// <summary>
        /// Holds this item's extras only, as new objects, so checking and repricing them leaves the
        /// list passed to the constructor untouched.
        /// </summary>
        List<InventoryExtrasClass> extrasOriginalList;
        /// <summary>
        /// Holds one row per MainGroupItemID, bound to listviewExtras. These rows are separate
        /// objects from the ones in extrasOriginalList.
        /// </summary>
        ObservableCollection<InventoryExtrasClass> extrasGroupList;
        ObservableCollection<InventoryExtrasClass> selectedExtrasList;
        #endregion
        #region SUBEXTRA
        /// <summary>
        /// These are the caller's own objects and are not copied, so the back handlers' changes to
        /// them are visible after this page is popped.
        /// </summary>
        InventoryExtrasClass subExtrasSelectedGroup;
        List<InventoryExtrasClass> subExtrasOriginalList;
        #endregion
        public ExtrasPage(InventoryItemsClass mainItem, List<InventoryExtrasClass> extras, StoresClass storeInfo, bool isSubExtra, InventoryExtrasClass subExtrasSelectedGroup, List<InventoryExtrasClass> subExtrasOriginalList, OrderClass order = null)
        {
            InitializeComponent();
            #region STATUS BAR HEIGHT
            statusBarHeight = DependencyService.Get<IStatusBar>().GetHeight();
            btnBack.Margin = new Thickness(0, statusBarHeight, 0, 0);
            #endregion
            #region MAIN IMAGE
            // The picture takes a third of the current main page's height.
            double imageHeight = Xamarin.Forms.Application.Current.MainPage.Height / 3.0;
            mainImage.HeightRequest = imageHeight;
            mainImage.Source = mainItem.ImageUrl;
            mainImage.IsVisible = mainItem.ImageVisibility;
            if (mainItem.ImageVisibility == false)
            {
                // Without a picture, the item info moves down below the back button and status
                // bar.
                layoutItemInfo.Margin = new Thickness(20, 60 + statusBarHeight, 20, 5);
            }
            lblInfo.IsVisible = mainItem.Comments == "" ? false : true;
            lblTitle.Text = mainItem.Name;
            lblInfo.Text = mainItem.Comments;
            lblPrice.IsVisible = mainItem.RetailPrice == 0 ? false : true;
            lblPrice.Text = string.Format("{0:0.00}", mainItem.RetailPrice) + "€";
            #endregion
            this.mainItem = mainItem;
            this.storeInfo = storeInfo;
            this.isSubExtra = isSubExtra;
            this.subExtrasSelectedGroup = subExtrasSelectedGroup;
            this.subExtrasOriginalList = subExtrasOriginalList;

            #region UPDATE ORDER
            decimal quantity = 1m;
            isSpecialOffer = mainItem.SpecialOffer;
            if (order != null)
            {
                orderID = order.id;
                lblComments.Text = order.Comments;
                quantity = order.Quantity;
                if (order.ImageAsByte != null)
                {
                    imageAsByte = order.ImageAsByte;
                }
                lblAddNewItem.Text = AppResources.Update;
                defaultPrice = order.DefaultPrice;
                defaultDisabledByCatalog = order.DefaultDisabledByCatalog;
                minimumQuantity = order.MinimumQuantity;
                maximumQuantity = order.MaximumQuantity;
                this.quantityStep = order.QuantityStep;
                quantityFormat = order.QuantityFormat;
            }
            else
            {
                // Values that are not positive become 0, meaning unset. Weighted items, and items
                // with a minimum, start at quantity 0 so the first plus jumps to the minimum.
                minimumQuantity = mainItem.MinimumQuantity > 0 ? mainItem.MinimumQuantity : 0.0m;
                maximumQuantity = mainItem.MaximumQuantity > 0 ? mainItem.MaximumQuantity : 0.0m;
                quantityStep = mainItem.QuantityStep > 0 ? mainItem.QuantityStep : 0.0m;
                quantityFormat = mainItem.Weight == true ? "{0:0.0#}" : "{0:0}";
                quantity = mainItem.Weight == true || minimumQuantity > 0 ? 0m : quantity;
            }
            #endregion

            #region SUB EXTRA
            if (subExtrasSelectedGroup != null)
            {
                // FirstOrDefault can return null when no extra in the group is checked. The next
                // line reads selectedSubItem without a null check, so the caller has to supply a group with
                // one checked extra.
                var selectedSubItem = subExtrasOriginalList.Where(x => x.MainGroupItemID == subExtrasSelectedGroup.MainGroupItemID && x.IsChecked).FirstOrDefault();
                if (selectedSubItem.ExtrasItemID == subExtrasSelectedGroup.specialOfferExtrasItemID)
                {
                    lblComments.Text = selectedSubItem.specialOfferComments;
                }
            }
            #endregion

            // The JSON round trip creates fresh InventoryExtrasClass objects from the filtered
            // extras.
            this.extrasOriginalList = JsonConvert.DeserializeObject<List<InventoryExtrasClass>>(JsonConvert.SerializeObject(extras.Where(x => x.InventoryItemID == mainItem.InventoryItemID)));

            // Keeps the first extra of each MainGroupItemID as that group's row. For example,
            // extras in groups 7, 7 and 9 give two rows.
            var extrasGroups = JsonConvert.DeserializeObject<List<InventoryExtrasClass>>(JsonConvert.SerializeObject(extras.Where(x => x.InventoryItemID == mainItem.InventoryItemID).GroupBy(x=> x.MainGroupItemID).Select(x => x.First()).ToList()));
            this.extrasGroupList = new ObservableCollection<InventoryExtrasClass>(extrasGroups);

            #region SPECIAL OFFERS
            if (isSpecialOffer && !isSubExtra)
            {
                // ToList forces the deferred Select to run. Its only purpose is the side effect on
                // each element, and without ToList no GroupID would change.
                extrasGroupList.Select(c => { c.GroupID = 0; return c; }).ToList();
                extrasOriginalList.Select(c => { c.GroupID = 0; c.HideComments = true; return c; }).ToList();
                lblAddNewItem.Text = AppResources.AddToCart;
            }
            #endregion
            listviewExtras.ItemsSource = extrasGroupList;
            // The label must hold the quantity before SumPriceLabel runs at the end of the
            // constructor, because that method parses this text.
            lblQuantity.Text = string.Format(quantityFormat, quantity);
            if (isSpecialOffer==true)
            {
                if (isSubExtra == false)
                {
                    frameComments.IsVisible = false;
                }
                // A special offer has no quantity bar. The add button fills the freed space, and
                // the comments frame stays only on sub-extra pages.
                stackLayoutBottomMenu.IsVisible = false;
                frameAddNewItem.VerticalOptions = LayoutOptions.FillAndExpand;
                frameAddNewItem.HorizontalOptions = LayoutOptions.FillAndExpand;
            }
            if (storeInfo.MenuNavigation)
            {
                listviewExtras.Margin = 0;
                bottomActionBar.IsVisible = false;
            }
            listviewSelectedExtras.On<iOS>().SetBounces(false);
         
            SumPriceLabel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Skips the first appearance, because the constructor has already applied the margin.
            // Later appearances read the status bar height again.
            if (!isAlreadyRun)
            {
                isAlreadyRun = true;
            }
            else
            {
                #region STATUS BAR HEIGHT
                int height = DependencyService.Get<IStatusBar>().GetHeight();
                if (mainItem.ImageVisibility == false)
                {
                    layoutItemInfo.Margin = new Thickness(20, 60 + height, 20, 5);
                }
                #endregion
            }
            SaveItemInOriginalList("");
            // Re-enables the back button's tap handler after returning from another page.
            eventIsRaised = false;
        }

        #region ON BACK BUTTON PRESSED
        protected override bool OnBackButtonPressed()
        {
            // When the drawer is open, the press only closes it and is reported as handled, so the
            // page stays.
            if (drawerView.IsDrawerOpened)
            {
                drawerView.IsDrawerOpened = false;
                eventIsRaised = false;
                return true;
            }
            if (isSubExtra)
            {
                // Puts back the special offer's saved choice: the group text, and a check only on
                // the extra whose ID equals specialOfferExtrasItemID.
                subExtrasSelectedGroup.SelectedExtras = subExtrasSelectedGroup.specialOfferExtras;
                subExtrasOriginalList.Where(x => x.MainGroupItemID == subExtrasSelectedGroup.MainGroupItemID).Select(c => { c.IsChecked = c.ExtrasItemID == subExtrasSelectedGroup.specialOfferExtrasItemID ? true : false; return c; }).ToList();
            }
            return base.OnBackButtonPressed();
        }
        #endregion

        #region BACK BUTTON EVENT
        async void BackButton_Event(VisualElement sender, TouchCompletedEventArgs args)
        {
            if (eventIsRaised)
            {
                return;
            }
            eventIsRaised = true;
            if (isSubExtra)
            {
                subExtrasSelectedGroup.SelectedExtras = subExtrasSelectedGroup.specialOfferExtras;
                subExtrasOriginalList.Where(x => x.MainGroupItemID == subExtrasSelectedGroup.MainGroupItemID).Select(c => { c.IsChecked = c.ExtrasItemID == subExtrasSelectedGroup.specialOfferExtrasItemID ? true : false; return c; }).ToList();
            }
            // Waits 100 ms, then pops. The eventIsRaised guard above blocks repeated taps during
            // this wait.
            await Task.Delay(100);
            await Navigation.PopAsync();
        }
        #endregion
        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Switches between a two-line truncated view and a four-line wrapped view. Any other
            // starting mode or line count goes to the truncated, two-line state first.
            lblInfo.LineBreakMode = lblInfo.LineBreakMode == LineBreakMode.TailTruncation ? LineBreakMode.WordWrap : LineBreakMode.TailTruncation;
            lblInfo.MaxLines = lblInfo.MaxLines == 2 ? 4 : 2;
        }
        void ChangeDefaultPrice(int comparingDefaultPrice, int comparingDefaultDisableByCatalog)
        {

            // A positive index switches to another price column. Every choice outside a group that
            // switches columns carries 0 too, so 0 goes back to the first column only from such a group.
            if (comparingDefaultPrice > 0 || SelectedGroupSwitches(x => x.DefaultPrice))
            {
                // Only a change of column rewrites prices. Each extra's RetailPrice is taken from
                // Price, Price2 and so on up to Price6, chosen by index 0 to 5.
                if (defaultPrice != comparingDefaultPrice)
                {
                    decimal price = 0;
                    foreach (var item in extrasOriginalList)
                    {
                        switch (comparingDefaultPrice)
                        {
                            case 0:
                                price = item.Price;
                                break;
                            case 1:
                                price = item.Price2;
                                break;
                            case 2:
                                price = item.Price3;
                                break;
                            case 3:
                                price = item.Price4;
                                break;
                            case 4:
                                price = item.Price5;
                                break;
                            case 5:
                                price = item.Price6;
                                break;
                        }
                        item.RetailPrice = price;
                    }
                    defaultPrice = comparingDefaultPrice;
                }
            }

            if (comparingDefaultDisableByCatalog > 0 || SelectedGroupSwitches(x => x.DefaultDisabledByCatalog))
            {
                // For each extra, copies the flag for the chosen column (0 to 5) into
                // DisabledByCatalogMain.
                if (defaultDisabledByCatalog != comparingDefaultDisableByCatalog)
                {
                    bool disabledByCatalog = false;
                    foreach (var extraItem in extrasOriginalList)
                    {
                        switch (comparingDefaultDisableByCatalog)
                        {
                            case 0:
                                disabledByCatalog = extraItem.DisabledByCatalog;
                                break;
                            case 1:
                                disabledByCatalog = extraItem.DisabledByCatalog2;
                                break;
                            case 2:
                                disabledByCatalog = extraItem.DisabledByCatalog3;
                                break;
                            case 3:
                                disabledByCatalog = extraItem.DisabledByCatalog4;
                                break;
                            case 4:
                                disabledByCatalog = extraItem.DisabledByCatalog5;
                                break;
                            case 5:
                                disabledByCatalog = extraItem.DisabledByCatalog6;
                                break;
                        }
                        extraItem.DisabledByCatalogMain = disabledByCatalog;
                        if (disabledByCatalog)
                        {
                            // An extra differs from its default when it is checked but not
                            // included, or included but unchecked. If it becomes disabled, it is
                            // reset: its group row's text and its own text are cleared, and
                            // IsChecked goes back to IsIncluded.
                            if ((extraItem.IsChecked == true && extraItem.IsIncluded == false) || (extraItem.IsChecked == false && extraItem.IsIncluded == true))
                            {
                                var groupRow = extrasGroupList.Where(x => x.MainGroupItemID == extraItem.MainGroupItemID).FirstOrDefault();
                                if (groupRow != null)
                                {
                                    groupRow.SelectedExtras = "";
                                }
                                extraItem.SelectedExtras = "";
                                extraItem.IsChecked = extraItem.IsIncluded == true ? true : false;
                            }
                        }

                    }
                    defaultDisabledByCatalog = comparingDefaultDisableByCatalog;
                }
            }


        }
        // True when a choice of the saved group sets the given index, so its other choices set index 0.
        bool SelectedGroupSwitches(Func<InventoryExtrasClass, int> index)
        {
            // Scans only the extras that share the saved group's MainGroupItemID.
            return extrasSelectedGroup != null && extrasOriginalList.Any(x => x.MainGroupItemID == extrasSelectedGroup.MainGroupItemID && index(x) > 0);
        }
        void SumPriceLabel()
        {
            // Keeps only the extras that differ from their default: added ones (checked, not
            // included) and removed ones (included, unchecked).
            List<InventoryExtrasClass> extrasList = extrasOriginalList.Where(x => x.InventoryItemID == mainItem.InventoryItemID && (x.IsChecked == true && x.IsIncluded == false || x.IsChecked == false && x.IsIncluded == true)).ToList();
            // Price equals quantity times the sum of three parts: those extras' RetailPrice,
            // CalculateExtrasPrices for them, and the item's own RetailPrice. For example,
            // quantity 2, extras at 0.50 and 1.00, an extra charge of 0 and a base of 5.00 give 2
            // × 6.50 = 13.00.
            decimal price = Convert.ToDecimal(lblQuantity.Text) * (extrasList.Sum(x => x.RetailPrice) + CalculateExtrasPrices(extrasList) + mainItem.RetailPrice);
            lblPrice.Text = string.Format("{0:0.00}", price) + "€";
            // A total of zero hides the price label.
            lblPrice.IsVisible = price == 0 ? false : true;
        }
        async void Plus_Event(VisualElement sender, TouchCompletedEventArgs args)
        {
            decimal lblQuantityValue = Convert.ToDecimal(lblQuantity.Text);
            decimal step = quantityStep > 0 ? quantityStep : 1.0m;
            decimal max = maximumQuantity > 0 ? maximumQuantity : 100;
            // From zero with a minimum set, the first press jumps straight to the minimum. For
            // example, with minimum 0.5 and step 0.25, presses go 0 → 0.5 → 0.75.
            if (lblQuantityValue == 0 && minimumQuantity > 0)
            {
                step = minimumQuantity;
            }
            // A step that would pass the maximum is not taken. For example, with max 1.0 and step
            // 0.3, 0.9 stays 0.9. With no maximum set, the limit is 100.
            if (lblQuantityValue + step <= max)
            {
                lblQuantity.Text = string.Format(quantityFormat, lblQuantityValue + step);
                SumPriceLabel();
                // Pulses the label only when the quantity actually changed.
                await lblQuantity.ScaleTo(1.1, 50);
                await lblQuantity.ScaleTo(1, 50);
            }
        }

        async void Minus_Event(VisualElement sender, TouchCompletedEventArgs args)
        {
            decimal lblQuantityValue = Convert.ToDecimal(lblQuantity.Text);
            decimal step = quantityStep > 0 ? quantityStep : 1m;
            // For example, with step 0.25 and no minimum, the floor is 0.25, so 0.5 drops to 0.25
            // and then stays. With minimum 2 and step 1, 3 drops to 2 and stops there.
            decimal min = minimumQuantity > 0 ? minimumQuantity : Math.Min(1, step);
            // The minimum defaults to 1 when none is set, or to a smaller step, the least that
            // plus reaches from zero. A quantity that started at zero cannot be decreased.
            if (lblQuantityValue > min)
            {
                // The new text is parsed again by SumPriceLabel, so the total follows the
                // decreased quantity.
                lblQuantity.Text = string.Format(quantityFormat, lblQuantityValue - step);
                SumPriceLabel();
                await lblQuantity.ScaleTo(1.1, 50);
                await lblQuantity.ScaleTo(1, 50);
            }
        }
    }
}
