/*
 * Shows a waiting screen that asks the server for the order's status every three seconds until a
 * request succeeds with a non-null response whose Status is nonzero, then pushes SuccessPage with
 * that response.
 */
using SelfOrder.Helpers;
using SelfOrder.Models;
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelfOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PendingPage : ContentPage
    {
        private CancellationTokenSource source = new CancellationTokenSource();
        private StoresClass storeInfo;
        private string guid;
        private bool isAlreadyRun;
        public PendingPage(StoresClass storeInfo, string guid)
        {
            InitializeComponent();
            this.storeInfo = storeInfo;
            this.guid = guid;
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // The flag keeps polling from starting again when the page reappears, such as after
            // returning from SuccessPage.
            if (!isAlreadyRun)
            {
                isAlreadyRun = true;
                OrderMobileResponseClass orderMobileResponse = null;
                bool httpResponse;
                do
                {
                    // The delay comes before each request, so the first query goes out three
                    // seconds after the page appears.
                    await Task.Delay(3000);
                    (httpResponse, orderMobileResponse) = await WebApiHelper.OrderStatus(source.Token, guid, storeInfo.StoreID);
                } while (!httpResponse || orderMobileResponse == null || orderMobileResponse.Status == 0);
                await Navigation.PushAsync(new SuccessPage(storeInfo, orderMobileResponse));
            }
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the user stays on this page while
            // polling runs.
            return true;
        }
    }
}
