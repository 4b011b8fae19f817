/*
 * Shows the store logo fetched from the server and starts an order when touched. With one store
 * set (nonzero store ID, zero group ID) it loads that store, offers menu-only browsing if it is
 * closed, asks for a catalog if catalogs are enabled, then opens the items page. Otherwise it
 * opens the store list. A busy flag keeps repeated taps from starting parallel runs.
 */
using Rg.Plugins.Popup.Services;
using SelfOrder.Helpers;
using SelfOrder.Models;
using SelfOrder.Resources;
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq;

namespace SelfOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage2 : ContentPage
    {
        /// <summary>
        /// Set while NewOrder_Event runs so a tap during one of its awaits returns at once.
        /// </summary>
        bool isBusy = false;
        CancellationTokenSource source = new CancellationTokenSource();
        public MainPage2()
        {
            Title = "Δείγμα Καταστήματος";
            InitializeComponent();

            mainImage.Source = WebApiHelper.GetServerIP() + "/api/StoreLogo/" + CompanyInfoHelper.StoreID.ToString();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Clears the flag when the page shows again after a pushed page is popped.
            isBusy = false;
        }

        private async void NewOrder_Event(object sender, TouchCompletedEventArgs e)
        {
            try
            {
                if (isBusy)
                    return;

                isBusy = true;

                int storeID = CompanyInfoHelper.StoreID;
                int groupID = CompanyInfoHelper.GroupID;

                // Only a store ID with no group goes straight to items; any other pair, including
                // store ID 0, shows the store list.
                if (storeID != 0 && groupID == 0)
                {
                    var storesResult = await WebApiHelper.GetStores(null, source.Token, true, CompanyInfoHelper.StoreID, CompanyInfoHelper.GroupID, 0, 0, 0, 0, 5);
                    if (storesResult.status)
                    {
                        // Uses the first returned store as the configured one.
                        var store = storesResult.data[0];

                        // If the user picks menu navigation, the flag is set on this local store
                        // object, which is then passed to ItemsPage.
                        if (!store.Status && !store.MenuNavigation)
                        {
                            var message = store.ClosedStoreMessage != "" ? store.ClosedStoreMessage : AppResources.StoreIsClosed;

                            var viewMenu = await this.DisplayAlert(AppResources.Warning, message, AppResources.MainPage2_MenuNavigation, AppResources.OK);

                            if (!viewMenu) return;

                            store.MenuNavigation = true;
                        }

                        if (store.EnableCatalogs)
                        {
                            var catalogsResult = await WebApiHelper.GetInventoryCatalog(source.Token, store.StoreID, store.DatabaseName);
                            // If the catalog request fails, no page is opened.
                            if (catalogsResult.status)
                            {
                                var action = await this.DisplayActionSheet(AppResources.CatalogSelection, AppResources.Cancel, null, catalogsResult.data.Select(x => x.CatalogName).ToArray());

                                // Cancel or a blank result aborts, and finally still clears the
                                // busy flag.
                                if (action == AppResources.Cancel || string.IsNullOrWhiteSpace(action))
                                    return;

                                // Matches by name, so with duplicate names the first catalog's ID
                                // wins.
                                store.CatalogID = catalogsResult.data.Where(x => x.CatalogName == action).Select(x => x.CatalogID).FirstOrDefault();
                                await Navigation.PushAsync(new ItemsPage(store));
                            }
                        }
                        else
                        {
                            await Navigation.PushAsync(new ItemsPage(store));
                        }
                    }
                }
                else
                {
                    await Task.Delay(100);
                    await Navigation.PushAsync(new StoresPage());
                }
            }
            finally
            {
                // Runs on every exit, including early returns and exceptions.
                isBusy = false;
            }

        }
    }
}
