using Newtonsoft.Json;
using SelfOrder.Helpers;
using SelfOrder.Models;
using SelfOrder.Objects;
using SelfOrder.Resources;
using SelfOrder.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelfOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExtrasPage : ContentPage
    {
        double TotalPrice;
        int TotalQuantity = 0;
        List<Models.GetExtraResultLine> selectedExtrasList = new List<Models.GetExtraResultLine>();

        Models.MenuLineType MenuLineType;

        private DevExpress.XamarinForms.Navigation.DrawerView drawerView;
        private CollectionView listviewExtras;
        private StackLayout headerLayout;
        private FFImageLoading.Forms.CachedImage mainImage;
        private StackLayout layoutItemInfo;
        private Label lblTitle;
        private Label lblInfo;
        private Label lblPrice;
        private Frame frameComments;
        private MyEditor lblComments;
        private StackLayout bottomActionBar;
        private StackLayout stackLayoutBottomMenu;
        private StackLayout layoutMinus;
        private Label lblQuantity;
        private StackLayout layoutPlus;
        private Frame frameAddNewItem;
        private Label lblAddNewItem;
        private Frame actionBar;
        private StackLayout stackLayoutActionBar;
        private Frame btnBack;
        private Label lblHeaderTitle;
        private Syncfusion.XForms.Border.SfBorder headerDrawerLayout;
        private Label lblHeader;
        private Syncfusion.ListView.XForms.SfListView listviewSelectedExtras;
        private StackLayout footerDrawerLayout;

        public ExtrasPage(List<Models.GetExtraResultLine> selectedList, double totalPrice, int TotalItemsQuantity, Models.MenuLineType SelectedMenuLineType)
        {
            InitializeComponent();

            // Every page instance starts with a quantity of 1, regardless of the totals passed in.
            lblQuantity.Text = "1";
            TotalPrice = totalPrice;
            TotalQuantity = TotalItemsQuantity;

            listviewExtras.SelectionMode = Xamarin.Forms.SelectionMode.None;

            MenuLineType = SelectedMenuLineType;
            lblTitle.Text = SelectedMenuLineType.Description;
            lblPrice.Text = SelectedMenuLineType.CalculatedPriceStr;
            lblInfo.Text = SelectedMenuLineType.Comment;

            // The image path is appended to the configured source; new Uri throws if the result is
            // not an absolute URI.
            string URI = StaticClass.AppSettings.ImagesToShowSource + SelectedMenuLineType.Image;

            mainImage.Source = new UriImageSource
            {
                Uri = new Uri(URI),
                CachingEnabled = true,
            };

            // Loading may block on a network request, so it runs off the UI thread; the
            // constructor returns before the extras arrive.
            Task.Run(() =>
            {
                getExtras();
            });
        }

        private void InitializeComponent()
        {
            IVisual frameVisual = Device.RuntimePlatform == Device.iOS ? VisualMarker.Material : VisualMarker.Default;

            NavigationPage.SetHasNavigationBar(this, false);
            Title = "Επιλογή εξτρά";

            var lengthConverter = new DevExpress.XamarinForms.Navigation.Internal.TabItemLengthConverter();

            drawerView = new DevExpress.XamarinForms.Navigation.DrawerView
            {
                DrawerPosition = DevExpress.XamarinForms.Navigation.Position.Bottom,
                DrawerBackgroundColor = Color.Transparent,
                DrawerShadowColor = Color.Transparent,
                DrawerShadowHeight = 0,
            };
            drawerView.SetValue(DevExpress.XamarinForms.Navigation.DrawerView.DrawerHeightProperty, lengthConverter.ConvertFromInvariantString("Auto"));
            drawerView.SetValue(DevExpress.XamarinForms.Navigation.DrawerView.DrawerHeaderHeightProperty, lengthConverter.ConvertFromInvariantString("Auto"));
            drawerView.SetValue(DevExpress.XamarinForms.Navigation.DrawerView.DrawerFooterHeightProperty, lengthConverter.ConvertFromInvariantString("Auto"));
            drawerView.SetBinding(DevExpress.XamarinForms.Navigation.DrawerView.AreGesturesEnabledProperty, new Binding("IsDrawerOpened", source: RelativeBindingSource.Self));

            var mainLayout = new AbsoluteLayout();

            // Extras list with the item header and the comments footer
            listviewExtras = new CollectionView
            {
                Margin = new Thickness(0, 0, 0, 70),
                BackgroundColor = Color.White,
                SelectionMode = Xamarin.Forms.SelectionMode.None,
            };
            AbsoluteLayout.SetLayoutFlags(listviewExtras, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(listviewExtras, new Rectangle(0, 0, 1, 1));

            headerLayout = new StackLayout
            {
                Margin = new Thickness(0, 0, 0, 20),
                BackgroundColor = Color.White,
            };

            mainImage = new FFImageLoading.Forms.CachedImage
            {
                DownsampleToViewSize = true,
                FadeAnimationEnabled = false,
                FadeAnimationDuration = 0,
                LoadingDelay = 0,
                CacheDuration = TimeSpan.FromDays(10),
                Aspect = Aspect.Fill,
            };
            headerLayout.Children.Add(mainImage);

            layoutItemInfo = new StackLayout
            {
                Margin = new Thickness(10, 10, 10, 10),
                Spacing = 0,
            };

            lblTitle = new Label
            {
                FontSize = 20,
                TextColor = Color.Black,
            };
            layoutItemInfo.Children.Add(lblTitle);

            lblInfo = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 2,
                FontSize = 16,
                TextColor = Color.Gray,
            };
            var infoTapGesture = new TapGestureRecognizer();
            infoTapGesture.Tapped += TapGestureRecognizer_Tapped;
            lblInfo.GestureRecognizers.Add(infoTapGesture);
            layoutItemInfo.Children.Add(lblInfo);

            lblPrice = new Label
            {
                FontSize = 16,
                TextColor = Color.Black,
            };
            layoutItemInfo.Children.Add(lblPrice);

            headerLayout.Children.Add(layoutItemInfo);
            listviewExtras.Header = headerLayout;

            var extrasTemplateLoader = new ExtrasItemTemplate { root = this };
            var extrasTemplate = new DataTemplate(extrasTemplateLoader.LoadDataTemplate);
            extrasTemplateLoader.parentValues = new object[] { extrasTemplate, listviewExtras, mainLayout, drawerView, this };
            listviewExtras.ItemTemplate = extrasTemplate;

            var footerLayout = new StackLayout();

            frameComments = new Frame
            {
                Padding = new Thickness(0),
                HasShadow = true,
                CornerRadius = 10,
                Margin = new Thickness(5, 5, 5, 5),
                Visual = frameVisual,
            };

            var commentsLayout = new StackLayout();

            var lblCommentsTitle = new Label
            {
                FontSize = 16,
                TextColor = Color.Black,
                Margin = new Thickness(20, 10, 20, 0),
                Text = AppResources.Comments,
            };
            commentsLayout.Children.Add(lblCommentsTitle);

            lblComments = new MyEditor
            {
                HeightRequest = 100,
                BackgroundColor = Color.FromRgb(252, 252, 252),
                Margin = new Thickness(20, 0, 20, 20),
                FontSize = 16,
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Placeholder = AppResources.ExtrasComments,
            };
            commentsLayout.Children.Add(lblComments);

            frameComments.Content = commentsLayout;
            footerLayout.Children.Add(frameComments);
            footerLayout.Children.Add(new StackLayout { HeightRequest = 20 });

            listviewExtras.Footer = footerLayout;
            mainLayout.Children.Add(listviewExtras);

            // Bottom bar with quantity and add button
            bottomActionBar = new StackLayout { Spacing = 0 };
            AbsoluteLayout.SetLayoutFlags(bottomActionBar, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
            AbsoluteLayout.SetLayoutBounds(bottomActionBar, new Rectangle(0, 1, 1, AbsoluteLayout.AutoSize));

            bottomActionBar.Children.Add(new BoxView
            {
                HeightRequest = 0.5,
                BackgroundColor = Color.Gray,
            });

            var bottomBarContent = new StackLayout
            {
                Margin = new Thickness(5),
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
            };

            stackLayoutBottomMenu = new StackLayout
            {
                Margin = new Thickness(10, 0, 0, 0),
                HeightRequest = 40,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
            };

            var frameMinus = new Frame
            {
                Padding = new Thickness(0),
                CornerRadius = 10,
                HasShadow = true,
                WidthRequest = 40,
                BackgroundColor = Color.Wheat,
                Visual = frameVisual,
            };

            layoutMinus = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
            };
            layoutMinus.SetValue(TouchEffect.TouchEff.NativeAnimationProperty, true);
            var minusTouch = new TouchEffect.TouchEff();
            minusTouch.Completed += Minus_Event;
            layoutMinus.Effects.Add(minusTouch);

            layoutMinus.Children.Add(new Label
            {
                Text = "-",
                TextColor = Color.Black,
                FontSize = 24,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
            });

            frameMinus.Content = layoutMinus;
            stackLayoutBottomMenu.Children.Add(frameMinus);

            lblQuantity = new Label
            {
                Text = "1",
                TextColor = Color.Black,
                FontSize = 24,
                FontAttributes = FontAttributes.Bold,
                HeightRequest = 40,
                WidthRequest = 50,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
            };
            stackLayoutBottomMenu.Children.Add(lblQuantity);

            var framePlus = new Frame
            {
                Padding = new Thickness(0),
                CornerRadius = 10,
                HasShadow = true,
                WidthRequest = 40,
                BackgroundColor = Color.Wheat,
                Visual = frameVisual,
            };

            layoutPlus = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
            };
            layoutPlus.SetValue(TouchEffect.TouchEff.NativeAnimationProperty, true);
            var plusTouch = new TouchEffect.TouchEff();
            plusTouch.Completed += Plus_Event;
            layoutPlus.Effects.Add(plusTouch);

            layoutPlus.Children.Add(new Label
            {
                Text = "+",
                TextColor = Color.Black,
                FontSize = 24,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
            });

            framePlus.Content = layoutPlus;
            stackLayoutBottomMenu.Children.Add(framePlus);

            bottomBarContent.Children.Add(stackLayoutBottomMenu);

            frameAddNewItem = new Frame
            {
                HeightRequest = 55,
                Padding = new Thickness(0),
                CornerRadius = 10,
                HasShadow = true,
                WidthRequest = 150,
                BackgroundColor = Color.Wheat,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Visual = frameVisual,
            };

            var layoutAddNewItem = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
            };
            layoutAddNewItem.SetValue(TouchEffect.TouchEff.NativeAnimationProperty, true);
            var addTouch = new TouchEffect.TouchEff();
            addTouch.Completed += Add_Event;
            layoutAddNewItem.Effects.Add(addTouch);

            lblAddNewItem = new Label
            {
                Text = AppResources.Add,
                TextColor = Color.Black,
                FontSize = 16,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
            };
            layoutAddNewItem.Children.Add(lblAddNewItem);

            frameAddNewItem.Content = layoutAddNewItem;
            bottomBarContent.Children.Add(frameAddNewItem);

            bottomActionBar.Children.Add(bottomBarContent);
            mainLayout.Children.Add(bottomActionBar);

            // Top action bar
            actionBar = new Frame
            {
                IsVisible = false,
                HasShadow = true,
                BackgroundColor = Color.White,
                Visual = frameVisual,
            };
            AbsoluteLayout.SetLayoutFlags(actionBar, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
            AbsoluteLayout.SetLayoutBounds(actionBar, new Rectangle(0, 0, 1, 0));
            mainLayout.Children.Add(actionBar);

            stackLayoutActionBar = new StackLayout
            {
                BackgroundColor = Color.Transparent,
                Spacing = 0,
                Margin = new Thickness(0),
                Padding = new Thickness(10, 5, 5, 10),
                Orientation = StackOrientation.Horizontal,
            };
            AbsoluteLayout.SetLayoutFlags(stackLayoutActionBar, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
            AbsoluteLayout.SetLayoutBounds(stackLayoutActionBar, new Rectangle(0, 0, 1, AbsoluteLayout.AutoSize));

            btnBack = new Frame
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(0),
                Opacity = 0.6,
                BackgroundColor = Color.White,
                HeightRequest = 37,
                WidthRequest = 37,
                HasShadow = false,
                CornerRadius = 19,
            };

            var layoutBack = new StackLayout { Padding = new Thickness(1) };
            layoutBack.SetValue(TouchEffect.TouchEff.NativeAnimationProperty, true);
            var backTouch = new TouchEffect.TouchEff();
            backTouch.Completed += BackButton_Event;
            layoutBack.Effects.Add(backTouch);

            layoutBack.Children.Add(new FFImageLoading.Svg.Forms.SvgCachedImage
            {
                FadeAnimationEnabled = false,
                FadeAnimationDuration = 0,
                LoadingDelay = 0,
                Source = "imgBack.svg",
                Margin = new Thickness(5),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            });

            btnBack.Content = layoutBack;
            stackLayoutActionBar.Children.Add(btnBack);

            lblHeaderTitle = new Label
            {
                IsVisible = false,
                Margin = new Thickness(5, 0, 0, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.Black,
                FontSize = 24,
            };
            AbsoluteLayout.SetLayoutFlags(lblHeaderTitle, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(lblHeaderTitle, new Rectangle(0.15, 0.01, 35, AbsoluteLayout.AutoSize));
            stackLayoutActionBar.Children.Add(lblHeaderTitle);

            mainLayout.Children.Add(stackLayoutActionBar);

            drawerView.MainContent = mainLayout;

            // Drawer header
            headerDrawerLayout = new Syncfusion.XForms.Border.SfBorder
            {
                BorderColor = Color.Transparent,
                BorderThickness = new Thickness(0),
                BorderWidth = 0,
                HasShadow = false,
                BackgroundColor = Color.White,
                CornerRadius = new Thickness(10, 10, 0, 0),
            };

            var headerDrawerContent = new StackLayout { Spacing = 5 };

            headerDrawerContent.Children.Add(new Frame
            {
                HeightRequest = 5,
                CornerRadius = 5,
                Margin = new Thickness(0, 10, 0, 0),
                Padding = new Thickness(0),
                HasShadow = false,
                WidthRequest = 40,
                BackgroundColor = Color.LightGray,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
            });

            lblHeader = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                Margin = new Thickness(10, 0, 0, 0),
                Text = "-",
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.End,
                TextColor = Color.Black,
                MaxLines = 1,
                FontSize = 22,
            };
            headerDrawerContent.Children.Add(lblHeader);

            headerDrawerContent.Children.Add(new BoxView
            {
                Margin = new Thickness(5, 5, 5, 0),
                HeightRequest = 0.5,
                BackgroundColor = Color.Gray,
            });

            headerDrawerLayout.Content = headerDrawerContent;
            drawerView.DrawerHeaderContent = headerDrawerLayout;

            // Drawer content
            listviewSelectedExtras = new Syncfusion.ListView.XForms.SfListView
            {
                AutoFitMode = Syncfusion.ListView.XForms.AutoFitMode.Height,
                BackgroundColor = Color.White,
                SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Multiple,
            };
            listviewSelectedExtras.Loaded += listviewSelectedExtras_Loaded;

            var selectedExtrasTemplateLoader = new SelectedExtrasItemTemplate { root = this };
            var selectedExtrasTemplate = new DataTemplate(selectedExtrasTemplateLoader.LoadDataTemplate);
            selectedExtrasTemplateLoader.parentValues = new object[] { selectedExtrasTemplate, listviewSelectedExtras, drawerView, this };
            listviewSelectedExtras.ItemTemplate = selectedExtrasTemplate;

            drawerView.DrawerContent = listviewSelectedExtras;

            // Drawer footer
            footerDrawerLayout = new StackLayout
            {
                BackgroundColor = Color.White,
                Spacing = 0,
                VerticalOptions = LayoutOptions.End,
            };

            footerDrawerLayout.Children.Add(new BoxView
            {
                HeightRequest = 0.5,
                BackgroundColor = Color.Gray,
            });

            var footerButtonsLayout = new StackLayout
            {
                Margin = new Thickness(5),
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
            };

            var frameCancel = new Frame
            {
                HeightRequest = 55,
                Padding = new Thickness(0),
                CornerRadius = 10,
                HasShadow = true,
                WidthRequest = 150,
                BackgroundColor = Color.Wheat,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Visual = frameVisual,
            };

            var layoutCancel = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
            };
            layoutCancel.SetValue(TouchEffect.TouchEff.NativeAnimationProperty, true);
            var cancelTouch = new TouchEffect.TouchEff();
            cancelTouch.Completed += CancelButton_Event;
            layoutCancel.Effects.Add(cancelTouch);

            layoutCancel.Children.Add(new Label
            {
                Text = AppResources.CancelSelection,
                TextColor = Color.Black,
                FontSize = 16,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
            });

            frameCancel.Content = layoutCancel;
            footerButtonsLayout.Children.Add(frameCancel);

            var frameSave = new Frame
            {
                HeightRequest = 55,
                Padding = new Thickness(0),
                CornerRadius = 10,
                HasShadow = true,
                WidthRequest = 150,
                BackgroundColor = Color.Wheat,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Visual = frameVisual,
            };

            var layoutSave = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
            };
            layoutSave.SetValue(TouchEffect.TouchEff.NativeAnimationProperty, true);
            var saveTouch = new TouchEffect.TouchEff();
            saveTouch.Completed += SaveButton_Event;
            layoutSave.Effects.Add(saveTouch);

            layoutSave.Children.Add(new Label
            {
                Text = AppResources.Save,
                TextColor = Color.Black,
                FontSize = 16,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
            });

            frameSave.Content = layoutSave;
            footerButtonsLayout.Children.Add(frameSave);

            footerDrawerLayout.Children.Add(footerButtonsLayout);
            drawerView.DrawerFooterContent = footerDrawerLayout;

            Content = drawerView;
        }

        private void getExtras()
        {
            // The resajt flag is sent as true only when the previous page is an
            // ExtrasCategoriesPage that has it set.
            bool IsResajt = (App.lastPage != null && App.lastPage is ExtrasCategoriesPage extrasCategoriesPage && extrasCategoriesPage.isResajt);

            if (!App.IsInOfflineMode)
                App.selectedProduct_ExtrasList = RequestServer.SendRequest<List<Models.GetExtraResultLine>>(URLString.GetExtras_WebSaxService + "sSessionID=" + Settings.LoginKey +
                                                                                                            "&sLanguage=" + Settings.AppLanguage +
                                                                                                            "&sCustomerID=" + ParentMenusPage.SelectedMenuLineType.POSID +
                                                                                                            "&sStoreID=" + StaticClass.AppSettings.StoreID +
                                                                                                            "&sExpeditionType=" + StaticClass.isToGo +
                                                                                                            "&sIsOnlyParentItem=0" +
                                                                                                            "&sIsResajt=" + IsResajt,
                                                                                                            Method.GET, "Extras");
            else
            {
                // Offline, a missing entity keeps whatever App.selectedProduct_ExtrasList already
                // held.
                var entity = StaticClass.GetEntityProduct_Extras(StaticClass.offlineProductID);
                if (entity != null)
                    App.selectedProduct_ExtrasList = entity.Extras;
            }

            // ItemsSource must be set on the main thread. A null result leaves the list unchanged
            // instead of clearing it.
            if (App.selectedProduct_ExtrasList != null)
                Device.BeginInvokeOnMainThread(() => listviewExtras.ItemsSource = App.selectedProduct_ExtrasList);
        }

        void listviewExtras_ItemTapped(System.Object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            ExtrasCategoriesPage NewPage;
            Models.GetExtraResultLine SelectedExtra = (Models.GetExtraResultLine)e.DataItem;

            // Picks the page directly beneath this one; the stack must hold at least two pages or
            // the index is out of range.
            var count = (Navigation.NavigationStack.Count - 2);
            Page page = Navigation.NavigationStack[count];

            // When the page below is another ExtrasPage, a fresh ExtrasPage carrying the current
            // selection becomes the return target instead of the stale one.
            if (page is ExtrasPage)
                NewPage = new ExtrasCategoriesPage(SelectedExtra.Code, SelectedExtra.ExtraName, selectedExtrasList, TotalPrice, TotalQuantity, MenuLineType, new ExtrasPage(selectedExtrasList, TotalPrice, TotalQuantity, MenuLineType));
            else
                NewPage = new ExtrasCategoriesPage(SelectedExtra.Code, SelectedExtra.ExtraName, selectedExtrasList, TotalPrice, TotalQuantity, MenuLineType, page);

            NewPage.BackgroundColor = Color.FromHex(StaticClass.AppSettings.BackgroundColor);
            NewPage.CategoryLineType = Models.MenuLineCategoryType.ExtraCategory;

            Navigation.PushAsync(NewPage);
        }

        void btnBack_Clicked(System.Object sender, System.EventArgs e)
        {
            // Same rule as the hardware back button: keep selections on a new ExtrasPage, or fall
            // back to the order page.
            if (selectedExtrasList.Count > 0)
            {
                Page NewPage = new ExtrasPage(selectedExtrasList, TotalPrice, TotalQuantity, MenuLineType);

                NewPage.BackgroundColor = Color.FromHex(StaticClass.AppSettings.BackgroundColor);

                Navigation.PushAsync(NewPage);
            }
            else
            {
                this.Navigation.PushAsync(new OrderPage(false, !Settings.IsTakeMenu, false));
            }
        }

        void listviewSelectedExtras_Loaded(System.Object sender, Syncfusion.ListView.XForms.ListViewLoadedEventArgs e)
        {
            // Subscribing only after the list has loaded keeps selection events raised during
            // initial loading from reaching the handler.
            listviewSelectedExtras.SelectionChanged += ListviewSelectedExtras_SelectionChanged;
        }

        private void ListviewSelectedExtras_SelectionChanged(object sender, Syncfusion.ListView.XForms.ItemSelectionChangedEventArgs e)
        {
            foreach (Models.SelectedProductExtra a in e.AddedItems)
            {
                // Contains check keeps selectedExtrasList free of duplicates when the same extra
                // is re-added.
                if (selectedExtrasList.Contains(a.Extra) == false)
                    selectedExtrasList.Add(a.Extra);
            }

            foreach (Models.SelectedProductExtra a in e.RemovedItems)
            {
                selectedExtrasList.Remove(a.Extra);
            }

            // Detach before replacing SelectedItems below, otherwise the assignment would fire
            // this handler recursively while the selection is being rebuilt.
            listviewSelectedExtras.SelectionChanged -= ListviewSelectedExtras_SelectionChanged;

            var SelectedList = listviewSelectedExtras.SelectedItems;

            // The handler was detached just above, so replacing SelectedItems here does not raise
            // SelectionChanged again and re-enter this method.
            var copy = new List<Models.SelectedProductExtra>(SelectedList.Cast<Models.SelectedProductExtra>());

            // Keep only rows whose extra is still in selectedExtrasList, so the visible selection
            // and the list never disagree. Iterating over SelectedList while removing from the
            // copy avoids modifying the collection being enumerated.
            foreach (Models.SelectedProductExtra p in SelectedList)
            {
                if (selectedExtrasList.Contains(p.Extra) == false)
                    copy.Remove(p);
            }

            listviewSelectedExtras.SelectedItems = new ObservableCollection<object>(copy);

            listviewSelectedExtras.SelectionChanged += ListviewSelectedExtras_SelectionChanged;
        }

        void Minus_Event(System.Object sender, TouchEffect.TouchEffectEventArgs e)
        {
            //Quantity Changed
            var newQuantity = Convert.ToInt16(lblQuantity.Text) - 1;
            // Quantity never drops below 1; for example "1" minus one gives 0, which is shown as
            // "1".
            lblQuantity.Text = (newQuantity <= 0) ? "1" : newQuantity.ToString();
        }

        void Plus_Event(System.Object sender, TouchEffect.TouchEffectEventArgs e)
        {
            //Quantity Changed
            var newQuantity = Convert.ToInt16(lblQuantity.Text) + 1;
            // Convert.ToInt16 on the label text means the counter stays within the Int16 range.
            lblQuantity.Text = (newQuantity <= 0) ? "1" : newQuantity.ToString();
        }

        void Add_Event(System.Object sender, TouchEffect.TouchEffectEventArgs e)
        {
            //Add Product Here

            StaticClass.AddNewExtrasToCart(lblQuantity.Text, selectedExtrasList, lblTitle.Text, lblPrice.Text, mainImage.Source.ToString(), MenuLineType, lblComments.Text);

            // The cart entry is added before the page is dismissed toward the order page, so the
            // order page receives the updated cart.
            StaticClass.OnExtrasDismissed(this, new OrderPage(false, !Settings.IsTakeMenu, false));
        }

        void CancelButton_Event(System.Object sender, TouchEffect.TouchEffectEventArgs e)
        {
            drawerView.IsDrawerOpened = false;
        }

        void SaveButton_Event(System.Object sender, TouchEffect.TouchEffectEventArgs e)
        {
            drawerView.IsDrawerOpened = false;
            var secondSelectedList = listviewSelectedExtras.SelectedItems;

            // Merges the drawer selection into the shared extras list without adding an extra that
            // is already present.
            foreach (Models.SelectedProductExtra p in secondSelectedList)
            {
                if (App.selectedProduct_ExtrasList.Contains(p.Extra) == false)
                    App.selectedProduct_ExtrasList.Add(p.Extra);
            }

            // The constructor never reads its first argument, so null is accepted here; the chosen
            // extras travel through App.selectedProduct_ExtrasList instead.
            ExtrasPage NewPage = new ExtrasPage(null, TotalPrice, TotalQuantity, MenuLineType);

            NewPage.BackgroundColor = Color.FromHex(StaticClass.AppSettings.BackgroundColor);

            Navigation.PushAsync(NewPage);
        }

        void BackButton_Event(System.Object sender, TouchEffect.TouchEffectEventArgs e)
        {
            // The back icon toggles the drawer rather than leaving the page.
            drawerView.IsDrawerOpened = !drawerView.IsDrawerOpened;
        }

        void drawerView_DrawerClosed(System.Object sender, DevExpress.XamarinForms.Navigation.DrawerClosedEventArgs e)
        {
            btnBack.IsVisible = false;
            lblHeaderTitle.IsVisible = false;
        }

        void drawerView_DrawerOpened(System.Object sender, DevExpress.XamarinForms.Navigation.DrawerOpenedEventArgs e)
        {
            btnBack.IsVisible = true;
            lblHeaderTitle.IsVisible = true;
        }

        void Expander_ExpandCollapseAnimationEnded(object sender, System.EventArgs e)
        {
        }

        protected override bool OnBackButtonPressed()
        {
            // An open drawer is closed first and the back press is consumed, so the page stays
            // where it is.
            if (drawerView.IsDrawerOpened)
            {
                drawerView.IsDrawerOpened = false;
                return true;
            }

            // With extras chosen, a new ExtrasPage keeping them is pushed; otherwise the user goes
            // to the order page. Returning true always suppresses the default back navigation.
            if (selectedExtrasList.Count > 0)
            {
                Page NewPage = new ExtrasPage(selectedExtrasList, TotalPrice, TotalQuantity, MenuLineType);

                NewPage.BackgroundColor = Color.FromHex(StaticClass.AppSettings.BackgroundColor);

                Navigation.PushAsync(NewPage);
            }
            else
            {
                this.Navigation.PushAsync(new OrderPage(false, !Settings.IsTakeMenu, false));
            }

            return true;
        }

        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
        }
    }
}
