/*
 * Builds the data template for one row of the items list as a shadowed card. Inside the card, a
 * grid holds a stack of name, comments and price labels on the left and a rounded, cached image on
 * the right. Every view binds to its item's properties by name, so the item type must expose Name,
 * Comments, Status and the visibility, price and image properties used here. While Status matches
 * "False", all three labels turn dark gray. Taps on a card go through a touch effect to the page's
 * GridTap_Event handler.
 */
using System;
using FFImageLoading.Forms;
using TouchEffect;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelfOrder
{
    public partial class ItemsPage : ContentPage
    {
        private DataTemplate CreateItemTemplate()
        {
            // The loader lambda runs for each cell the list creates, so each card gets its own
            // views, touch effect and handler subscription.
            return new DataTemplate(loadTemplate: () =>
            {
                var touchEffect = new TouchEff();
                touchEffect.Completed += GridTap_Event;

                var nameLabel = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 2,
                    FontSize = 16d,
                    TextColor = Color.Black
                };
                nameLabel.SetBinding(Label.TextProperty, "Name");
                // The trigger applies while the bound Status equals "False", overriding the black
                // text color. When Status changes, the label returns to its set color.
                var nameTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("Status"),
                    Value = "False"
                };
                nameTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.DarkGray });
                nameLabel.Triggers.Add(nameTrigger);

                var commentsLabel = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 2,
                    FontSize = 14d,
                    TextColor = Color.Gray
                };
                // When CommentsVisibility is false, the label is hidden and the zero-spacing stack
                // closes the gap, so the price sits directly under the name.
                commentsLabel.SetBinding(VisualElement.IsVisibleProperty, "CommentsVisibility");
                commentsLabel.SetBinding(Label.TextProperty, "Comments");
                var commentsTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("Status"),
                    Value = "False"
                };
                commentsTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.DarkGray });
                commentsLabel.Triggers.Add(commentsTrigger);

                var priceLabel = new Label
                {
                    FontSize = 16d,
                    TextColor = Color.Black
                };
                priceLabel.SetBinding(VisualElement.IsVisibleProperty, "RetailPriceVisibility");
                priceLabel.SetBinding(Label.TextProperty, "RetailPriceAsString");
                var priceTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("Status"),
                    Value = "False"
                };
                priceTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.DarkGray });
                priceLabel.Triggers.Add(priceTrigger);

                var textStack = new StackLayout
                {
                    Spacing = 0d,
                    Margin = new Thickness(0d),
                    Padding = new Thickness(0d)
                };
                // Column 0 has star width, so the text takes whatever width the auto-sized image
                // column leaves.
                Grid.SetColumn(textStack, 0);
                Grid.SetRow(textStack, 0);
                textStack.Children.Add(nameLabel);
                textStack.Children.Add(commentsLabel);
                textStack.Children.Add(priceLabel);

                // DownsampleToViewSize decodes the image at the 70x70 view size rather than full
                // resolution. Fading and loading delay are turned off so images appear at once
                // when cells are recycled.
                var image = new CachedImage
                {
                    DownsampleToViewSize = true,
                    FadeAnimationEnabled = false,
                    FadeAnimationDuration = 0,
                    LoadingDelay = 0,
                    CacheDuration = TimeSpan.FromDays(10),
                    HeightRequest = 70d,
                    WidthRequest = 70d,
                    MinimumWidthRequest = 70d,
                    MinimumHeightRequest = 70d,
                    Aspect = Aspect.AspectFill
                };
                image.SetBinding(CachedImage.LoadingPlaceholderProperty, "ImageLoadingPlaceholder");
                image.SetBinding(VisualElement.IsVisibleProperty, "ImageVisibility");
                image.SetBinding(CachedImage.SourceProperty, "FinalImageUrl");
                image.SetBinding(CachedImage.TransformationsProperty, "ImageTransformation");

                var imageFrame = new Frame
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.End,
                    CornerRadius = 10f,
                    Padding = new Thickness(0d),
                    Margin = new Thickness(0d),
                    HasShadow = false,
                    Content = image
                };
                Grid.SetColumn(imageFrame, 1);
                Grid.SetRow(imageFrame, 0);
                // The frame binds to ImageVisibility as well as the image. Hiding both lets the
                // auto column shrink to zero, so the text spans the full card width.
                imageFrame.SetBinding(VisualElement.IsVisibleProperty, "ImageVisibility");

                var grid = new Grid
                {
                    Padding = new Thickness(10d),
                    ColumnSpacing = 0d,
                    RowSpacing = 0d,
                    RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto }
                    }
                };
                // The effect and its native animation sit on the grid, so a tap anywhere in the
                // padded card area raises Completed.
                grid.SetValue(TouchEff.NativeAnimationProperty, true);
                grid.Effects.Add(touchEffect);
                grid.Children.Add(textStack);
                grid.Children.Add(imageFrame);

                var cardFrame = new Frame
                {
                    Margin = new Thickness(5d),
                    Padding = new Thickness(0d),
                    HasShadow = true,
                    CornerRadius = 10f,
                    Visual = Device.RuntimePlatform == Device.iOS ? VisualMarker.Material : VisualMarker.Default,
                    Content = grid
                };

                var root = new StackLayout();
                // A headless root is not given its own native view, which keeps the cell's view
                // tree shallower. The wrapper still lets the card's 5-unit margin take effect
                // inside the cell.
                CompressedLayout.SetIsHeadless(root, true);
                root.Children.Add(cardFrame);
                return root;
            });
        }
    }
}
