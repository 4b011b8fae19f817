/*
 * Builds the data template for each row of the extras list: a rounded, shadowed card holding the
 * item name, a status line beneath it and a right-pointing arrow. All text, enabled state and
 * visibility come from bindings on the bound item (Enabled, MainGroupItemName, RequiredName,
 * SelectedExtras). Both a tap gesture and a touch effect on the card call GridTap_Event. The
 * status line is two labels stacked in one grid cell, and data triggers show the required hint or
 * the chosen extras depending on whether SelectedExtras is an empty string.
 */
using FFImageLoading.Svg.Forms;
using Newtonsoft.Json;
using SelfOrder.Helpers;
using SelfOrder.Objects;
using SelfOrder.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using TouchEffect;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

namespace SelfOrder
{
    public partial class ExtrasPage : ContentPage
    {
        DataTemplate CreateExtrasItemTemplate()
        {
            // The factory runs for each realized cell, so every cell gets its own views, triggers
            // and event subscriptions.
            return new DataTemplate(() =>
            {
                StackLayout stackItem = new StackLayout();
                // Headless layout skips creating a native view for the wrapper stack, which only
                // hosts the frame.
                CompressedLayout.SetIsHeadless(stackItem, true);

                Frame frameItem = new Frame
                {
                    Margin = new Thickness(5),
                    Padding = new Thickness(0),
                    HasShadow = true,
                    CornerRadius = 10f,
                    Visual = Device.RuntimePlatform == Device.iOS ? VisualMarker.Material : VisualMarker.Default,
                };
                // Binding IsEnabled lets the bound item switch a card off, which the name trigger
                // below also shows by graying the text.
                frameItem.SetBinding(VisualElement.IsEnabledProperty, "Enabled");

                TapGestureRecognizer tapItem = new TapGestureRecognizer();
                tapItem.Tapped += GridTap_Event;
                frameItem.GestureRecognizers.Add(tapItem);

                TouchEff touchItem = new TouchEff();
                // The touch effect's Completed event is wired to the same GridTap_Event handler as
                // the tap recognizer.
                touchItem.Completed += GridTap_Event;
                frameItem.Effects.Add(touchItem);
                // Native press animation is turned on for the frame only on Android; the grid
                // below gets it only on iOS.
                frameItem.SetValue(TouchEff.NativeAnimationProperty, Device.RuntimePlatform == Device.Android);

                Grid gridItem = new Grid
                {
                    Padding = new Thickness(20, 5, 0, 0),
                    Margin = new Thickness(0, 0, 0, 5),
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                };
                // Column 0 takes all remaining width for the text, and column 1 sizes itself to
                // the arrow.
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
                // Grays the name when the bound Enabled value matches the trigger value "False".
                DataTrigger triggerDisabled = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("Enabled"),
                    Value = "False",
                };
                triggerDisabled.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.DarkGray });
                lblName.Triggers.Add(triggerDisabled);
                gridItem.Children.Add(lblName);

                // Hidden by default; it shares row 1 with lblExtras, so only one of the two is
                // meant to show.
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
                // Shows the required hint only while SelectedExtras equals the empty string,
                // meaning nothing has been chosen yet.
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
                // Mirrors the trigger on lblRequired: hides the extras text when SelectedExtras is
                // empty, so the two labels never overlap.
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
                // Spanning both rows keeps the arrow vertically centered against the whole card,
                // whether or not row 1 has text.
                Grid.SetRowSpan(imgArrow, 2);
                gridItem.Children.Add(imgArrow);

                frameItem.Content = gridItem;
                stackItem.Children.Add(frameItem);
                return stackItem;
            });
        }
    }
}
