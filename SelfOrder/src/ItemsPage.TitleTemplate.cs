/*
 * Builds the data template for a title header: each instance is a padded stack holding a
 * single-line black label bound to the item's Title, followed by a thin black rule.
 */
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelfOrder
{
    public partial class ItemsPage : ContentPage
    {
        private static DataTemplate CreateTitleTemplate()
        {
            // The factory runs once per instantiated element, so every header gets its own stack
            // and label.
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    Padding = new Thickness(10, 10, 10, 0)
                };
                CompressedLayout.SetIsHeadless(layout, true);

                var title = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 1,
                    FontSize = 24,
                    TextColor = Color.Black
                };
                // The "Title" path resolves against each element's BindingContext.
                title.SetBinding(Label.TextProperty, "Title");
                layout.Children.Add(title);

                layout.Children.Add(new BoxView
                {
                    HeightRequest = 1,
                    BackgroundColor = Color.Black
                });

                return layout;
            });
        }
    }
}
