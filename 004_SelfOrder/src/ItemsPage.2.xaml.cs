using DevExpress.XamarinForms.Navigation;
using Newtonsoft.Json;
using Plugin.InputKit.Shared.Controls;
using Rg.Plugins.Popup.Services;
using SelfOrder.Models;
using SelfOrder.Resources;
using SelfOrder.StaticClasses;
using SelfOrder.Utilis;
using SelfOrder.ViewModels;
using System.Net.Http;
using TouchEffect;
using TouchEffect.EventArgs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelfOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemsPage : ContentPage
    {

        #region Constructor 

        /// <summary>
        /// Page shell for a store's product list. Only the Android and iOS branches style anything;
        /// on other platforms the tab icon and navigation bar colours are left unchanged.
        /// </summary>
        public ItemsPage()
        {
            InitializeComponent();

            Color sColor;

            // The platform is compared as its string form, so only the exact names "Android" and
            // "iOS" match.
            if ($"{Xamarin.Essentials.DeviceInfo.Platform}" == "Android")
            {
                // Company "10" gets its own bar colour; every other company id falls through to
                // the second colour.
                if (Settings.CompanyId == "10")
                    sColor = Color.FromHex("#f9cd00");
                else
                    sColor = Color.FromHex("#ED2127");

                // Android gets the icon tinted with the bar colour, while iOS uses the plain file.
                this.Icon = Helpers.IconTintConverterAndroid(sColor, "cart.png");
                ((NavigationPage)App.Current.MainPage).BarBackgroundColor = sColor;
                ((NavigationPage)App.Current.MainPage).BarTextColor = Color.White;

            }

            else if($"{Xamarin.Essentials.DeviceInfo.Platform}" == "iOS")
            {
                if (Settings.CompanyId == "10")
                    sColor = Color.FromHex("#f9cd00");
                else
                    sColor = Color.FromHex("#ED2127");

                this.Icon = "cart.png";
                ((NavigationPage)App.Current.MainPage).BarBackgroundColor = sColor;
                ((NavigationPage)App.Current.MainPage).BarTextColor = Color.White;
            }

        }
        #endregion

        #region Fields

        private ItemsViewModel xViewModel;
        #endregion

        #region Methods
        public void btnOpenBasket_Event(VisualElement sender, TouchCompletedEventArgs args)
        {
            // The basket opens only once a store is selected; otherwise the tap does nothing.
            if (!string.IsNullOrEmpty(Settings.SelectedStoreID))
                Helpers.NavigationPush(new BasketPage(), null);
        }

        public void BackButton_Event(VisualElement sender, TouchCompletedEventArgs args)
        {
            Helpers.NavigationPop(null);
        }

        public void SearchButton_Event(VisualElement sender, TouchCompletedEventArgs args)
        {

            Helpers.NavigationPush(new ProductSearchPage(), null);

        }

        private void RenderHeaderPage()
        {

            if(Device.RuntimePlatform==Device.Android)
            {
                
                    // The basket is lifted above the lower action bar by half its height plus 15.
                    layoutBasket.Margin = new Thickness(0, 0, 0, GlobalVariables.intActionBarLayoutDownHeight / 2 + 15);
                    // The negative top margin pulls the action bar up by its full height.
                    actionBar.Margin = new Thickness(0, -GlobalVariables.intActionBarLayoutHeight, 0, 0);
                    
                    stackLayoutActionBar.Margin = new Thickness(0, GlobalVariables.intActionBarLayoutUpHeight + 15, 0, 0);                   

                
            }
            

        }
        #endregion
    }
}
