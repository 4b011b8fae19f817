/*
 * Builds in code the view for each row of the order list: a grid with quantity, name, line total
 * and extras, wrapped in a swipe view whose right-side swipe shows delete and edit buttons.
 * CreateOrderItemTemplate hands LoadOrderItemTemplate to a DataTemplate, which calls the loader to
 * build the views for a row. Each swipe button is nested as icon, inside a touch-animated stack,
 * inside a rounded frame, inside a grey stack, using the static helpers below. A tap on the row
 * goes to CollectionViewOrdersTap_Event, and the swipe buttons go to Delete_Event and
 * SwipeEdit_Event.
 */
using FFImageLoading.Svg.Forms;
using SelfOrder.Objects;
using Xamarin.Forms;

namespace SelfOrder
{
    public partial class OrderPage : ContentPage
    {
        /// <summary>
        /// Creates the template for one row of the order list.
        /// </summary>
        /// <returns>The data template.</returns>
        private DataTemplate CreateOrderItemTemplate()
        {
            // Passing the loader method instead of a built view lets the template call it again to
            // build a new set of controls, each with its own handler subscriptions.
            return new DataTemplate(LoadOrderItemTemplate);
        }

        /// <summary>
        /// The load data template.
        /// </summary>
        /// <returns>The data template root.</returns>
        private object LoadOrderItemTemplate()
        {
            // The recognizer is attached to the swipe view further down, so a tap anywhere on the
            // row content raises the tap handler.
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += CollectionViewOrdersTap_Event;

            var deleteImage = CreateSwipeImage("imgDelete.svg");
            var deleteImageLayout = CreateSwipeImageLayout(deleteImage);
            // The margins mirror those of the edit frame (7.5 inside, 15 outside), so the gap
            // between the two buttons is 7.5 + 7.5 = 15, matching the outer edges.
            var deleteFrame = CreateSwipeFrame(new Thickness(7.5, 0.0, 15.0, 0.0), deleteImageLayout);
            var deleteLayout = CreateSwipeItemLayout(deleteFrame);
            var deleteItem = new SwipeItemView
            {
                Content = deleteLayout
            };
            deleteItem.Invoked += Delete_Event;

            var editImage = CreateSwipeImage("imgEdit.svg");
            var editImageLayout = CreateSwipeImageLayout(editImage);
            var editFrame = CreateSwipeFrame(new Thickness(15.0, 0.0, 7.5, 0.0), editImageLayout);
            var editLayout = CreateSwipeItemLayout(editFrame);
            var editItem = new SwipeItemView
            {
                Content = editLayout
            };
            editItem.Invoked += SwipeEdit_Event;

            // The order of the Add calls sets the order of the two buttons in the revealed area.
            var swipeItems = new SwipeItems();
            swipeItems.Add(deleteItem);
            swipeItems.Add(editItem);

            var quantityLabel = new Label
            {
                WidthRequest = 45.0,
                MinimumWidthRequest = 45.0,
                HorizontalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 16.0,
                TextColor = Color.Black
            };
            // The format keeps up to three decimals and drops trailing zeros, so a quantity of 2
            // shows "x2", 1.5 shows "x1.5" and 0.3333 shows "x0.333".
            quantityLabel.SetBinding(Label.TextProperty, new Binding("Quantity", stringFormat: "x{0:0.###}"));
            Grid.SetColumn(quantityLabel, 0);
            Grid.SetRow(quantityLabel, 0);

            var nameLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = 16.0,
                TextColor = Color.Black
            };
            nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
            Grid.SetColumn(nameLabel, 1);
            Grid.SetRow(nameLabel, 0);

            var priceLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.End,
                MinimumWidthRequest = 65.0,
                WidthRequest = 65.0,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                FontSize = 16.0,
                TextColor = Color.Black
            };
            // The format always shows two decimals followed by the euro sign, so a SumPrice of 7.5
            // shows "7.50€"; the decimal separator follows the current culture.
            priceLabel.SetBinding(Label.TextProperty, new Binding("SumPrice", stringFormat: "{0:0.00}€"));
            Grid.SetColumn(priceLabel, 2);
            Grid.SetRow(priceLabel, 0);

            var extrasLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = 14.0,
                TextColor = Color.Gray
            };
            // Extras go in the second row under the name in column 1, in a smaller grey font.
            extrasLabel.SetBinding(Label.TextProperty, new Binding("ExtrasAsString"));
            Grid.SetRow(extrasLabel, 1);
            Grid.SetColumn(extrasLabel, 1);

            var grid = new Grid
            {
                BackgroundColor = Color.FromRgb(250, 250, 250),
                ColumnSpacing = 0.0,
                RowSpacing = 0.0,
                Padding = new Thickness(10.0)
            };
            // The fixed widths of 45 and 65 match the WidthRequest of the quantity and price
            // labels, so only the name column stretches to fill the remaining width.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(45.0) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65.0) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.Children.Add(quantityLabel);
            grid.Children.Add(nameLabel);
            grid.Children.Add(priceLabel);
            grid.Children.Add(extrasLabel);

            var swipeView = new SwipeView
            {
                RightItems = swipeItems,
                Content = grid
            };
            swipeView.GestureRecognizers.Add(tapGestureRecognizer);

            var stackLayout = new StackLayout();
            // Marking the wrapper headless lets Xamarin.Forms skip creating a native view for it,
            // since it adds nothing visible around the swipe view.
            CompressedLayout.SetIsHeadless(stackLayout, true);
            stackLayout.Children.Add(swipeView);
            return stackLayout;
        }

        private static SvgCachedImage CreateSwipeImage(string source)
        {
            return new SvgCachedImage
            {
                Margin = new Thickness(10.0),
                FadeAnimationEnabled = false,
                FadeAnimationDuration = 0,
                LoadingDelay = 0,
                Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString(source),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
        }

        private static StackLayout CreateSwipeImageLayout(View image)
        {
            var layout = new StackLayout
            {
                Spacing = 0.0,
                Margin = new Thickness(0.0),
                Padding = new Thickness(0.0)
            };
            // Turns on the touch effect's native press animation for the icon area.
            layout.SetValue(TouchEffect.TouchEff.NativeAnimationProperty, true);
            layout.Children.Add(image);
            return layout;
        }

        private static CustomFrame CreateSwipeFrame(Thickness margin, View content)
        {
            // The button is a centered 40 by 40 square with 10-unit rounded corners and a shadow;
            // padding is zero so the icon's own 10-unit margin sets the inset.
            return new CustomFrame
            {
                Margin = margin,
                WidthRequest = 40.0,
                HeightRequest = 40.0,
                BackgroundColor = Color.Wheat,
                Padding = new Thickness(0.0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                HasShadow = true,
                CornerRadius = 10f,
                Content = content
            };
        }

        private static StackLayout CreateSwipeItemLayout(View frame)
        {
            // The grey background fills the area behind the frame, making the revealed swipe area
            // stand out from the row's lighter grid background.
            var layout = new StackLayout
            {
                Spacing = 0.0,
                Margin = new Thickness(0.0),
                BackgroundColor = Color.FromRgb(240, 240, 240),
                Orientation = StackOrientation.Vertical
            };
            layout.Children.Add(frame);
            return layout;
        }
    }
}
