/*
 * Shows the company's stores in a list view and lets the user navigate back. The store list is
 * requested only on the first OnAppearing, because the isAlreadyRun flag blocks later calls. The
 * eventIsRaised flag lets the back handler pop the page only once.
 */
using FFImageLoading.Forms;
using SelfOrder.Helpers;
using System;
using System.Threading;
using System.Threading.Tasks;
using TouchEffect;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TouchEffect.Delegates;

namespace SelfOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutStoresPage : ContentPage
    {
        bool isAlreadyRun;
        bool eventIsRaised;
        readonly CancellationTokenSource source = new CancellationTokenSource();

        public AboutStoresPage()
        {
            InitializeComponent();

            // Pushes the action bar down by the status bar height, which comes from the platform's
            // IStatusBar service.
            stackLayoutActionBar.Margin = new Thickness(0, DependencyService.Get<Objects.IStatusBar>().GetHeight(), 0, 0);
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            if (!isAlreadyRun)
            {
                isAlreadyRun = true;

                // Fills listviewStores for the current store and group IDs, passing the page's
                // cancellation token.
                await WebApiHelper.GetStores(listviewStores, source.Token, false, CompanyInfoHelper.StoreID, CompanyInfoHelper.GroupID, 0, 0, 0, 0, 20);
            }
        }

        private async void BackButton_Event(VisualElement sender, TouchEffect.EventArgs.TouchCompletedEventArgs args)
        {
            //Prevents the back navigation from running more than once
            if (eventIsRaised)
                return;

            // The flag is set before the first await, so a second touch during the delay returns
            // early.
            eventIsRaised = true;

            await Task.Delay(100);

            await Navigation.PopAsync();
        }
    }
}
