/*
 * Shows a start page with the store name, and when its Lottie animation finishes, creates local
 * tables for orders and customers, sets the HTTP client for image loading, then replaces the app's
 * main page with a navigation stack.
 */
using System;
using System.Threading;
using FFImageLoading.Config;
using SelfOrder.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelfOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartingPage : ContentPage
    {
        private readonly CancellationTokenSource source = new CancellationTokenSource();

        public StartingPage()
        {
            InitializeComponent();
            lblStore.Text = "Corner Grill";
        }

        private void LottieAnimationView_OnFinishedAnimation(object sender, EventArgs e)
        {
            CreateSqlLiteTables();
            // Image loads that use FFImageLoading's default configuration go through this client.
            Configuration.Default.HttpClient = HttpClientHelper.Request();

            if ("Corner Grill" == "Harbor Cafe")
            {
                Application.Current.MainPage = new NavigationPage(new MainPage());
            }
            else
            {
                // Assigning MainPage discards this start page, so back navigation cannot return to
                // it.
                Application.Current.MainPage = new NavigationPage(new MainPage2());
            }
        }

        private void CreateSqlLiteTables()
        {
            DatabaseHelper.db().CreateTable<Models.OrderClass>();
            DatabaseHelper.db().CreateTable<Models.CustomerClass>();
        }
    }
}
