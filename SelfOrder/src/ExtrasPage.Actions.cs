/*
 * Handles the taps on a page where a customer sets up an item's extras, then saves the result.
 * Tapping a group opens one of three things: a text prompt, a photo picker, or a drawer listing
 * that group's extras. SaveItemInOriginalList writes the choices back into extrasOriginalList,
 * turns linked groups on or off and, for special offers, can push a nested ExtrasPage marked
 * isSubExtra. Add_Event checks the quantity and the mandatory groups. It then stores an OrderClass
 * row, or on a nested page writes the choices into the parent's group and list, and pops the page.
 * The handlers share the eventIsRaised flag so that taps arriving while one action runs are
 * ignored.
 */
using DevExpress.XamarinForms.Navigation;
using FFImageLoading;
using Newtonsoft.Json;
using Plugin.Media;
using Rg.Plugins.Popup.Services;
using SelfOrder.Helpers;
using SelfOrder.Models;
using SelfOrder.Objects;
using SelfOrder.Resources;
using Syncfusion.ListView.XForms;
using Syncfusion.ListView.XForms.Control.Helpers;
using Syncfusion.XForms.Border;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using TouchEffect.EventArgs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelfOrder
{
    public partial class ExtrasPage : ContentPage
    {
        /// <summary>
        /// The quantity label must hold a decimal number. The minimum check runs first, so with
        /// minimumQuantity 2 and a quantity of 0 the minimum warning is shown. The zero warning
        /// appears only when minimumQuantity is 0 or less.
        /// </summary>
        async void Add_Event(VisualElement sender, TouchCompletedEventArgs args)
        {
            if (minimumQuantity > Convert.ToDecimal(lblQuantity.Text))
            {
                await DisplayAlert(AppResources.Warning, AppResources.MinimumQuantity + minimumQuantity.ToString(), AppResources.OK);
                return;
            }
            else if (Convert.ToDecimal(lblQuantity.Text) == 0)
            {
                await DisplayAlert(AppResources.Warning, AppResources.ZeroQuantity, AppResources.OK);
                return;
            }

            // The flag is set only after the quantity checks, so those early returns never leave
            // it set.
            if (eventIsRaised) return;
            eventIsRaised = true;
            try
            {
                foreach (var item in extrasGroupList)
                {
                    // Only groups that are both required and enabled need a selection. Groups
                    // switched off by the linked-item pass in SaveItemInOriginalList are skipped.
                    if (item.RequiredField && item.Enabled && string.IsNullOrWhiteSpace(item.SelectedExtras))
                    {
                        await DisplayAlert(AppResources.Warning, AppResources.FillAllMandatoryFields, AppResources.OK);
                        eventIsRaised = false;
                        return;
                    }
                }
                // Keeps only the changes from the default state. That means ticked extras of this
                // main item that are not included by default, plus included extras that were
                // unticked. The second clause has no InventoryItemID test.
                var selectedItems = extrasOriginalList.Where(x => (x.InventoryItemID == mainItem.InventoryItemID && x.IsChecked == true && x.IsIncluded == false) || (x.IsChecked == false && x.IsIncluded == true)).ToList();
                // Special offers get a multi-line summary with one line per chosen item, built
                // with their nested extras. Other items get one comma-joined line.
                string extras = isSpecialOffer ? GetExtrasAllStyles(selectedItems) : GetExtrasNewStyle(selectedItems);
                if (!isSubExtra)
                {
                    // The unit price is the selected extras' RetailPrice, plus their nested
                    // extras' prices, plus the main item's price. Example: main 5.00 and two
                    // extras at 0.50, one carrying nested extras worth 1.00, gives 7.00. With
                    // DiscountValue 10 the DiscountPrice is 7.00 - 0.70 = 6.30, and with quantity
                    // 3 the SumPrice is 21.00.
                    decimal price = selectedItems.Sum(x => x.RetailPrice) + CalculateExtrasPrices(selectedItems) + mainItem.RetailPrice;
                    OrderClass order = new OrderClass()
                    {
                        id = orderID,
                        InventoryItemID = mainItem.InventoryItemID,
                        Code = mainItem.Code,
                        Name = mainItem.Name,
                        Quantity = Convert.ToDecimal(lblQuantity.Text),
                        Price = price,
                        DiscountPrice = price - (price / 100 * storeInfo.DiscountValue),
                        DiscountValue = storeInfo.DiscountValue,
                        RealPrice = mainItem.RetailPrice,
                        ExtrasPrice = selectedItems.Sum(x => x.RetailPrice) + CalculateExtrasPrices(selectedItems),
                        MainGroupItemID = mainItem.MainGroupItemID,
                        MainGroupItemName = mainItem.MainGroupItemName,
                        FiscalMainGroupItemID = mainItem.FiscalMainGroupItemID,
                        FiscalMainGroupItemCode = mainItem.FiscalMainGroupItemCode,
                        Extras = extras,
                        Comments = lblComments.Text,
                        VatValue = mainItem.VatValue,
                        ImageAsByte = imageAsByte,
                        AllExtrasAsJson = JsonConvert.SerializeObject(extrasOriginalList),
                        ExtraItemsNames = isSpecialOffer ? JsonConvert.SerializeObject(CreateAllExtraItemsNames(selectedItems)) : JsonConvert.SerializeObject(CreateExtraItemsNames(selectedItems)),
                        DeliveryDateTime = DateTime.Now,
                        MainItemComments = mainItem.Comments,
                        VatCodeID = mainItem.VatCodeID,
                        Points = mainItem.Points,
                        DefaultPrice = defaultPrice,
                        DefaultDisabledByCatalog = defaultDisabledByCatalog,
                        MinimumQuantity = minimumQuantity,
                        MaximumQuantity = maximumQuantity,
                        QuantityStep = quantityStep,
                        QuantityFormat = quantityFormat,
                        SumPrice = Convert.ToDecimal(lblQuantity.Text) * (selectedItems.Sum(x => x.RetailPrice) + CalculateExtrasPrices(selectedItems) + mainItem.RetailPrice),
                    };
                    // An orderID of 0 marks a new line; any other value rewrites the existing row
                    // with that id.
                    if (orderID == 0)
                        DatabaseHelper.db().Insert(order);
                    else
                        DatabaseHelper.db().Update(order);
                }
                else
                {
                    // On a nested page nothing goes to the database. The results go onto
                    // subExtrasSelectedGroup and subExtrasOriginalList, which the parent page
                    // passed in.
                    string extrasSummary = GetExtrasNewStyle(selectedItems);
                    // The parent list must hold a checked item for the group. If it doesn't, the
                    // assignment below throws and the catch shows the message.
                    var selectedSubItem = subExtrasOriginalList.Where(x => x.MainGroupItemID == subExtrasSelectedGroup.MainGroupItemID && x.IsChecked).FirstOrDefault();
                    selectedSubItem.specialOfferComments = subExtrasSelectedGroup.specialOfferComments = lblComments.Text;
                    subExtrasSelectedGroup.AllExtrasAsJson = selectedSubItem.AllExtrasAsJson = extrasOriginalList;
                    // CreateExtraItemsNames always returns exactly one entry, so index 0 exists
                    // even when nothing was selected.
                    subExtrasSelectedGroup.ExtraItemsNames = selectedSubItem.ExtraItemsNames = CreateExtraItemsNames(selectedItems)[0].AllExtraItems;
                    // The parent's group text is replaced only when there is a summary, for
                    // example "Burger: Cheese". An empty summary keeps the previous text.
                    if (extrasSummary != "")
                        subExtrasSelectedGroup.SelectedExtras = mainItem.Name + ": " + extrasSummary;
                }
                await Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                // Clears the guard so the customer can tap Add again after reading the error.
                eventIsRaised = false;
                await DisplayAlert(AppResources.Warning, ex.Message, AppResources.OK);
            }
        }

        /// <summary>
        /// Flattens every extra into one list wrapped in a single ExtraItemsAsJsonList, with no
        /// comments. An empty input still gives one entry whose list is empty.
        /// </summary>
        private List<ExtraItemsAsJsonList> CreateExtraItemsNames(List<InventoryExtrasClass> list)
        {
            List<ExtraItemsAsJsonList> result = new List<ExtraItemsAsJsonList>();
            List<ExtraItemsAsJson> allExtraItemsAsJson = new List<ExtraItemsAsJson>();
            foreach (var item in list)
            {
                allExtraItemsAsJson.Add(CreateExtraItemAsJson(item));
            }
            result.Add(new ExtraItemsAsJsonList()
            {
                AllExtraItems = allExtraItemsAsJson,
            });
            return result;
        }

        /// <param name="list">The list to create the records</param>
        private List<ExtraItemsAsJsonList> CreateAllExtraItemsNames(List<InventoryExtrasClass> list)
        {
            // Builds one entry per special-offer item. The entry holds that item first, then its
            // nested ExtraItemsNames, and its specialOfferComments, or "" when those are null.
            List<ExtraItemsAsJsonList> result = new List<ExtraItemsAsJsonList>();
            foreach (var item in list)
            {
                List<ExtraItemsAsJson> allExtraItemsAsJson = new List<ExtraItemsAsJson>();
                allExtraItemsAsJson.Add(CreateExtraItemAsJson(item));
                if (item.ExtraItemsNames != null && item.ExtraItemsNames.Count > 0)
                {
                    foreach (var i in item.ExtraItemsNames)
                    {
                        allExtraItemsAsJson.Add(i);
                    }
                }
                result.Add(new ExtraItemsAsJsonList()
                {
                    AllExtraItems = allExtraItemsAsJson,
                    Comments = item.specialOfferComments != null ? item.specialOfferComments : "",
                });
            }
            return result;
        }

        /// <summary>
        /// Extras included by default only reach here when they were unticked. They get
        /// withoutPrefix on the name, withoutQuantity as the quantity and Checked 2. Every other
        /// extra gets Qnt 1 and Checked 1. RealName always keeps the plain name.
        /// </summary>
        private ExtraItemsAsJson CreateExtraItemAsJson(InventoryExtrasClass item)
        {
            return new ExtraItemsAsJson()
            {
                ID = item.ExtrasItemID,
                Name = item.IsIncluded == true ? withoutPrefix + item.Name : item.Name,
                Price = item.RetailPrice,
                Qnt = item.IsIncluded == true ? withoutQuantity : 1,
                RealName = item.Name,
                CatID = item.MainGroupItemID,
                Checked = item.IsIncluded == true ? 2 : 1,
                GroupID = item.GroupID
            };
        }

        /// <summary>
        /// Ticked extras appear by name and unticked ones with withoutPrefix in front. The comments
        /// text is added after a final ", ".
        /// </summary>
        private string GetExtrasNewStyle(List<InventoryExtrasClass> list)
        {
            string extras = string.Join(", ", list.Select(x => x.IsChecked ?
                                                       x.Name
                                                       :
                                                       withoutPrefix + x.Name))
                                                       + ", " + lblComments.Text;
            // Trims the separators left by empty parts. With extras "Cheese" and no comments,
            // "Cheese, " becomes "Cheese". With no extras and comments "no ice", ", no ice"
            // becomes "no ice". With neither, ", " becomes "".
            if (extras.StartsWith(", "))
            {
                extras = extras.Remove(0, 2);
                if (extras == ",") extras = "";
            }
            if (extras.EndsWith(", ")) extras = extras.Remove(extras.Length - 2);
            return extras;
        }

        /// <summary>
        /// Each item goes on its own line as "Name: nested1, nested2, comments". For example, item
        /// Menu with nested Fries and Cola and comment "no salt" gives "Menu: Fries, Cola, no
        /// salt".
        /// </summary>
        private string GetExtrasAllStyles(List<InventoryExtrasClass> list)
        {
            StringBuilder extras = new StringBuilder();
            foreach (var item in list)
            {
                extras.Append("\r\n" + item.Name + ": ");
                if (item.ExtraItemsNames != null && item.ExtraItemsNames.Count > 0)
                {
                    extras.Append(string.Join(", ", item.ExtraItemsNames.Select(x => x.Name)));
                }
                // An item with no nested extras would end in ": ", so "Pizza: " is cut to "Pizza"
                // before any comment is added.
                if (extras.ToString().EndsWith(": ") || extras.ToString().EndsWith(", "))
                {
                    extras.Remove(extras.Length - 2, 2);
                }
                if (item.specialOfferComments != null && item.specialOfferComments != "")
                {
                    extras.Append(", " + item.specialOfferComments);
                }
            }
            // Every line was written with a leading line break, so the first one is removed to
            // stop the text starting with a blank line.
            if (extras.ToString().StartsWith("\r\n"))
                extras = extras.Remove(0, 2);
            return extras.ToString();
        }

        /// <summary>
        /// Adds only the prices of the nested ExtraItemsNames. The extras' own RetailPrice is added
        /// separately by the caller. Extras whose nested list is null or empty add nothing.
        /// </summary>
        private decimal CalculateExtrasPrices(List<InventoryExtrasClass> list)
        {
            decimal price = 0;
            foreach (var item in list)
            {
                if (item.ExtraItemsNames != null && item.ExtraItemsNames.Count > 0)
                {
                    price += item.ExtraItemsNames.Sum(x => x.Price);
                }
            }
            return price;
        }

        /// <summary>
        /// Stores the drawer header and footer heights once the list has loaded. InitDrawer
        /// subtracts them from the page height when sizing the drawer content.
        /// </summary>
        private void listviewSelectedExtras_Loaded(object sender, ListViewLoadedEventArgs e)
        {
            headerDrawerHeight = headerDrawerLayout.Height;
            footerDrawerHeight = footerDrawerLayout.Height;
        }

        /// <summary>
        /// The tapped Frame's BindingContext is the group row. It becomes extrasSelectedGroup,
        /// which the dialogs and SaveItemInOriginalList then work on.
        /// </summary>
        private async void GridTap_Event(object sender, EventArgs e)
        {
            if (eventIsRaised) return;
            eventIsRaised = true;
            InventoryExtrasClass item = ((Frame)sender).BindingContext as InventoryExtrasClass;
            extrasSelectedGroup = item;
            if (isSpecialOffer)
            {
                // Remember the id of the previously selected specialOffer (extras) item to set it as ticked (checked).
                // This is because of the reset done on the item items when you select an item from the sub item list.
                extrasSelectedGroup.specialOfferExtrasItemID = extrasOriginalList.Where(y => y.MainGroupItemID == item.MainGroupItemID && y.IsChecked).Select(y => y.ExtrasItemID).FirstOrDefault();
                extrasSelectedGroup.specialOfferExtras = item.SelectedExtras;
            }
            // Yields to the UI loop once before choosing and opening the dialog.
            await Task.Delay(1);
            ExtrasOpenDialogCase();
        }

        /// <summary>
        /// Chooses the dialog by a case-sensitive substring of the group name. A group whose name
        /// contains the first Greek phrase gets a text prompt. One containing the second gets the
        /// photo picker. Any other group gets the extras drawer.
        /// </summary>
        private void ExtrasOpenDialogCase()
        {
            if (extrasSelectedGroup.MainGroupItemName.Contains("Επιλογή ονόματος"))
                SelectName();
            else if (extrasSelectedGroup.MainGroupItemName.Contains("Επιλογή φωτογραφίας"))
                SelectImage();
            else
                SelectExtras();
        }

        /// <summary>
        /// The prompt is filled in with the current selection. A blank answer, or one equal to the
        /// Cancel text, changes nothing. Otherwise SaveItemInOriginalList gets the text, so the
        /// matching item is ticked and renamed to it.
        /// </summary>
        async void SelectName()
        {
            string result = await DisplayPromptAsync(AppResources.SelectName, AppResources.SelectNameExample, AppResources.OK, AppResources.Cancel, null, -1, null, extrasSelectedGroup.SelectedExtras);
            if (string.IsNullOrWhiteSpace(result) || result == AppResources.Cancel)
            {
                eventIsRaised = false;
                return;
            }
            extrasSelectedGroup.SelectedExtras = result;
            SaveItemInOriginalList(result);
            eventIsRaised = false;
        }

        /// <summary>
        /// Reads the whole chosen photo into imageAsByte, which Add_Event stores on the order. The
        /// page is disabled while picking, and it is enabled again and the guard cleared whether or
        /// not picking succeeded.
        /// </summary>
        async void SelectImage()
        {
            await CrossMedia.Current.Initialize();
            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await DisplayAlert(AppResources.Warning, AppResources.DeviceNotSupportPhotos, AppResources.OK);
                eventIsRaised = false;
                return;
            }
            try
            {
                IsEnabled = false;
                Plugin.Media.Abstractions.MediaFile selectedImageFile = await CrossMedia.Current.PickPhotoAsync();
                if (selectedImageFile != null)
                {
                    await PopupNavigation.Instance.PushAsync(new LoadingDialog());
                    using (var imageStream = new MemoryStream())
                    {
                        using (var stream = selectedImageFile.GetStream())
                            stream.CopyTo(imageStream);
                        imageAsByte = imageStream.ToArray();
                    }
                    // Only the file name is shown as the selection, so a path "a/b/photo.jpg"
                    // shows "photo.jpg".
                    var filenameArray = selectedImageFile.Path.Split('/');
                    extrasSelectedGroup.SelectedExtras = filenameArray[filenameArray.Length - 1];
                    SaveItemInOriginalList();
                    await PopupNavigation.Instance.PopAsync();
                }
            }
            catch
            {
                // The loading popup is closed only if it was actually pushed. The error can come
                // from before or after the point where it appears.
                if (PopupNavigation.Instance.PopupStack.Any(x => x is LoadingDialog))
                    await PopupNavigation.Instance.PopAsync();
                await DisplayAlert(AppResources.Warning, AppResources.DeviceHaveNotRights, AppResources.OK);
            }
            IsEnabled = true;
            eventIsRaised = false;
        }

        /// <summary>
        /// The guard set by GridTap_Event is cleared inside InitDrawer once the drawer opens or
        /// fails.
        /// </summary>
        async void SelectExtras()
        {
            await InitDrawer();
        }

        /// <param name="selectedName">Όταν επιλέγουμε ονομα αλλαζει το text</param>
        public async void SaveItemInOriginalList(string selectedName = "")
        {
            // First applies the group's temporary default price. It then copies the group's
            // selection onto the matching item in extrasOriginalList, matched by inventory item,
            // extra and group. A non-empty selectedName also ticks that item and renames it.
            if (extrasSelectedGroup != null)
            {
                ChangeDefaultPrice(extrasSelectedGroup.TempDefaultPrice, extrasSelectedGroup.TempDefaultDisabledByCatalog);
                var item = extrasOriginalList.Where(x => x.InventoryItemID == extrasSelectedGroup.InventoryItemID && x.ExtrasItemID == extrasSelectedGroup.ExtrasItemID && x.MainGroupItemID == extrasSelectedGroup.MainGroupItemID).FirstOrDefault();
                if (item != null)
                {
                    if (!string.IsNullOrWhiteSpace(selectedName))
                    {
                        item.IsChecked = true;
                        item.Name = selectedName;
                    }
                    item.SelectedExtras = extrasSelectedGroup.SelectedExtras;
                }
                if (!string.IsNullOrWhiteSpace(extrasSelectedGroup.SelectedExtras))
                {
                    var checkedItem = extrasOriginalList.Where(x => x.MainGroupItemID == extrasSelectedGroup.MainGroupItemID && x.IsChecked).FirstOrDefault();
                    if (checkedItem != null)
                    {
                        // previousExtrasItemID is captured in InitDrawer before the drawer opens.
                        // The limits change only when the checked extra differs from it. A limit
                        // of 0 or less on the new extra keeps the current value.
                        if (checkedItem.ExtrasItemID != previousExtrasItemID)
                        {
                            if (checkedItem.MinimumQuantity > 0)
                            {
                                minimumQuantity = checkedItem.MinimumQuantity;
                                // Adopting a new minimum resets the quantity to 0. Add_Event then
                                // refuses to proceed until the customer raises it to at least that
                                // minimum.
                                lblQuantity.Text = string.Format(quantityFormat, 0);
                            }
                            if (checkedItem.MaximumQuantity > 0)
                            {
                                maximumQuantity = checkedItem.MaximumQuantity;
                            }
                            if (checkedItem.QuantityStep > 0)
                            {
                                quantityStep = checkedItem.QuantityStep;
                            }
                        }
                    }
                }
            }
            //Να απενεργοποιεί το συνδεδεμένο είδος
            foreach (var extrasItem in extrasGroupList.Where(x => x.DisabledByInventoryItemID != 0))
            {
                // Finds the group holding the extra that controls this group's availability. The
                // result is the default value when no extra matches.
                int mainGroupItemID = extrasOriginalList.Where(x => x.ExtrasItemID == extrasItem.DisabledByInventoryItemID).Select(x => x.MainGroupItemID).FirstOrDefault();
                // The linked group counts as unset when its SelectedExtras is exactly "", though
                // null does not count. The controlling extra counts as changed when its ticked
                // state differs from its included default. Either case disables this group.
                if (extrasGroupList.Where(x => x.MainGroupItemID == mainGroupItemID).Select(x => x.SelectedExtras).FirstOrDefault() == ""
                   || extrasOriginalList.Any(x => x.ExtrasItemID == extrasItem.DisabledByInventoryItemID && ((x.IsChecked == true && x.IsIncluded == false) || (x.IsChecked == false && x.IsIncluded == true))))
                {
                    // Disabling also clears the group's text and puts each of its extras back to
                    // the default: ticked only if included.
                    extrasItem.Enabled = false;
                    extrasItem.SelectedExtras = "";
                    foreach (var extra in extrasOriginalList)
                    {
                        if (extra.MainGroupItemID == extrasItem.MainGroupItemID)
                        {
                            extra.SelectedExtras = "";
                            extra.IsChecked = extra.IsIncluded ? true : false;
                        }
                    }
                }
                else
                {
                    extrasItem.Enabled = true;
                }
            }
            SumPriceLabel();
            // openSpecialOfferDialog is cleared at once, so the nested page is pushed only once
            // per time the flag is set. A nested page never pushes another.
            if (isSpecialOffer && extrasSelectedGroup != null && openSpecialOfferDialog && !isSubExtra)
            {
                openSpecialOfferDialog = false;
                var selectedItem = extrasOriginalList.Where(x => x.MainGroupItemID == extrasSelectedGroup.MainGroupItemID && x.IsChecked).FirstOrDefault();
                if (selectedItem != null)
                {
                    // The checked offer item becomes the main item of the nested page. That page
                    // gets this page's selected group and original list, and its Add_Event writes
                    // the results back into them.
                    InventoryItemsClass newMainItem = new InventoryItemsClass()
                    {
                        InventoryItemID = selectedItem.ExtrasItemID,
                        Name = selectedItem.Name,
                        RetailPrice = selectedItem.Price,
                        Comments = selectedItem.Comments,
                        ImageVisibility = selectedItem.ImageVisibility,
                        ImageUrl = selectedItem.ImageUrl,
                        SpecialOffer = true
                    };
                    var jsonExtras = selectedItem.AllExtrasAsJson;
                    // Uses the extras list already stored on the item, which a nested page's
                    // Add_Event sets, when there is one. Otherwise it fetches them from the web
                    // API, and nothing is pushed if the call reports failure.
                    if (jsonExtras != null && jsonExtras.Count() > 0)
                    {
                        await Task.Delay(300);
                        await Navigation.PushAsync(new ExtrasPage(newMainItem, jsonExtras, storeInfo, isSubExtra: true, subExtrasSelectedGroup: extrasSelectedGroup, subExtrasOriginalList: extrasOriginalList));
                    }
                    else
                    {
                        await Task.Delay(200);
                        var response = await WebApiHelper.GetExtraItems(source.Token, storeInfo.Url, storeInfo.DatabaseName, selectedItem.ExtrasItemID, groupID: 0, storeInfo.CatalogID);
                        if (response.Item1)
                        {
                            await Navigation.PushAsync(new ExtrasPage(newMainItem, response.Item2, storeInfo, isSubExtra: true, subExtrasSelectedGroup: extrasSelectedGroup, subExtrasOriginalList: extrasOriginalList));
                        }
                    }
                }
            }
        }

        private async Task InitDrawer()
        {
            try
            {
                //Φίλτρο για το header των extras
                lblHeader.Text = extrasSelectedGroup.MainGroupItemName;

                // Να βρίκσει το previousExtrasItemID
                if (extrasSelectedGroup != null)
                {
                    // Remembers which extra of this group is checked before the drawer opens. If
                    // none is checked, the default value is stored.
                    previousExtrasItemID = extrasOriginalList.Where(x => x.IsChecked == true && x.MainGroupItemID == extrasSelectedGroup.MainGroupItemID).Select(x => x.ExtrasItemID).FirstOrDefault();
                }

                //Φίλτρο για τα extras που ανήκουν το κεντρικό είδος
                //Και που είναι του συγκεκριμένου group
                //Και που δεν είναι disabled
                var groupExtras = extrasOriginalList.Where(x => x.InventoryItemID == mainItem.InventoryItemID && x.MainGroupItemID == extrasSelectedGroup.MainGroupItemID && x.DisabledByCatalogMain == false).ToList();
                // The JSON round trip gives the drawer its own copies of the extras. Changes in
                // the list do not touch extrasOriginalList directly.
                var groupExtrasJson = JsonConvert.SerializeObject(groupExtras);
                selectedExtrasList = JsonConvert.DeserializeObject<ObservableCollection<InventoryExtrasClass>>(groupExtrasJson);
                listviewSelectedExtras.ItemsSource = selectedExtrasList;

                // Sets the content to the full page height before the list is measured.
                drawerView.DrawerContentHeight = Application.Current.MainPage.Height;

                await Task.Delay(1);

                VisualContainer visualContainer = listviewSelectedExtras.GetVisualContainer();
                // Reads TotalExtent from the list's visual container by reflection. If the
                // property is missing this throws, and the catch shows the error.
                double totalExtent = (double)visualContainer.GetType().GetRuntimeProperties().FirstOrDefault(x => x.Name == "TotalExtent").GetValue(visualContainer);

                // The content height is capped at the space left after the header, footer and
                // status bar. The footer is left out for single-choice required groups. Example:
                // page 800, header 60, footer 70 and status bar 24 leave 646. An extent of 400
                // gives 402, and an extent of 700 gives 646.
                double contentHeight = totalExtent >= Application.Current.MainPage.Height - (headerDrawerHeight + ((!extrasSelectedGroup.MultipleSelection && extrasSelectedGroup.RequiredField) ? 0 : footerDrawerHeight) + statusBarHeight) ?
                               Application.Current.MainPage.Height - (headerDrawerHeight + ((!extrasSelectedGroup.MultipleSelection && extrasSelectedGroup.RequiredField) ? 0 : footerDrawerHeight) + statusBarHeight)
                               :
                               totalExtent + 2;

                // Single-choice required groups, or a footer that measured 0 or less, get no
                // footer. This matches the height used above.
                drawerView.DrawerFooterHeight = ((!extrasSelectedGroup.MultipleSelection && extrasSelectedGroup.RequiredField) || footerDrawerHeight <= 0) ? 0 : footerDrawerHeight;
                drawerView.DrawerContentHeight = contentHeight;

                await Task.Delay(1);
                drawerView.IsDrawerOpened = true;
                eventIsRaised = false;
            }
            catch (Exception ex)
            {
                eventIsRaised = false;
                await DisplayAlert(AppResources.Warning, ex.Message, AppResources.OK);
            }
        }

        /// <summary>
        /// Only closes the drawer. Nothing from the drawer list is written back here.
        /// </summary>
        void CancelButton_Event(VisualElement sender, TouchCompletedEventArgs args)
        {
            if (eventIsRaised) return;
            eventIsRaised = true;
            drawerView.IsDrawerOpened = false;
            eventIsRaised = false;
        }

        /// <summary>
        /// Calls SaveItem directly, with no check of the eventIsRaised guard.
        /// </summary>
        void SaveButton_Event(VisualElement sender, TouchCompletedEventArgs args)
        {
            SaveItem();
        }
    }
}
