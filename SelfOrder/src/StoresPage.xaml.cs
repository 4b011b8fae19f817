/*
 * Shows a list of stores fetched from the web API and opens the items page for a tapped store,
 * first asking for an inventory catalog when the store has catalogs enabled. OnAppearing fills
 * listviewStores only on the first appearance, then reveals it and removes the shimmer
 * placeholder. The back and tap handlers share the isBusy flag, so a second touch is ignored while
 * one is still being handled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SelfOrder.Helpers;
using SelfOrder.Models;
using SelfOrder.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.Effects;
using static SelfOrder.Helpers.CompanyInfoHelper;
using SelfOrder.Objects;

namespace SelfOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StoresPage : ContentPage
    {
        /// <summary>
        /// Keeps the store list from being fetched again when the page reappears after ItemsPage is
        /// popped.
        /// </summary>
        private bool isAlreadyRun = false;
        /// <summary>
        /// Its token is passed to both web API calls on this page.
        /// </summary>
        private CancellationTokenSource source = new CancellationTokenSource();
        private bool isBusy = false;
        public StoresPage()
        {
            InitializeComponent();
            // The top padding equals the status bar height, so the action bar sits below the
            // status bar.
            actionBar.Padding = new Thickness(10, DependencyService.Get<IStatusBar>().GetHeight(), 15, 10);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (!isAlreadyRun)
            {
                isAlreadyRun = true;
                await WebApiHelper.GetStores(listviewStores, source.Token, true, StoreID, GroupID);
                listviewStores.IsVisible = true;
                ParentLayout.Children.Remove(ShimmerControl);
            }
            // The back handler never clears isBusy itself, so it is reset here when the page is
            // shown again.
            isBusy = false;
        }

        private async void BackButton_Event(object sender , TouchCompletedEventArgs e)
        {
            if(isBusy) return;
            isBusy = true;
            await Task.Delay(100);
            await Navigation.PopAsync();
        }

        private async void GridTap_Event(object sender, TouchCompletedEventArgs e)
        {
            try
            {
                if (isBusy) return;
                isBusy = true;
                
                var layout = (StackLayout)sender;
                StoresClass item = layout.BindingContext as StoresClass;
                // A closed store can still be opened for menu browsing. Accepting sets
                // MenuNavigation on the item, so later taps skip this prompt.
                if (!item.Status && !item.MenuNavigation)
                {
                    string message = item.ClosedStoreMessage != "" ? item.ClosedStoreMessage : AppResources.StoreIsClosed;
                    var accept = await DisplayAlert(AppResources.Warning, message, AppResources.MainPage2_MenuNavigation, AppResources.OK);
                    // Returning here still runs the finally block, so isBusy is cleared.
                    if (!accept) return;
                    item.MenuNavigation = true;
                }
                if (item.EnableCatalogs)
                {
                    var result = await WebApiHelper.GetInventoryCatalog(source.Token, item.StoreID, item.DatabaseName);
                    // If the catalog request fails, the tap does nothing.
                    if (result.status)
                    {
                        string action = await DisplayActionSheet(AppResources.CatalogSelection, AppResources.Cancel, null, result.data.Select(x => x.CatalogName).ToArray());
                        if (action == AppResources.Cancel || string.IsNullOrWhiteSpace(action)) return;

                        // Catalogs are matched by name, so if two catalogs share a name, the first
                        // one's ID is used.
                        item.CatalogID = result.data.Where(x=>x.CatalogName == action).Select(x=>x.CatalogID).FirstOrDefault();
                        await Navigation.PushAsync(new ItemsPage(item));
                    }
                }
                else
                {
                    await Task.Delay(100);
                    await Navigation.PushAsync(new ItemsPage(item));
                }
   
            }
            finally
            {
                isBusy = false;
            }
        }
    }
}
