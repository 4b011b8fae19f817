/*
 * Shows a popup listing the given categories and reports the choice back to the ItemsPage it was
 * opened from. Tapping a category closes the popup and passes that category's MainGroupItemName,
 * while the close button passes an empty string instead.
 */
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using TouchEffect.EventArgs;
using System.Collections.ObjectModel;

namespace SelfOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectCategoryPage : PopupPage
    {
        /// <summary>
        /// Shared by both handlers and never reset, so only the first tap on this popup is acted on
        /// and later taps return at once.
        /// </summary>
        bool eventIsRaised = false;
        ItemsPage _itemsPage;

        public SelectCategoryPage(ObservableCollection<Models.CategoriesClass> categories, ItemsPage itemsPage)
        {
            InitializeComponent();

            CloseWhenBackgroundIsClicked = true;

            _itemsPage = itemsPage;

            listviewCategories.ItemsSource = categories;
        }

        private async void SelectCategory_Event(VisualElement sender, TouchCompletedEventArgs args)
        {
            if (eventIsRaised) return;
            eventIsRaised = true;

            await Task.Delay(100);

            var view = (StackLayout)sender;
            var category = view.BindingContext as Models.CategoriesClass;

            // The popup is popped before ItemsPage is called, so ItemsPage handles the choice
            // after the popup has closed.
            await PopupNavigation.Instance.PopAsync();

            _itemsPage.SelectedCategoryEvent(category.MainGroupItemName);
        }

        private async void CloseButton_Event(VisualElement sender, TouchCompletedEventArgs args)
        {
            if (eventIsRaised) return;
            eventIsRaised = true;

            await Task.Delay(100);

            await PopupNavigation.Instance.PopAsync();

            // Sends an empty name rather than a category name.
            _itemsPage.SelectedCategoryEvent("");
        }
    }
}
