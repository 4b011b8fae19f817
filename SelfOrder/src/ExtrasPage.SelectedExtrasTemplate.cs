/*
 * Builds the row template for the extras list on the extras page. Each row gets a tap effect wired
 * to ExtrasListViewTap_Event, a two-column grid and a thin separator. The grid's first column
 * holds a selection control and its second holds the name, comments and price labels. The bound
 * item's MultipleSelection decides which control shows: a radio button when it is false, a check
 * box otherwise. Both controls bind IsChecked, so one item state drives either, and every label
 * greys out through CreateUnavailableTrigger when the item's Status is false.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SelfOrder.Objects;
using Plugin.InputKit.Shared.Controls;
using Syncfusion.ListView.XForms;
using TouchEffect;

namespace SelfOrder {
    public partial class ExtrasPage : ContentPage {
        private DataTemplate CreateSelectedExtrasItemTemplate () {
            // The factory runs for each row the list creates, so every row gets its own TouchEff
            // and its own subscription, and all of them report to the same page handler.
            return new DataTemplate(() => {
                var touchEffect = new TouchEff();
                touchEffect.Completed += ExtrasListViewTap_Event;

                var itemLayout = new StackLayout {
                    Spacing = 0,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0)
                };
                itemLayout.SetValue(TouchEff.NativeAnimationProperty, true);
                // The effect sits on the outer layout, so it covers the grid and the separator
                // below it.
                itemLayout.Effects.Add(touchEffect);

                var itemGrid = new Grid {
                    ColumnDefinitions = new ColumnDefinitionCollection {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Auto }
                    },
                    Padding = new Thickness(10, 5, 5, 5),
                    Margin = new Thickness(0)
                };

                var checkBox = new Plugin.InputKit.Shared.Controls.CheckBox {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = 20,
                    HeightRequest = 20
                };
                // The check box and the radio button share cell (0,0) and overlap; the
                // MultipleSelection triggers keep exactly one of them visible.
                Grid.SetRow(checkBox, 0);
                Grid.SetColumn(checkBox, 0);
                checkBox.SetBinding(Plugin.InputKit.Shared.Controls.CheckBox.IsCheckedProperty, "IsChecked");
                checkBox.SetValue(Plugin.InputKit.Shared.Controls.CheckBox.ColorProperty, Color.Gray);
                checkBox.SetValue(Plugin.InputKit.Shared.Controls.CheckBox.IconColorProperty, Color.White);
                checkBox.Type = Plugin.InputKit.Shared.Controls.CheckBox.CheckType.Material;
                checkBox.BoxSizeRequest = 20;

                // Only a MultipleSelection value of exactly false hides the check box. True, null
                // or any other value leaves the default visibility in place.
                var singleSelectionCheckBoxTrigger = new DataTrigger(typeof(Plugin.InputKit.Shared.Controls.CheckBox)) {
                    Binding = new Binding("MultipleSelection"),
                    Value = false
                };
                singleSelectionCheckBoxTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                checkBox.Triggers.Add(singleSelectionCheckBoxTrigger);

                // While the bound IsChecked is true, this trigger sets the box colour to
                // ForestGreen in place of the Gray set above.
                var checkedTrigger = new DataTrigger(typeof(Plugin.InputKit.Shared.Controls.CheckBox)) {
                    Binding = new Binding("IsChecked"),
                    Value = true
                };
                checkedTrigger.Setters.Add(new Setter { Property = Plugin.InputKit.Shared.Controls.CheckBox.ColorProperty, Value = Color.ForestGreen });
                checkBox.Triggers.Add(checkedTrigger);

                itemGrid.Children.Add(checkBox);

                // The radio button starts hidden and only its MultipleSelection trigger shows it.
                // This is the mirror of the check box trigger: false shows the radio, anything
                // else shows the check box.
                var radioButton = new Plugin.InputKit.Shared.Controls.RadioButton {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = 20,
                    HeightRequest = 20,
                    IsVisible = false
                };
                Grid.SetRow(radioButton, 0);
                Grid.SetColumn(radioButton, 0);
                radioButton.SetValue(Plugin.InputKit.Shared.Controls.RadioButton.CircleSizeProperty, 20d);
                radioButton.SetValue(Plugin.InputKit.Shared.Controls.RadioButton.ColorProperty, Color.ForestGreen);
                radioButton.SetValue(Plugin.InputKit.Shared.Controls.RadioButton.CircleColorProperty, Color.Gray);
                radioButton.SetBinding(Plugin.InputKit.Shared.Controls.RadioButton.IsCheckedProperty, "IsChecked");

                var singleSelectionRadioTrigger = new DataTrigger(typeof(Plugin.InputKit.Shared.Controls.RadioButton)) {
                    Binding = new Binding("MultipleSelection"),
                    Value = false
                };
                singleSelectionRadioTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                radioButton.Triggers.Add(singleSelectionRadioTrigger);

                // On iOS the radio button is moved 10 units left with 10 units of right margin;
                // other platforms get a zero margin.
                radioButton.Margin = Device.RuntimePlatform == Device.iOS ? new Thickness(-10, 0, 10, 0) : default(Thickness);

                itemGrid.Children.Add(radioButton);

                var detailsLayout = new StackLayout {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 0,
                    Margin = new Thickness(10, 0, 0, 0)
                };
                Grid.SetRow(detailsLayout, 0);
                Grid.SetColumn(detailsLayout, 1);

                var nameLabel = new Label {
                    FontSize = 16,
                    TextColor = Color.Black
                };
                nameLabel.SetBinding(Label.TextProperty, "Name");
                nameLabel.Triggers.Add(CreateUnavailableTrigger());
                detailsLayout.Children.Add(nameLabel);

                var commentsLabel = new Label {
                    FontSize = 14,
                    TextColor = Color.Gray
                };
                // The item decides through CommentsVisibility whether its comments line takes up
                // space in the row.
                commentsLabel.SetBinding(VisualElement.IsVisibleProperty, "CommentsVisibility");
                commentsLabel.SetBinding(Label.TextProperty, "Comments");
                commentsLabel.Triggers.Add(CreateUnavailableTrigger());
                detailsLayout.Children.Add(commentsLabel);

                var priceLabel = new Label {
                    FontSize = 16,
                    TextColor = Color.Gray
                };
                // The price is formatted to two decimals with a euro sign, so a RetailPrice of 3.5
                // shows as 3.50€. The decimal separator follows the current culture.
                priceLabel.SetBinding(Label.TextProperty, new Binding("RetailPrice", stringFormat: "{0:0.00}€"));
                priceLabel.Triggers.Add(CreateUnavailableTrigger());
                detailsLayout.Children.Add(priceLabel);

                itemGrid.Children.Add(detailsLayout);
                itemLayout.Children.Add(itemGrid);

                // The separator is a 0.5-high line under each row's grid, drawn as part of the row
                // itself.
                var separator = new BoxView {
                    BackgroundColor = Color.Gainsboro,
                    HeightRequest = 0.5
                };
                itemLayout.Children.Add(separator);

                return itemLayout;
            });
        }

        /// <summary>
        /// Each call returns a new trigger, so every label gets its own instance. When Status is
        /// exactly false the text turns DarkGray; any other value leaves the label's own colour,
        /// Black or Gray.
        /// </summary>
        private static DataTrigger CreateUnavailableTrigger () {
            var trigger = new DataTrigger(typeof(Label)) {
                Binding = new Binding("Status"),
                Value = false
            };
            trigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.DarkGray });
            return trigger;
        }
    }
}
