using Newtonsoft.Json;
using SelfOrder.Classes;
using SelfOrder.Http;
using SelfOrder.Http.Response;
using SelfOrder.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelfOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemsPage : ContentPage
    {
        /// <summary>
        /// Sets the header from SelfItemPage._storeInfo, so that must be loaded before this page is
        /// built, or the property reads fail.
        /// </summary>
        public ItemsPage()
        {
            InitializeComponent();

            if (SelfItemPage._storeInfo.expressOrderingPoll == "Z")
            {
                lblHeaderTitle.Text = SelfItemPage._storeInfo.expressOrderingText;
            }
            else if (SelfItemPage._storeInfo.expressOrderingPoll == "S")
            {
                lblHeaderTitle.Text = SelfItemPage._storeInfo.expressOrderingText;
            }
            else if (SelfItemPage._storeInfo.expressOrderingPoll == "L")
            {
                lblHeaderTitle.Text = SelfItemPage._storeInfo.expressOrderingText;
            }
            else
            {
                // For any other poll value, the header gets a pickup suffix; exact "Abholung" is
                // shown as is so it is not doubled, e.g. "Express" becomes "Express Abholung".
                if (SelfItemPage._storeInfo.expressOrderingText == "Abholung")
                {
                    lblHeaderTitle.Text = "Abholung";
                }
                else
                {
                    lblHeaderTitle.Text = SelfItemPage._storeInfo.expressOrderingText + " Abholung";
                }

            }
          
        }

        private static DataTemplate CreateTitleTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    Padding = new Thickness(10, 10, 10, 0)
                };
                // A headless layout is flattened into its parent, which cuts native views per
                // section header; it must stay free of gestures and background color.
                CompressedLayout.SetIsHeadless(layout, true);

                var title = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 1,
                    FontSize = 24,
                    TextColor = Color.Black
                };
                title.SetBinding(Label.TextProperty, "Title");
                layout.Children.Add(title);

                // A 1-unit black BoxView draws the divider under the title.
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
