using FFImageLoading.Svg.Forms;
using Newtonsoft.Json;
using SelfOrder.APIModels;
using SelfOrder.APIModels.API_Send;
using SelfOrder.APIModels.API_Send.API_Add;
using SelfOrder.APIModels.API_Send.API_Checkout;
using SelfOrder.APIModels.API_Send.API_Table;
using SelfOrder.Helpers;
using SelfOrder.Interfaces;
using SelfOrder.Objects;
using SelfOrder.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using TouchEffect;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace SelfOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExtrasPage : ContentPage
    {
        public ExtrasPage()
        {
            InitializeComponent();

            try
            {
                NavigationPage.SetHasNavigationBar(this, false);
                NavigationPage.SetHasBackButton(this, false);
                On<iOS>().SetUseSafeArea(true);

                // Top and bottom margins come from platform services, keeping content clear of
                // notches and system bars.
                GridMain.Margin = new Thickness(0, DependencyService.Get<ISafeAreaTopInset>().SafeAreaInset, 0, DependencyService.Get<ISafeAreaBottomInset>().SafeAreaInset);

                // The method is async void and is not awaited, so page building continues before
                // the status reply arrives, and errors are reported inside it rather than here.
                CheckOrderStatus();
                BuildTabsPage();
            }
            catch (Exception e)
            {
                Stat.ErrorReport(e);
            }

        }

        /// <summary>
        /// A null response or a null Orderstatusblk throws; the catch reports it and no navigation
        /// happens.
        /// </summary>
        async void CheckOrderStatus()
        {
            try
            {
                //CHECK IF BILL HAS BEEN REQUESTED
                IAPI_HttpJsonInterface aPI_HttpJsonInterface = RestService.For<IAPI_HttpJsonInterface>(AppSettings.ServerURL_HTTP);

                string jsonTableQuery = JsonConvert.SerializeObject(new API_Checkout_Order_Query { Check = new API_Check { Tabno = AppSettings.Tabno, Chkno = AppSettings.Chkno } });

                API_Checkout_OrderStatus_Resp api_Checkout_OrderStatus_Resp = await aPI_HttpJsonInterface.API_Checkout_OrderStatus(jsonTableQuery, AppSettings.APIToken);

                // Navigation target 0 is taken unless the status is FULLPAID and the order is
                // unlocked. Execution continues afterwards, so the bill checks below may navigate
                // again.
                if (api_Checkout_OrderStatus_Resp.Orderstatusblk.Status2 != "FULLPAID" || (api_Checkout_OrderStatus_Resp.Orderstatusblk.LockOrder))
                {
                    await Stat.NavigationHelper(0, true, true);
                }

                // BillRequested is compared as a string; values other than "False" and
                // "CounterBill" cause no navigation.
                if (AppSettings.BillRequested == "False")
                {
                    await Stat.NavigationHelper(3, true, true);
                }
                else if (AppSettings.BillRequested == "CounterBill")
                {
                    await Stat.NavigationHelper(2, true, true);
                }
            }
            catch (Exception e)
            {
                Stat.ErrorReport(e);
            }
        }

        void BuildTabsPage()
        {
            try
            {
                List<API_Item_BillItem> GenericItems = new List<API_Item_BillItem>();
                // Only items flagged as generic are listed. Every price is formatted with the
                // current culture's currency symbol and two decimals.
                GenericItems = AppSettings.BillItems.Where(x => x.Genericitem == true).ToList();

                foreach (var item in GenericItems)
                {
                    string StrPrice;
                    string StrName = item.Item.Itemname;
                    // With a second price the label shows both, e.g. 4.5 and 6 give "$4.50/$6.00"
                    // in en-US; otherwise only Price1 is shown.
                    if (item.Price2 > 0)
                    {
                        StrPrice = string.Format("{0:C2}", item.Price1) + "/" + string.Format("{0:C2}", item.Price2);
                    }
                    else
                    {
                        StrPrice = string.Format("{0:C2}", item.Price1);
                    }
                    GenericItemList.Add(new GenericItem
                    {
                        GenericItemName = StrName,
                        GenericItemPrice = StrPrice,
                    });
                }

                bool Favoritesenabled;
                // A missing settings chain throws and is swallowed, leaving FavoritesEnabled
                // unchanged. A null flag counts as enabled.
                try
                {
                    Favoritesenabled = AppSettings.BillMain.Menugroup.Groupsetting.Tabs.Favoritesenabled == null ? true : (bool)AppSettings.BillMain.Menugroup.Groupsetting.Tabs.Favoritesenabled;
                    FavoritesEnabled = Favoritesenabled;
                }
                catch
                {

                }

                // One try covers all four flags, so an exception in any of them leaves that flag
                // and the later ones at their previous values.
                try
                {
                    AppSettings.Popularenabled = AppSettings.BillMain.Menugroup.Groupsetting.Tabs.Popularenabled == null ? true : (bool)AppSettings.BillMain.Menugroup.Groupsetting.Tabs.Popularenabled;
                    AppSettings.Sidesenabled = AppSettings.BillMain.Menugroup.Groupsetting.Tabs.Sidesenabled == null ? true : (bool)AppSettings.BillMain.Menugroup.Groupsetting.Tabs.Sidesenabled;
                    AppSettings.Drinksenabled = AppSettings.BillMain.Menugroup.Groupsetting.Tabs.Drinksenabled == null ? true : (bool)AppSettings.BillMain.Menugroup.Groupsetting.Tabs.Drinksenabled;
                    AppSettings.Quickpicenabled = AppSettings.BillMain.Menugroup.Groupsetting.Tabs.Quickpicenabled == null ? true : (bool)AppSettings.BillMain.Menugroup.Groupsetting.Tabs.Quickpicenabled;
                }
                catch
                {

                }
            }
            catch (Exception e)
            {
                Stat.ErrorReport(e);
            }
        }

        DataTemplate CreateExtrasItemTemplate()
        {
            return new DataTemplate(() =>
            {
                StackLayout stackItem = new StackLayout();
                // A headless layout adds no native view of its own; it only wraps the frame.
                CompressedLayout.SetIsHeadless(stackItem, true);

                Frame frameItem = new Frame
                {
                    Margin = new Thickness(5),
                    Padding = new Thickness(0),
                    HasShadow = true,
                    CornerRadius = 10f,
                    Visual = Device.RuntimePlatform == Device.iOS ? VisualMarker.Material : VisualMarker.Default,
                };
                frameItem.SetBinding(VisualElement.IsEnabledProperty, "Enabled");

                TapGestureRecognizer tapItem = new TapGestureRecognizer();
                // Tap and touch-effect completion both call GridTap_Event, so one tap may raise it
                // from each source.
                tapItem.Tapped += GridTap_Event;
                frameItem.GestureRecognizers.Add(tapItem);

                TouchEff touchItem = new TouchEff();
                touchItem.Completed += GridTap_Event;
                frameItem.Effects.Add(touchItem);
                // The native touch animation is set on Android here and on iOS on the inner grid,
                // so each platform animates one element.
                frameItem.SetValue(TouchEff.NativeAnimationProperty, Device.RuntimePlatform == Device.Android);

                Grid gridItem = new Grid
                {
                    Padding = new Thickness(20, 5, 0, 0),
                    Margin = new Thickness(0, 0, 0, 5),
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                };
                gridItem.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                gridItem.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                gridItem.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                gridItem.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                gridItem.SetValue(TouchEff.NativeAnimationProperty, Device.RuntimePlatform == Device.iOS);

                Label lblName = new Label
                {
                    FontSize = 16,
                    TextColor = Color.Black,
                };
                Grid.SetColumn(lblName, 0);
                Grid.SetRow(lblName, 0);
                lblName.SetBinding(Label.TextProperty, "MainGroupItemName");
                // The trigger compares Enabled against the string "False", so the name greys only
                // when the bound value matches that text.
                DataTrigger triggerDisabled = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("Enabled"),
                    Value = "False",
                };
                triggerDisabled.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.DarkGray });
                lblName.Triggers.Add(triggerDisabled);
                gridItem.Children.Add(lblName);

                Label lblRequired = new Label
                {
                    IsVisible = false,
                    Margin = new Thickness(2, 0, 0, 5),
                    FontSize = 14,
                    TextColor = Color.DarkGray,
                };
                Grid.SetColumn(lblRequired, 0);
                Grid.SetRow(lblRequired, 1);
                lblRequired.SetBinding(Label.TextProperty, "RequiredName");
                // Both row-1 labels share a cell; the required text shows only when SelectedExtras
                // equals the empty string and the extras label hides on the same condition, so at
                // most one is visible. A null SelectedExtras matches neither trigger, leaving the
                // extras label shown empty and the required text hidden.
                DataTrigger triggerNoExtras = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("SelectedExtras"),
                    Value = "",
                };
                triggerNoExtras.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                lblRequired.Triggers.Add(triggerNoExtras);
                gridItem.Children.Add(lblRequired);

                Label lblExtras = new Label
                {
                    Margin = new Thickness(2, 0, 0, 5),
                    FontSize = 14,
                    TextColor = Color.ForestGreen,
                };
                Grid.SetColumn(lblExtras, 0);
                Grid.SetRow(lblExtras, 1);
                lblExtras.SetBinding(Label.TextProperty, "SelectedExtras");
                DataTrigger triggerHideExtras = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("SelectedExtras"),
                    Value = "",
                };
                triggerHideExtras.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                lblExtras.Triggers.Add(triggerHideExtras);
                gridItem.Children.Add(lblExtras);

                SvgCachedImage imgArrow = new SvgCachedImage
                {
                    WidthRequest = 15,
                    HeightRequest = 15,
                    Margin = new Thickness(0, 0, 20, 0),
                    Aspect = Aspect.AspectFit,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("imgArrowRight.svg"),
                };
                Grid.SetColumn(imgArrow, 1);
                Grid.SetRowSpan(imgArrow, 2);
                gridItem.Children.Add(imgArrow);

                frameItem.Content = gridItem;
                stackItem.Children.Add(frameItem);
                return stackItem;
            });
        }

        /// <summary>
        /// The back press is handled by popping this page, and returning true stops the platform's
        /// default back action.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            this.Navigation.PopAsync();
            return true;
        }

        private async void GridTap_Event(object sender, EventArgs e)
        {
            // Assumes the frame's parent is a Grid whose first child is a Label bound to an
            // API_Item_BillItem; any other tree or binding context throws on the cast.
            Grid grid = ((Frame)sender).Parent as Grid;
            API_Item_BillItem billItem = (API_Item_BillItem)((Label)grid.Children[0]).BindingContext;

            // The kiosk timer restarts on every tap, before any branch runs.
            Stat.RestartKioskTimer();
            // CallAlert takes precedence; then an item with no modifiers is added directly, and
            // otherwise the page navigates to target 8 with the item.
            if (billItem.CallAlert == true)
            {
                await Stat.callAlert(billItem);
            }
            else if (billItem.Modifiercount == 0)
            {
                await Stat.AddItem(billItem);
            }
            else
            {
                await Stat.NavigationHelper(8, true, true, billItem);
            }
        }
    }
}
