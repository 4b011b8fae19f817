/*
 * Sets up the app before its first page is shown: it registers the Syncfusion license, sets the UI
 * culture to the current culture, gives FFImageLoading the shared HTTP client, and initializes the
 * DevExpress editors and navigation before the XAML is loaded.
 */
using System.Globalization;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using FFImageLoading.Svg.Forms;

using DevExpress.XamarinForms.Navigation;
using SelfOrder.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.Licensing;
using XCT = Xamarin.CommunityToolkit.Helpers.XCT;
using System.Threading;

namespace SelfOrder
{
    public partial class App : Application
    {
        public App()
        {
            SyncfusionLicenseProvider.RegisterLicense("YOUR-SYNCFUSION-LICENSE-KEY");

            Thread.CurrentThread.CurrentUICulture = CultureInfo.CurrentCulture;
            FFImageLoading.Config.Configuration.Default.HttpClient = HttpClientHelper.Request();

            DevExpress.XamarinForms.Editors.Initializer.Init();
            DevExpress.XamarinForms.Navigation.Initializer.Init();

            InitializeComponent();

            // The start page sits inside a NavigationPage so pages pushed from it can be popped
            // again with Navigation.PopAsync.
            MainPage = new NavigationPage(new StartingPage())
            {
                BarTextColor = Color.Black
            };
        }
        
        protected override void OnStart() { }
        protected override void OnSleep() { }
        protected override void OnResume() { }
    }
}
