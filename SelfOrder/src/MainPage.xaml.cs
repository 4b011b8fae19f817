/*
 * Builds the home screen of six tappable tiles that open the ordering, contact, stores, catalog,
 * language and about screens. The constructor loads the store logo from the server and sizes three
 * grid rows, and the first OnAppearing slides the tiles in from off-screen before enabling the
 * grid. All touch handlers share one busy flag so that only one tap is handled at a time. The
 * order tile calls the web API to decide between opening a single store's items directly or the
 * full store list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TouchEffect;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SelfOrder.Objects;
using SelfOrder.Helpers;
using SelfOrder.Models;
using Syncfusion.SfPicker.XForms;
using TouchEffect.EventArgs;

namespace SelfOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// OnAppearing runs every time this page is shown again, so this flag limits the slide-in
        /// animation to the first appearance.
        /// </summary>
        bool showAnimationOnce = true;
        /// <summary>
        /// Busy flag shared by every tile handler so a second tap is ignored while one is being
        /// handled; the page-pushing handlers leave it set and OnAppearing clears it when this page
        /// is shown again.
        /// </summary>
        bool eventIsRaised;
        /// <summary>
        /// Its token is passed to the store and catalog web requests made from the order tile.
        /// </summary>
        CancellationTokenSource source = new CancellationTokenSource();
        //--------------------------------------------------------------------------------
        public MainPage()
        {
            Title = "Γευστικό Σημείο";
            InitializeComponent();

            // The logo URL is the server address plus the store logo route and the current
            // StoreID.
            mainImage.Source = WebApiHelper.GetServerIP() + "/api/StoreLogo/" + CompanyInfoHelper.StoreID;
            InitGridRowHeight();
        }
        //--------------------------------------------------------------------------------
        void InitGridRowHeight()
        {
            // Each row is one fifth of the main page height, so the three rows fill three fifths;
            // for a height of 800 the rows are 160 and the iOS icons 160 / 1.5 ≈ 106.7.
            double rowHeight = Application.Current.MainPage.Height / 5;
            //For iOS resize the images
            if (Device.RuntimePlatform == "iOS")
            { 
                imgStores.HeightRequest = rowHeight / 1.5;
                imgAbout.HeightRequest = rowHeight / 1.5;
                imgCall.HeightRequest = rowHeight / 1.5;
                imgCatalog.HeightRequest = rowHeight / 1.5;
                imgLanguage.HeightRequest = rowHeight / 1.5;
                imgOrder.HeightRequest = rowHeight / 1.5;
            }
            grid.RowDefinitions.Add(new RowDefinition { Height = rowHeight });
            grid.RowDefinitions.Add(new RowDefinition { Height = rowHeight });
            grid.RowDefinitions.Add(new RowDefinition { Height = rowHeight });
        }
        //--------------------------------------------------------------------------------
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            
            if (showAnimationOnce)
            {
                showAnimationOnce = false;

                // Each frame is offset by 150 units in the direction of its own corner or side, so
                // the later slide back to 0,0 makes the tiles converge on their places.
                frameOrder.TranslationX = -150;
                frameOrder.TranslationY = -150;
                frameCall.TranslationY = -150;
                frameCall.TranslationX = 150;
                frameStores.TranslationX = -150;
                frameCatalog.TranslationX = 150;

                frameLanguage.TranslationX = -150;
                frameLanguage.TranslationY = 150;
                frameAbout.TranslationY = 150;
                frameAbout.TranslationX = 150;

                // Short yield so the offsets above are in place before the translate animations
                // start from them.
                await Task.Delay(5);

                // The slide is started without awaiting, so the 1400 ms delay below overlaps the
                // 1500 ms animation and the grid is enabled 100 ms before it ends.
                InitGridColumnsAnimation(1500);

                await Task.Delay(1400);

                grid.IsEnabled = true;
            }

            // Clears the busy flag on every appearance, which re-enables the tiles after returning
            // from a page pushed by any handler.
            eventIsRaised = false;
        }
        //--------------------------------------------------------------------------------
        void InitGridColumnsAnimation(uint animationTime)
        {
            // TranslateTo is not awaited here, so all six frames move at the same time.
            frameOrder.TranslateTo(0, 0, animationTime, Easing.CubicInOut);
            frameCall.TranslateTo(0, 0, animationTime, Easing.CubicInOut);
            frameAbout.TranslateTo(0, 0, animationTime, Easing.CubicInOut);
            frameLanguage.TranslateTo(0, 0, animationTime, Easing.CubicInOut);
            frameStores.TranslateTo(0, 0, animationTime, Easing.CubicInOut);
            frameCatalog.TranslateTo(0, 0, animationTime, Easing.CubicInOut);
        }
        //--------------------------------------------------------------------------------
        async void TouchEff_Order(Xamarin.Forms.VisualElement sender, TouchCompletedEventArgs args)
        {
            try
            {
                if (eventIsRaised == true)
                    return;

                eventIsRaised = true;

                // A non-zero StoreID with GroupID 0 opens a single store directly; any other
                // combination, including StoreID 0, shows the store list instead.
                int storeID = CompanyInfoHelper.StoreID;
                int groupID = CompanyInfoHelper.GroupID;

                if (storeID != 0 && groupID == 0)
                {
                    (bool storesLoaded, List<StoresClass> stores) = await WebApiHelper.GetStores(null, source.Token, true, CompanyInfoHelper.StoreID, CompanyInfoHelper.GroupID, 0, 0, 0, 0, 5);
                    if (storesLoaded)
                    {
                        // Only the first returned store is used; if the request reports failure,
                        // the handler ends without navigating.
                        var store = stores[0];
                        if (!store.Status)
                        {
                            // An empty closed-store message falls back to the generic closed text
                            // from the resources.
                            string msg = store.ClosedStoreMessage != "" ? store.ClosedStoreMessage : SelfOrder.Resources.AppResources.StoreIsClosed;
                            await DisplayAlert(SelfOrder.Resources.AppResources.Warning, msg, SelfOrder.Resources.AppResources.OK);
                            return;
                        }
                        if (store.EnableCatalogs)
                        {
                            (bool catalogsLoaded, List<InventoryCatalogClass> catalogs) = await WebApiHelper.GetInventoryCatalog(source.Token, store.StoreID, store.DatabaseName);
                            if (catalogsLoaded)
                            {
                                // The sheet lists catalog names; choosing Cancel or dismissing it
                                // returns before any navigation.
                                string action = await DisplayActionSheet(SelfOrder.Resources.AppResources.CatalogSelection, SelfOrder.Resources.AppResources.Cancel, null, catalogs.Select(x => x.CatalogName).ToArray());
                                if (action == SelfOrder.Resources.AppResources.Cancel || string.IsNullOrWhiteSpace(action))
                                    return;
                                else
                                {
                                    // The catalog is found by matching the chosen name, so with
                                    // duplicate names the first match's ID is taken; the ID is
                                    // stored on the store object that the items page receives.
                                    store.CatalogID = catalogs.Where(x => x.CatalogName == action).Select(x => x.CatalogID).FirstOrDefault();
                                    await Navigation.PushAsync(new ItemsPage(store));
                                }
                            }
                        }
                        else
                        { 
                            await Navigation.PushAsync(new ItemsPage(store));
                            return;
                        }

                    }
                }
                else
                {
                    await Task.Delay(100);
                    await Navigation.PushAsync(new StoresPage());
                    return;
                }
            }
            finally
            {
                // Runs on every exit, including the early returns and after navigation, so the
                // order tile never stays locked; this is the only handler that clears the flag in
                // a finally block.
                eventIsRaised = false;
            }
        }
        //--------------------------------------------------------------------------------
        async void TouchEff_Call(Xamarin.Forms.VisualElement sender, TouchCompletedEventArgs args)
        {
            if (eventIsRaised == true)
                return;

            eventIsRaised = true;

            // Each navigation handler waits 100 ms after the touch completes and then pushes its
            // page, with the busy flag still set.
            await Task.Delay(100);
            await Navigation.PushAsync(new ContactPage());
        }
        //--------------------------------------------------------------------------------
        async void TouchEff_Stores(Xamarin.Forms.VisualElement sender, TouchCompletedEventArgs args)
        {
            if (eventIsRaised == true)
                return;

            eventIsRaised = true;
            
            await Task.Delay(100);
            await Navigation.PushAsync(new AboutStoresPage());
        }
        //--------------------------------------------------------------------------------
        async void TouchEff_Catalog(Xamarin.Forms.VisualElement sender, TouchCompletedEventArgs args)
        {
            if (eventIsRaised == true)
                return;

            eventIsRaised = true;

            await Task.Delay(100);
            await Navigation.PushAsync(new InventoryCatalogPage());
        }
        //--------------------------------------------------------------------------------
        async void TouchEff_Language(Xamarin.Forms.VisualElement sender, TouchCompletedEventArgs args)
        {
            if (eventIsRaised == true)
                return;

            eventIsRaised = true;

            await Task.Delay(100);
            // Returns the chosen label, the cancel text, or null if dismissed; only the two
            // language labels change anything in InitLanguage.
            var message = await DisplayActionSheet("Επιλογή Γλώσσας", "Άκυρο", null, new string[] { "Ελληνικά", "English" });
            InitLanguage(message);

            // No page is pushed here, so the flag has to be cleared directly or OnAppearing would
            // not run to reset it.
            eventIsRaised = false;
        }
        //--------------------------------------------------------------------------------
        async void TouchEff_About(Xamarin.Forms.VisualElement sender, TouchCompletedEventArgs args)
        {
            if (eventIsRaised == true)
                return;

            eventIsRaised = true;

            await Task.Delay(100);
            await Navigation.PushAsync(new AboutPage());
        }
        //--------------------------------------------------------------------------------
        void InitLanguage(string language)
        {
            // Only the tile labels are rewritten; any other value, such as the cancel text or
            // null, matches no case and leaves them as they were.
            switch (language)
            {
                case "Ελληνικά":
                    lblOrder.Text = "Νέα Παραγγελία";
                    lblCall.Text = "Επικοινωνία";
                    lblStores.Text = "Καταστήματα";
                    lblCatalog.Text = "Προϊόντα";
                    lblLanguage.Text = "Γλώσσα";
                    lblAbout.Text = "Σχετικά";
                    break; 
                case "English":
                    lblOrder.Text = "New Order";
                    lblCall.Text = "Contact";
                    lblStores.Text = "Stores";
                    lblCatalog.Text = "Products";
                    lblLanguage.Text = "Language";
                    lblAbout.Text = "About";
                    break;
            }
        }
        //--------------------------------------------------------------------------------
    }
}
