/*
 * Handles taps on extras rows in a drawer by checking availability and selection limits, then
 * updating the tapped row's checked state. Single-choice rows commit at once through SaveItem,
 * which copies the checks to the original list, writes a summary of changes to the selected group
 * and closes the drawer. Multi-choice rows only toggle here.
 */
using DevExpress.XamarinForms.Navigation;
using Newtonsoft.Json;
using SelfOrder.Models;
using SelfOrder.Resources;
using System;
using System.Linq;
using TouchEffect.EventArgs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelfOrder
{
    public partial class ExtrasPage : ContentPage
    {
        private async void ExtrasListViewTap_Event(VisualElement sender, TouchCompletedEventArgs args)
        {
            // The tapped row's data comes from the StackLayout's binding context.
            InventoryExtrasClass rowSelected = ((StackLayout)sender).BindingContext as InventoryExtrasClass;

            if (!rowSelected.Status)
            {
                await DisplayAlert(AppResources.Warning, AppResources.ItemIsNotAvailable, AppResources.OK);
                return;
            }

            // For single-choice rows, every other row is cleared so at most the tapped one stays
            // checked.
            if (!rowSelected.MultipleSelection)
            {
                foreach (InventoryExtrasClass extraItem in selectedExtrasList)
                {
                    if (extraItem != rowSelected)
                    {
                        extraItem.IsChecked = false;
                    }
                }
            }
            else
            {
                // The limit applies only when adding a check, so unchecking stays allowed. With a
                // limit of 2 and two rows checked, a third tap is refused.
                if (rowSelected.MaxItemSelection > 0 && !rowSelected.IsChecked)
                {
                    if ((from c in selectedExtrasList where c.IsChecked == true select c).Count() >= rowSelected.MaxItemSelection)
                    {
                        await DisplayAlert(AppResources.Warning, AppResources.CanNotSelectMoreThan + rowSelected.MaxItemSelection.ToString() + AppResources.Choices, AppResources.OK);
                        return;
                    }
                }
            }
            extrasSelectedGroup.TempDefaultPrice = rowSelected.DefaultPrice;
            extrasSelectedGroup.TempDefaultDisabledByCatalog = rowSelected.DefaultDisabledByCatalog;

            // A required single-choice row cannot be unchecked by tapping again, so it is forced
            // on rather than toggled.
            if (!rowSelected.MultipleSelection && rowSelected.RequiredField)
            {
                rowSelected.IsChecked = true;
                SaveItem();
            }
            else
            {
                rowSelected.IsChecked = !rowSelected.IsChecked;
                if (rowSelected.IsChecked && !rowSelected.MultipleSelection)
                {
                    SaveItem();
                }
            }
        }

        void SaveItem()
        {
            // The flag stops a nested call from running the save again before the drawer closes.
            if (eventIsRaised) return;
            eventIsRaised = true;
            foreach (var item in selectedExtrasList)
            {
                // Rows are matched by ExtrasItemID, and only the first match is updated.
                var originalItem = (from x in extrasOriginalList where x.ExtrasItemID == item.ExtrasItemID select x).FirstOrDefault();
                if (originalItem != null)
                {
                    originalItem.IsChecked = item.IsChecked;
                }

            }

            // Only rows whose state differs from IsIncluded are listed. An added extra shows its
            // name, and a removed included one is prefixed with withoutPrefix, joined in list
            // order.
            extrasSelectedGroup.SelectedExtras = string.Join(", ", (from c in selectedExtrasList where (c.IsChecked == true && c.IsIncluded == false) || (c.IsChecked != true && c.IsIncluded == true) select c.IsChecked == true ? c.Name : withoutPrefix + c.Name).ToArray());
            if (isSpecialOffer && !isSubExtra)
            {
                openSpecialOfferDialog = true;
            }
            SaveItemInOriginalList("");
            drawerView.IsDrawerOpened = false;
            eventIsRaised = false;
        }

    }
}
