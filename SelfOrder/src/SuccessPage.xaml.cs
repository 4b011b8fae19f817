/*
 * Shows the result of a placed order by choosing an animation, a title and a subtitle from the
 * response status. A completed touch then replaces the app's root page with a new navigation
 * stack. The hardware back button is swallowed, so only that touch leaves the page.
 */
using SelfOrder.Models;
using System;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelfOrder {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SuccessPage : ContentPage {
        public SuccessPage(StoresClass storeInfo, OrderMobileResponseClass orderResponse) {
            InitializeComponent ();

            // Only statuses 1 and 2 are handled; any other status leaves the animation and labels
            // as they were.
            if (orderResponse.Status == 1) {
                lottieAnimationView.Animation = "lottieSuccess.json";
                lblTitle.Text = SelfOrder.Resources.AppResources.SuccessfulTitle;
                // A response time of zero falls back to the store's time: response 0 with store 30
                // shows the time as 30'.
                int finalDeliveryTime = (orderResponse.DeliveryTime == 0) ? storeInfo.DeliveryTime : orderResponse.DeliveryTime;
                // Order methods 1 and 2 show the wait time; any other method shows the order
                // number instead.
                if (storeInfo.OrderMethod == 1 || storeInfo.OrderMethod == 2) {
                    lblSubtitle.Text = SelfOrder.Resources.AppResources.SuccessfulText + " " + finalDeliveryTime.ToString() + "'";
                } else {
                    lblSubtitle.Text = SelfOrder.Resources.AppResources.OrderNumberText + " " + orderResponse.OrderNumber.ToString();
                }
            } else if (orderResponse.Status == 2) {
                lblTitle.Text = SelfOrder.Resources.AppResources.NotSuccessfulTitle;
                lottieAnimationView.Animation = "lottieWarning.json";
                lblSubtitle.Text = SelfOrder.Resources.AppResources.NotSuccessfulText;
            }
        }

        /// <summary>
        /// Set once the first touch completes, so repeated touches cannot replace the main page
        /// again.
        /// </summary>
        private bool eventIsRaised = false;

        void TouchEff_Completed(VisualElement sender, TouchEffect.EventArgs.TouchCompletedEventArgs args) {
            if (eventIsRaised) return;

            eventIsRaised = true;

            if (SelfOrder.Resources.AppResources.Store == "Sample Cafe") {
                Application.Current.MainPage = new NavigationPage(new MainPage());
            } else {
                Application.Current.MainPage = new NavigationPage(new MainPage2());
            }
        }
        protected override bool OnBackButtonPressed() {
            // Returning true marks the back press as handled, so the page stays open.
            return true;
        }
    }
}
