/*
 * Lets a user create or edit a delivery customer stored in the local database. The constructor
 * loads any existing row by id into the entry fields, then InitErrors sets the first error flags
 * and attaches the live validation handlers. The area picker reads the store's JSON location list
 * and writes the chosen area's minimum order and delivery time onto the shared store object.
 * Saving checks the required fields and the phone length, inserts or updates the row, and pops the
 * page. One eventIsRaised flag is shared by the save, back and area handlers, so a tap is ignored
 * while another of them is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.Extensions;
using Plugin.InputKit.Shared.Controls;
using Xamarin.Essentials;
using Syncfusion.SfPicker.XForms;
using Newtonsoft.Json;
using SelfOrder.Objects;
using SelfOrder.Models;
using SelfOrder.Helpers;
using SelfOrder.Resources;
using TouchEffect.EventArgs;

namespace SelfOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class CustomerPage : ContentPage
    {
        /// <summary>
        /// Area id written to the saved row; it starts from the constructor argument and is
        /// replaced when an area is picked.
        /// </summary>
        private int locationID = 0;
        /// <summary>
        /// Set on entry to each touch handler; while it is true, further taps return at once.
        /// </summary>
        bool eventIsRaised = false;
        /// <summary>
        /// Zero marks a new customer, so save inserts instead of updating and then stores the value
        /// Insert returns here.
        /// </summary>
        int customerID;
        /// <summary>
        /// SelectLocation_Event reads Locations from this object and writes MinimumOrder and
        /// DeliveryTime back onto it.
        /// </summary>
        StoresClass storeInfo;
        public CustomerPage(int customerID, StoresClass storeInfo, int locationID)
        {
            InitializeComponent();

            // Shifts the back button and title down by the height the platform service reports;
            // the title also keeps a 40-unit right margin.
            int statusBarHeight = DependencyService.Get<IStatusBar>().GetHeight();

            btnBack.Margin = new Thickness(0, statusBarHeight, 0, 0);
            lblHeaderTitle.Margin = new Thickness(0, statusBarHeight, 40, 0);

            this.locationID = locationID;

            this.customerID = customerID;

            // When no row matches, for example customerID 0, the fields stay empty and InitErrors
            // flags every required one.
            var customer = DatabaseHelper.db().Query<CustomerClass>("Select * from CustomerClass where _id=?", customerID);
            if (customer.Count > 0)
            {
                lblName.Text = customer[0].Name;
                lblPhone.Text = customer[0].Phone;
                lblAddressStreet.Text = customer[0].AddressStreet;
                lblAddressNumber.Text = customer[0].AddressNumber;
                lblFloor.Text = customer[0].Floor;
                lblLocation.Text = customer[0].Location;
                lblComments.Text = customer[0].Comments;
            }

            this.storeInfo = storeInfo;

            // Must run after the fields are filled, because the first error state is computed from
            // their text.
            InitErrors();
        }

        private async void SaveCustomer_Event(VisualElement sender, TouchCompletedEventArgs args)
        {
            if (eventIsRaised)
                return;

            eventIsRaised = true;
            await Task.Delay(100);

            // Comments is the only optional field; whitespace-only text counts as empty.
            if (String.IsNullOrWhiteSpace(lblName.Text) || String.IsNullOrWhiteSpace(lblPhone.Text) || String.IsNullOrWhiteSpace(lblAddressNumber.Text) || String.IsNullOrWhiteSpace(lblAddressStreet.Text) || String.IsNullOrWhiteSpace(lblFloor.Text) || String.IsNullOrWhiteSpace(lblLocation.Text))
            {
                await DisplayAlert(AppResources.Warning, AppResources.FillAllMandatoryFields, AppResources.OK);
                eventIsRaised = false;
                return;
            }
            // Length counts every character, not only digits: "210123456" (9 characters) is
            // rejected, and so is any 11-character value.
            if (lblPhone.Text.Length != 10)
            {
                await DisplayAlert(AppResources.Warning, AppResources.PhoneNumberIsNotRight, AppResources.OK);
                eventIsRaised = false;
                return;
            }

            CustomerClass customerClass = new CustomerClass();
            customerClass.LocationID = locationID;
            customerClass.id = customerID;
            customerClass.Name = lblName.Text;
            customerClass.Phone = lblPhone.Text;
            customerClass.AddressStreet = lblAddressStreet.Text;
            customerClass.AddressNumber = lblAddressNumber.Text;
            // Street and number are joined with one space, so "Main" and "12" give "Main 12".
            customerClass.Address = lblAddressStreet.Text + " " + lblAddressNumber.Text;
            customerClass.Floor = lblFloor.Text;
            customerClass.Location = lblLocation.Text;
            customerClass.Comments = lblComments.Text;
            // Each save marks this row as the default; other rows are not changed here.
            customerClass.IsDefault = true;
            
            // A new record is inserted and an existing one is updated by its id.
            if (customerID == 0)
            {
                customerID = DatabaseHelper.db().Insert(customerClass);
            }
            else
            {
                DatabaseHelper.db().Update(customerClass);
            }

            // The flag is cleared only after the pop completes, so taps during navigation are
            // still ignored.
            await Navigation.PopAsync();

            eventIsRaised = false;
        }

        private async void BackButton_Event(VisualElement sender, TouchCompletedEventArgs args)
        {
            if (eventIsRaised)
                return;

            eventIsRaised = true;
            await Task.Delay(100);

            // Leaves without saving; any edits on the page are discarded.
            await Navigation.PopAsync();
        }

        private async void SelectLocation_Event(object sender, EventArgs e)
        {
            if (eventIsRaised)
                return;

            eventIsRaised = true;
            await Task.Delay(100);

            // Locations holds a JSON array that is deserialized again on each pick.
            var locations = JsonConvert.DeserializeObject<List<LocationsClass>>(storeInfo.Locations);

            // Options are sorted by AA and shown by name; the sheet returns the Cancel text or
            // null when nothing is chosen.
            string action = await DisplayActionSheet(AppResources.SelectAnArea, AppResources.Cancel, null, locations.OrderBy(x => x.AA).Select(x => x.Location).ToArray());
            if (action == AppResources.Cancel || String.IsNullOrWhiteSpace(action))
            {
                eventIsRaised = false;
                return;
            }

     
            // Matches by display name against the unsorted list, so with duplicate names the first
            // one in JSON order wins.
            var location = locations.Where(x => x.Location == action).FirstOrDefault();
            if (location != null)
            {
                storeInfo.MinimumOrder = location.MinimumOrder;
                storeInfo.DeliveryTime = location.DeliveryTime;
                lblLocation.Text = location.Location;
                locationID = location.LocationID;
                lblLocation.TextColor = Color.Black;
            }

            eventIsRaised = false;
        }

        void InitErrors()
        {
            lblName.HasError = String.IsNullOrWhiteSpace(lblName.Text);
            // IsNullOrWhiteSpace short-circuits first, so Length is never read on null text.
            lblPhone.HasError = String.IsNullOrWhiteSpace(lblPhone.Text) || lblPhone.Text.Length != 10;
            lblAddressStreet.HasError = String.IsNullOrWhiteSpace(lblAddressStreet.Text);
            lblAddressNumber.HasError = String.IsNullOrWhiteSpace(lblAddressNumber.Text);
            lblFloor.HasError = String.IsNullOrWhiteSpace(lblFloor.Text);
            lblLocation.HasError = String.IsNullOrWhiteSpace(lblLocation.Text);

            lblPhone.MaxCharacterCountOverflowMode = DevExpress.XamarinForms.Editors.OverflowMode.Temporary;

            // These handlers keep each field's error flag current as the user types.
            lblName.TextChanged += lblName_TextChanged;
            lblPhone.TextChanged += lblPhone_TextChanged;
            // The character limit is 10 only while the phone field has focus and is set to 0 once
            // it loses focus.
            lblPhone.Focused += LblPhone_Focused;
            lblPhone.Unfocused += LblPhone_Unfocused;
            lblAddressStreet.TextChanged += lblAddressStreet_TextChanged;
            lblAddressNumber.TextChanged += lblAddressNumber_TextChanged;
            lblFloor.TextChanged += lblFloor_TextChanged;
            lblLocation.TextChanged += lblLocation_TextChanged;

            // Address number and area have no clear-icon handler, so clearing them does not
            // refocus the field.
            lblName.ClearIconClicked += LblName_ClearIconClicked;
            lblPhone.ClearIconClicked += LblPhone_ClearIconClicked;
            lblAddressStreet.ClearIconClicked += LblAddressStreet_ClearIconClicked;
            lblFloor.ClearIconClicked += LblFloor_ClearIconClicked;

            // Each label gets three trailing spaces appended after its resource text.
            lblName.LabelText = AppResources.CustomerFloorBell + "   ";
            lblPhone.LabelText = AppResources.CustomerPhoneNumber + "   ";
            lblAddressStreet.LabelText = AppResources.CustomerStreet + "   ";
            lblAddressNumber.LabelText = AppResources.CustomerNumber + "   ";
            lblFloor.LabelText = AppResources.CustomerFloorNumber + "   ";
            lblLocation.LabelText = AppResources.CustomerArea + "   ";
        }

        private void LblFloor_ClearIconClicked(object sender, System.ComponentModel.HandledEventArgs e)
        {
            // Returns focus to the field after its clear icon is tapped, so typing can go on.
            lblFloor.Focus();
        }

        private void LblAddressStreet_ClearIconClicked(object sender, System.ComponentModel.HandledEventArgs e)
        {
            lblAddressStreet.Focus();
        }

        private void LblPhone_ClearIconClicked(object sender, System.ComponentModel.HandledEventArgs e)
        {
            lblPhone.Focus();
        }

        private void LblName_ClearIconClicked(object sender, System.ComponentModel.HandledEventArgs e)
        {
            lblName.Focus();
        }

        private void LblPhone_Unfocused(object sender, FocusEventArgs e)
        {
            // Resets the limit that LblPhone_Focused set while the field had focus.
            lblPhone.MaxCharacterCount = 0;
        }

        private void LblPhone_Focused(object sender, FocusEventArgs e)
        {
            lblPhone.MaxCharacterCount = 10;
        }

        private void lblName_TextChanged(object sender, EventArgs e)
        {
            lblName.HasError = String.IsNullOrWhiteSpace(lblName.Text);
        }

        private void lblPhone_TextChanged(object sender, EventArgs e)
        {
            // With null text, Length is null, and null != 10 is true, so an empty phone is flagged
            // just as in InitErrors.
            lblPhone.HasError = lblPhone.Text?.Length != 10;
        }

        private void lblAddressStreet_TextChanged(object sender, EventArgs e)
        {
            lblAddressStreet.HasError = String.IsNullOrWhiteSpace(lblAddressStreet.Text);
        }

        private void lblAddressNumber_TextChanged(object sender, EventArgs e)
        {
            lblAddressNumber.HasError = String.IsNullOrWhiteSpace(lblAddressNumber.Text);
        }

        private void lblFloor_TextChanged(object sender, EventArgs e)
        {
            lblFloor.HasError = String.IsNullOrWhiteSpace(lblFloor.Text);
        }

        private void lblLocation_TextChanged(object sender, EventArgs e)
        {
            // Also runs when SelectLocation_Event sets the area text, which clears the error flag.
            lblLocation.HasError = String.IsNullOrWhiteSpace(lblLocation.Text);
        }
    }
}
