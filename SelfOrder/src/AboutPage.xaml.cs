/*
 * Shows a store list that is fetched once, the first time the page appears, and goes back to the
 * previous page when the back button is touched; two flags keep the fetch and the back navigation
 * from running more than once.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.Extensions;

using TouchEffect.EventArgs;

using SelfOrder.Objects;
using SelfOrder.Helpers;

namespace SelfOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutPage : ContentPage
    {
        bool isAlreadyRun = false;

        bool eventIsRaised = false;

        CancellationTokenSource source = new CancellationTokenSource();

        public AboutPage()
        {
            InitializeComponent();

            stackLayoutActionBar.Margin = new Thickness(0, DependencyService.Get<IStatusBar>().GetHeight(), 0, 0);
        }

        
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // The flag is set before the await, so a second OnAppearing while the fetch is still
            // running does not start another request.
            if (!isAlreadyRun)
            {
                //Get Stores List
                isAlreadyRun = true;
                await WebApiHelper.GetStores(listviewAbout, source.Token, false, CompanyInfoHelper.StoreID, CompanyInfoHelper.GroupID);
            }
        }


        async void BackButton_Event(VisualElement sender, TouchCompletedEventArgs args)
        {
            if (eventIsRaised) { return; } else { eventIsRaised = true; }
            await Task.Delay(100);
            await Navigation.PopAsync();
        }
    }
}
