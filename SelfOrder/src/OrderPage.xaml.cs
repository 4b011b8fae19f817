/*
 * Drives the basket and checkout screen of a self-order app: it lists the order lines kept in the
 * local database, totals them and collects the customer, payment method, delivery or take-away
 * mode and a delivery date and time. The constructor and each later OnAppearing refresh customer,
 * zone limits and basket through RunInEachAppearing, and the first appearing fetches the store's
 * weekly schedule used to fill the time picker. Picking a time is a three-step chain: tapping the
 * date label focuses datePicker, a DateRange message from it checks the date and opens timePicker,
 * and the OK button checks the final time. A shared isBusy flag blocks repeated taps while
 * navigation or delays are pending, and OnAppearing clears it when the page shows again. A card
 * checkout shown in webView ends in webView_Navigating, which reads the result URL's query and
 * either finishes the order or cancels and reports the error.
 */
using DevExpress.XamarinForms.Editors;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Plugin.InputKit.Shared.Controls;
using SelfOrder.Helpers;
using SelfOrder.Models;
using Syncfusion.SfPicker.XForms;
using TouchEffect.EventArgs;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelfOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderPage : ContentPage
    {
        /// <summary>
        /// Token passed to the schedule request in OnAppearing.
        /// </summary>
        CancellationTokenSource source = new CancellationTokenSource();
        int paymentMethod = (int)PaymentMethods.Metrita; // Cash = 1, Card = 2
        int documentType = 1;
        int retailDelivery = (int)TableType.Delivery; // Delivery = 8, TakeAway = 7
        /// <summary>
        /// Holds the default customer's location text while it lies outside every store zone;
        /// OnAppearing shows a warning while it is non-empty.
        /// </summary>
        string address = string.Empty;
        string selectDateText = SelfOrder.Resources.AppResources.DeliveryDateTimeEmpty;

        bool isBusy;
        bool isAlreadyRun = false;
        bool cancelNavigation = false;
        int customerID = 0;
        int locationID = 0;
        List<ItemsGroupDto> itemsList;
        StoresClass storeInfo;
        /// <summary>
        /// Starts empty so the pickers get empty schedule lists if the fetch in OnAppearing has not
        /// finished or fails.
        /// </summary>
        List<ScheduleClass> mScheduleItems = new List<ScheduleClass>();
        ObservableCollection<OrderClass> orderItems;

        DateTime date;
        TimeSpan time;

        public OrderPage(List<ItemsGroupDto> itemsList, StoresClass storeInfo)
        {
            InitializeComponent();
            listviewOrder.ItemTemplate = CreateOrderItemTemplate();
            // Pushes the back button and header title below the status bar.
            int StatusBarHeight = DependencyService.Get<Objects.IStatusBar>().GetHeight();
            btnBack.Margin = new Thickness(0, StatusBarHeight, 0, 0);
            lblHeaderTitle.Margin = new Thickness(0, StatusBarHeight, 40, 0); 

            this.itemsList = itemsList;
            this.storeInfo = storeInfo;

            // The original total and discount percentage are shown only when the store has a
            // positive discount.
            if (this.storeInfo.DiscountValue > 0)
            {
                lblTotal.IsVisible = true;
                lblDiscountValue.IsVisible = true;
            }
           
            InitDateTimePickers();

            // Handles DateRange messages sent by datePicker; any rejected date shows a warning and
            // leaves date and the time picker untouched.
            MessagingCenter.Subscribe<Object>(this, "DateRange", async e => {
                int dayOfTheWeek = (int)datePicker.Date.DayOfWeek;
                // Every date from 21 to 31 December is refused for both modes.
                if (datePicker.Date.Month == 12)
                {
                    if (datePicker.Date.Day >= 21)
                    {
                        if(datePicker.Date.Day <= 31)
                        {
                            await DisplayAlert(SelfOrder.Resources.AppResources.Warning, "Οι προπαραγγελίες Delivery και TakeAway δεν είναι αποδεκτές για το διάστημα, 21/12 εως 31/12." , SelfOrder.Resources.AppResources.OK);
                            return;
                        }
                    }
                }

                // Saturday is refused only for delivery, so switching mode can change whether a
                // date passes; DrawerRetailDeliveryMethod_Event resets the chosen date for that
                // reason.
                if (dayOfTheWeek == (int)DayOfWeek.Saturday)
                {
                    if (retailDelivery == (int)TableType.Delivery)
                    {
                        await DisplayAlert(SelfOrder.Resources.AppResources.Warning, "Το κατάστημά μας δεν εξυπηρετεί παραγγελίες Delivery το Σάββατο", SelfOrder.Resources.AppResources.OK);
                        return;
                    }
                }
                if (dayOfTheWeek == (int)DayOfWeek.Sunday)
                {
                    await DisplayAlert(SelfOrder.Resources.AppResources.Warning, SelfOrder.Resources.AppResources.DateTimeRange, SelfOrder.Resources.AppResources.OK);
                    return;
                }

                date = datePicker.Date;
                timePicker.IsOpen = true;
                // Hours are built from the schedule entries for the chosen weekday only; -1 is the
                // hour argument before any hour is picked, while timePicker_SelectionChanged
                // passes the real hour later.
                timePicker.ItemsSource = new DateTimeHelper().GetHours(mScheduleItems.Where(x => x.DayOfWeek == dayOfTheWeek).ToList(), -1);
            }, datePicker);
            // Runs here because the first OnAppearing only loads schedules and skips this refresh.
            RunInEachAppearing();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Schedules are loaded once; later appearings, such as after returning from
            // CustomerPage or ExtrasPage, refresh customer and basket instead.
            if (isAlreadyRun == false)
            {
                isAlreadyRun = true;
                var schedules = await WebApiHelper.GetSchedules(source.Token, storeInfo.StoreID);
                if (schedules.Item1)
                    mScheduleItems = schedules.Item2;
            }
            else
            {
                RunInEachAppearing();
            }
            // Clears the busy flag left set by handlers that navigated away from this page.
            isBusy = false;

            if (!string.IsNullOrWhiteSpace(address))
            {
                await DisplayAlert(SelfOrder.Resources.AppResources.Warning, SelfOrder.Resources.AppResources.ChoosenAddressIsOutOfBounds1 + address + SelfOrder.Resources.AppResources.ChoosenAddressIsOutOfBounds2, SelfOrder.Resources.AppResources.OK);
            }
        }

        private void RunInEachAppearing()
        {
            if(lblSelectDateTime.Text == selectDateText)
            {
                lblSelectDateTime.TextColor = Color.DarkRed;
            }

            // Zone limits are reset on the shared storeInfo so a customer without a matching zone
            // gets no minimum order or delivery time.
            storeInfo.MinimumOrder = 0;
            storeInfo.DeliveryTime = 0;
            // Reads the choice saved by DrawerPaymentMethod_Event, defaulting to Metrita.
            paymentMethod = Preferences.Get("PaymentMethod", (int)PaymentMethods.Metrita);
            lblPaymentMethod.Text = paymentMethod == (int)PaymentMethods.Metrita ? SelfOrder.Resources.AppResources.Cash : paymentMethod == (int)PaymentMethods.Karta ? SelfOrder.Resources.AppResources.Card : "";
            PaymentMethodImage.Source = paymentMethod == (int)PaymentMethods.Metrita ? "imgCash.svg" : "imgCard.svg";

            var customer = DatabaseHelper.db().Table<CustomerClass>().Where(x => x.IsDefault == true).FirstOrDefault();
            if (customer != null)
            {
                customerID = customer.id;
                lblCustomerName.TextColor = Color.Black;
                lblCustomerName.Text = customer.Name;
                lblCustomerAddress.Text = customer.Address;

                // Store locations arrive as a JSON list; the first one whose LocationID equals the
                // customer's decides the minimum order and delivery time.
                var zone = JsonConvert.DeserializeObject<List<LocationsClass>>(storeInfo.Locations).Where(x => x.LocationID == customer.LocationID).FirstOrDefault();
                if (zone != null)
                {
                    address = "";
                    storeInfo.MinimumOrder = zone.MinimumOrder;
                    storeInfo.DeliveryTime = zone.DeliveryTime;
                    locationID = zone.LocationID;
                    btnSendOrder.Text = SelfOrder.Resources.AppResources.SendOrder;
                }
                else
                {
                    // The send button gets the out-of-bounds text, which CalculateTotal leaves as
                    // it is, so the order cannot show the send label until a customer inside a
                    // zone is chosen.
                    address = customer.Location;
                    btnSendOrder.Text = SelfOrder.Resources.AppResources.AddressOutOfBounds;
                }
            }
            else
            {
                // With no default customer, address and the button text keep whatever they held
                // before.
                lblCustomerName.TextColor = Color.DarkRed;
                lblCustomerName.Text = SelfOrder.Resources.AppResources.CustomerRegister;
                lblCustomerAddress.Text = "";
            }

            // The basket is rebuilt from the local table each time, so edits made on ExtrasPage
            // show up on return.
            orderItems = new ObservableCollection<OrderClass>(DatabaseHelper.db().Table<OrderClass>().ToList());
            listviewOrder.ItemsSource = orderItems;
            CalculateTotal();
        }

        #region INIT

        void InitDateTimePickers()
        {
            date = System.DateTime.Now.AddDays(0);
            // Only today or later can be chosen.
            datePicker.MinimumDate = System.DateTime.Now.AddDays(0);
            // The starting time is the current hour, zero minutes and one second.
            time = new TimeSpan(System.DateTime.Now.Hour, 0, 1);
            lblSelectDateTime.Text = selectDateText;

            var columns = new ObservableCollection<string>();
            columns.Add("Ώρα");
            columns.Add("Λεπτά");
            timePicker.HeaderText = "Επιλογή ώρας";
            // Column headers for the hour and minute columns of the time picker.
            timePicker.ColumnHeaderText = columns;
        }

        #endregion

        #region LISTVIEWITEM

        async void CollectionViewOrdersTap_Event(object sender, EventArgs e)
        {
            if (isBusy)
                return;
            isBusy = true;
            // The short delay lets the tap finish before the edit page opens; isBusy stays set
            // until this page appears again.
            await Task.Delay(100);

            var selectedItem = (sender as SwipeView).BindingContext as OrderClass;
            EditItem_Event(selectedItem);
        }
        
        async void SwipeEdit_Event(object sender, EventArgs e)
        {
            if (isBusy)
                return;
            isBusy = true;
            await Task.Delay(300);

            var selectedItem = (sender as SwipeItemView).BindingContext as OrderClass;
            EditItem_Event(selectedItem);
        }

        async void EditItem_Event(OrderClass item)
        {
            // If the line's item no longer exists in itemsList, no page opens.
            var selectedItem = GetSelectedItemInfo(item.InventoryItemID);
            if (selectedItem != null)
            {
                // The line's saved extras are restored so ExtrasPage opens with the earlier
                // choices and the existing order line.
                var extrasSelected = JsonConvert.DeserializeObject<List<InventoryExtrasClass>>(item.AllExtrasAsJson);
                await Navigation.PushAsync(new ExtrasPage(selectedItem, extrasSelected, storeInfo, false, null, null, item));
            }
        }

        async void Delete_Event(object sender, EventArgs e)
        {
            if (isBusy)
                return;
            isBusy = true;
            await Task.Delay(300);

            var selectedItem = (sender as SwipeItemView).BindingContext as OrderClass;
            // Removes the row by its _id from the local table and then from the bound collection,
            // so the list and database stay in step.
            DatabaseHelper.db().Query<OrderClass>("Delete from OrderClass where _id=?", selectedItem.id);
            orderItems.Remove(selectedItem);
            if (orderItems.Count == 0)
            {
                // An empty basket closes the page.
                await Navigation.PopAsync();
            }
            else
            {
                CalculateTotal();
                isBusy = false;
            }
        }

        #endregion

        #region EVENTS

        async void SelectDateTime_Event(VisualElement sender, TouchCompletedEventArgs args)
        {
            if (isBusy)
                return;
            isBusy = true;
            await Task.Delay(10);
            // Starts the picker on the last accepted or default date; the DateRange subscription
            // continues the flow.
            datePicker.Date = date;
            datePicker.Focus();
            isBusy = false;
        }

        async void SelectCustomer_Event(VisualElement sender, TouchCompletedEventArgs args)
        {
            if (isBusy)
                return;
            isBusy = true;
            await Task.Delay(100);
            // Passes the current customer and zone so the customer page can start from them.
            await Navigation.PushAsync(new CustomerPage(customerID, storeInfo, locationID));
        }

        async void PaymentMethod_Event(VisualElement sender, TouchCompletedEventArgs args)
        {
            await Task.Delay(100);
            // One drawer serves both choices: this shows the payment panel and hides the delivery
            // panel, and SelectRetailDelivery_Event does the reverse.
            stlPaymentMethod.IsVisible = true;
            stlRetailDelivery.IsVisible = false;
            lblHeader.Text = SelfOrder.Resources.AppResources.PaymentMethod;
            rdbCash.IsChecked = paymentMethod == (int)PaymentMethods.Metrita ? true : false;
            rdbCard.IsChecked = paymentMethod == (int)PaymentMethods.Karta ? true : false;
            drawerView.IsDrawerOpened = true;
        }

        async void SelectRetailDelivery_Event(VisualElement sender, TouchCompletedEventArgs args)
        {
            await Task.Delay(100);
            stlPaymentMethod.IsVisible = false;
            stlRetailDelivery.IsVisible = true;
            lblHeader.Text = SelfOrder.Resources.AppResources.RetailDelivery;
            rdbDelivery.IsChecked = retailDelivery == (int)TableType.Delivery ? true : false;
            rdbTakeAway.IsChecked = retailDelivery == (int)TableType.TakeAway ? true : false;
            drawerView.IsDrawerOpened = true;
        }

        void DrawerPaymentMethod_Event(VisualElement sender, TouchCompletedEventArgs args)
        {
            Grid selectedGrid = (Grid)sender;
            // Any grid other than grdCard selects Metrita.
            paymentMethod = selectedGrid == grdCard ? (int)PaymentMethods.Karta : (int)PaymentMethods.Metrita;
            // Saved so RunInEachAppearing restores the same method on later visits.
            Preferences.Set("PaymentMethod", paymentMethod);
            lblPaymentMethod.Text = paymentMethod == (int)PaymentMethods.Metrita ? SelfOrder.Resources.AppResources.Cash : paymentMethod == (int)PaymentMethods.Karta ? SelfOrder.Resources.AppResources.Card : "";
            PaymentMethodImage.Source = paymentMethod == (int)PaymentMethods.Metrita ? "imgCash.svg" : "imgCard.svg";
            drawerView.IsDrawerOpened = false;
        }

        void DrawerRetailDeliveryMethod_Event(VisualElement sender, TouchCompletedEventArgs args)
        {
            Grid selectedGrid = (Grid)sender;
            // Any grid other than grdTakeAway selects delivery; this mode lives only in the field
            // and is not saved.
            retailDelivery = selectedGrid == grdTakeAway ? (int)TableType.TakeAway : (int)TableType.Delivery;
            lblRetailDelivery.Text = retailDelivery == (int)TableType.TakeAway ? "Take-Away" : "Delivery";
            // A date accepted under the other mode may break the Saturday rule, so the choice is
            // cleared and shown in red again.
            lblSelectDateTime.Text = SelfOrder.Resources.AppResources.DeliveryDateTimeEmpty;
            lblSelectDateTime.TextColor = Color.DarkRed;
            drawerView.IsDrawerOpened = false;
        }

        #endregion

        #region PICKERS

        async void timePicker_OkButtonClicked(object sender, Syncfusion.SfPicker.XForms.SelectionChangedEventArgs e)
        {
            // NewValue holds the hour in column 0 and the minutes in column 1.
            var hour = Convert.ToInt32((e.NewValue as System.Collections.IList)[0]);
            var minutes = Convert.ToInt32((e.NewValue as System.Collections.IList)[1]);

            date = datePicker.Date; 
            time = new TimeSpan(hour, minutes, 0);
            var deliveryDateTime = date + time;
            // The time must lie more than two hours ahead: at 14:30, 16:30 the same day is refused
            // because it equals now plus two hours, while 16:45 is accepted.
            if (deliveryDateTime <= System.DateTime.Now.AddHours(2))
            {
                await DisplayAlert(SelfOrder.Resources.AppResources.Warning, "Παρακαλώ επιλέξτε διάστημα μεγαλύτερο των δύο ωρών απο την τρέχουσα ώρα", SelfOrder.Resources.AppResources.OK);
                return;
            }
            lblSelectDateTime.Text = deliveryDateTime.ToString("dd/MM/yyyy HH:mm");
            lblSelectDateTime.TextColor = Color.ForestGreen;
        }

        void timePicker_SelectionChanged(object sender, Syncfusion.SfPicker.XForms.SelectionChangedEventArgs e)
        {
            int oldHour = System.Convert.ToInt32((e.OldValue as System.Collections.IList)[0]);
            int newHour = System.Convert.ToInt32((e.NewValue as System.Collections.IList)[0]);
            // The item lists are rebuilt only when the hour column changes, passing the new hour,
            // and use the weekday of date set by the DateRange handler.
            if (newHour != oldHour)
            {
                timePicker.ItemsSource = new DateTimeHelper().GetHours(mScheduleItems.Where(x => x.DayOfWeek == (int)date.DayOfWeek).ToList(), newHour);
            }
        }

        #endregion

        /// <summary>
        /// The subtotal uses Price and the total uses DiscountPrice. The send button switches to a
        /// remaining-amount hint only while it reads SendOrder or an earlier hint, so the
        /// out-of-bounds text is never overwritten. Example: minimum 10, total 7.50 gives "…2.50€".
        /// </summary>
        void CalculateTotal()
        {
            var sumTotalOriginal = orderItems.Sum(c => c.Quantity * c.Price);
            var sumTotal = orderItems.Sum(c => c.Quantity * c.DiscountPrice);
            // A remaining amount shown before is worked out again from the new total.
            if (btnSendOrder.Text == SelfOrder.Resources.AppResources.SendOrder || btnSendOrder.Text.StartsWith(SelfOrder.Resources.AppResources.RemainingAmount))
            {
                btnSendOrder.Text = sumTotal < storeInfo.MinimumOrder ? SelfOrder.Resources.AppResources.RemainingAmount + string.Format("{0:0.00}", storeInfo.MinimumOrder - sumTotal) + "€" : SelfOrder.Resources.AppResources.SendOrder;
            }
            txtTotal.Text = string.Format("{0:0.00}", sumTotalOriginal) + "€";
            // Up to two decimals without trailing zeros: 10 shows "10%", 12.5 shows "12.5%".
            txtDiscountValue.Text = string.Format("{0:0.##}", storeInfo.DiscountValue) + "%";
            txtSumTotal.Text = string.Format("{0:0.00}", sumTotal) + "€";
        }

        InventoryItemsClass GetSelectedItemInfo(int inventoryItemID)
        {
            // Groups are searched in order and the first item with the ID is returned; null means
            // no group holds it.
            foreach (var group in itemsList)
                foreach (var item in group.Items)
                    if (item.InventoryItemID == inventoryItemID)
                    {
                        return item;
                    }
            return null;
        }

        async void BackButton_Event(VisualElement sender, TouchCompletedEventArgs args)
        {
            // While the checkout page is shown the busy guard is skipped, so back can always leave
            // a card payment.
            if (isBusy && webView.IsVisible == false)
                return;
            isBusy = true;
            await Task.Delay(100);
            // Order of priority: close the checkout, then the drawer, then leave the page.
            if (webView.IsVisible)
            {
                CancelLoadingEvent();
            }
            else if (drawerView.IsDrawerOpened)
            {
                drawerView.IsDrawerOpened = false;
                isBusy = false;
            }
            else
            {
                await Navigation.PopAsync();
            }
        }

        protected override bool OnBackButtonPressed()
        {
            if (drawerView.IsDrawerOpened)
            {
                drawerView.IsDrawerOpened = false;
                return true;
            }

            // Back while the card checkout is shown cancels it and stays on the basket.
            if (webView.IsVisible)
            {
                CancelLoadingEvent();
                return true;
            }

            // Returning true keeps the page open, so the hardware back key does nothing while a
            // handler is busy.
            return isBusy || webView.IsVisible;
        }

        async void webView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // Only a result page on the same scheme and host as the configured checkout address
            // (environment variable, else the built-in default) is handled, with the host compared
            // case-insensitively; once cancelNavigation is set, result pages are ignored.
            if (cancelNavigation == false
                && Uri.TryCreate(e.Url, UriKind.Absolute, out var resultUri)
                && resultUri.Scheme == new Uri(Environment.GetEnvironmentVariable("VIVA_CHECKOUT_URL") ?? "https://www.vivapayments.com").Scheme
                && string.Equals(resultUri.Host, new Uri(Environment.GetEnvironmentVariable("VIVA_CHECKOUT_URL") ?? "https://www.vivapayments.com").Host, StringComparison.OrdinalIgnoreCase)
                && resultUri.AbsolutePath.StartsWith("/web/checkout/result", StringComparison.OrdinalIgnoreCase))
            {
                var eventId = GetQueryValue(resultUri, "eventId");
                var transactionId = GetQueryValue(resultUri, "t");

                // Only eventId "0" finishes the order, passing the transaction ID taken from the
                // "t" parameter.
                if (eventId == "0")
                {
                    SendOrderFinalEvent(transactionId);
                }
                else
                {
                    CancelLoadingEvent();
                    // eventId is null when the query has no such key, which maps to the unknown error.
                    var error = SelfOrder.Models.CardModels.ErrorMessageClass.ErrorMessageByEventID(eventId);
                    await DisplayAlert(SelfOrder.Resources.AppResources.Warning, error, SelfOrder.Resources.AppResources.OK);
                }
            }
        }

        private static string GetQueryValue(Uri uri, string key)
        {
            // Each pair is split at its first '=' only, so values containing '=' stay whole; pairs
            // without '=' are skipped and keys match case-sensitively. For "?t=ab%3D&eventId=0",
            // key "t" gives "ab=" and "eventId" gives "0".
            foreach (var pair in uri.Query.TrimStart('?').Split('&'))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                if (parts.Length == 2 && string.Equals(parts[0], key, StringComparison.Ordinal))
                    return Uri.UnescapeDataString(parts[1]);
            }
            return null;
        }

        async void CancelLoadingEvent()
        {
            // Hides the loading dialog, then restores the basket view and title that the checkout
            // replaced.
            await LoadingHelper.DialogHide();
            isBusy = false;
            webView.IsVisible = false;
            webView.Source = "null";
            bottomStackLayout.IsVisible = true;
            // Stops webView_Navigating from handling any result page that loads after the cancel.
            cancelNavigation = true;
            lblHeaderTitle.Text = SelfOrder.Resources.AppResources.OrderTitle;
        }
    }
}
