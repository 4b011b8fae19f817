/*
 * Shows a store's inventory catalog, filling the list view once through WebApiHelper when the page
 * first appears and popping back to the previous page on a back-button touch.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SelfOrder.Objects;
using SelfOrder.Helpers;
using System.Threading;
using System.Threading.Tasks;

namespace SelfOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InventoryCatalogPage : ContentPage
    {
        /// <summary>
        /// Set before the first load so that later appearances of the page do not fetch the menu
        /// again.
        /// </summary>
        bool isAlreadyRun;
        /// <summary>
        /// Never reset, so only the first back touch pops the page and later taps are ignored.
        /// </summary>
        bool eventIsRaised;
        CancellationTokenSource source = new CancellationTokenSource();
        public InventoryCatalogPage()
        {
            InitializeComponent();
            // Offsets the action bar by the platform's status bar height so it sits below the
            // status bar.
            stackLayoutActionBar.Margin = new Thickness(0, DependencyService.Get<IStatusBar>().GetHeight(), 0, 0);
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (!isAlreadyRun)
            {
                isAlreadyRun = true;
                await Task.Delay(100);
                await WebApiHelper.GetInventoryMenu(listviewInventoryCatalog, source.Token,CompanyInfoHelper.StoreID);
            }
        }

        private async void BackButton_Event(VisualElement sender, TouchEffect.EventArgs.TouchCompletedEventArgs args)
        {
            if (eventIsRaised)
                return;
            eventIsRaised = true;
            await Task.Delay(100);
            await Navigation.PopAsync();
        }
    }
}
