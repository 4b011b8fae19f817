/*
 * Builds the extras page's view tree in code. A bottom drawer wraps an absolute layout that holds
 * the extras list, a fixed bottom bar for quantity and adding, and a hidden top action bar. The
 * drawer itself lists the selected extras with cancel and save buttons. Taps reach the page's
 * handlers through touch effects.
 */
using Newtonsoft.Json;
using SelfOrder.Helpers;
using SelfOrder.Models;
using SelfOrder.Objects;
using SelfOrder.Resources;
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
    public partial class ExtrasPage : ContentPage
    {
        /// <summary>
        /// Swipe gestures work only while the drawer is open, since they are bound to its own
        /// IsDrawerOpened.
        /// </summary>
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
        /// <summary>
        /// Starts at "1".
        /// </summary>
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

        /// <summary>
        /// Children added later draw on top, so the action bar covers the list. The list's bottom
        /// margin of 70 clears the bottom bar: a 55-high button, 5 margin above and below, and a
        /// 0.5 divider.
        /// </summary>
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

            listviewExtras.ItemTemplate = CreateExtrasItemTemplate();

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

            listviewSelectedExtras.ItemTemplate = CreateSelectedExtrasItemTemplate();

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
    }
}
