/*
 * Shows one store's catalogue: a header with the store's image and details, a grouped list of
 * inventory items, and a horizontal category strip that follows the list. The constructor fills
 * the header from the store record. The first OnAppearing loads items and categories through
 * WebApiHelper; later appearances only refresh the basket badge from the local OrderClass table.
 * As the list scrolls, ListviewItems_Scrolled shrinks the header into a compact action bar, fades
 * it in, slides the category strip and, on Android, highlights the centered item's category. Taps
 * on categories, items, search, basket and back share the eventIsRaised flag, so a second tap
 * during a transition is ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TouchEffect.EventArgs;
using System.Threading;
using SelfOrder.Models;
using SelfOrder.Helpers;
using System.Collections.ObjectModel;
using SelfOrder.Resources;
using System.Threading.Tasks;
using SelfOrder.Objects;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;

namespace SelfOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemsPage : ContentPage
    {
        /// <summary>
        /// Grouped items from the service; stays null until a load succeeds, which
        /// SearchButton_Event checks before opening the popup.
        /// </summary>
        private List<ItemsGroupDto> itemsList;
        /// <summary>
        /// The same items as one flat list, indexed by the list's center item index while scrolling
        /// on Android.
        /// </summary>
        private List<InventoryItemsClass> itemsWithoutGroupList;
        private ObservableCollection<CategoriesClass> mCategoryItems;
        private StoresClass storeInfo;
        /// <summary>
        /// Limits the service load and the store-message and recent-order prompts to the first
        /// appearance.
        /// </summary>
        bool isAlreadyRun = false;
        /// <summary>
        /// Set by each tap handler before it navigates or prompts, and cleared in OnAppearing and
        /// after in-page work.
        /// </summary>
        bool eventIsRaised = false;
        bool basketBadgeShown = false;
        /// <summary>
        /// True while the category popup is open, so the hardware back button closes the popup
        /// instead of the page.
        /// </summary>
        bool popUpCategorySelect = false;
        bool animationHasEnd = false;
        /// <summary>
        /// Set by a category tap so the programmatic list scroll does not reselect categories on
        /// Android until that scroll settles.
        /// </summary>
        bool scrollAnimationIsRaised = false;
        double scrollHeight;
        double scrollCategoriesHeight;
        string categoryName = "";
        /// <summary>
        /// Its token is passed to both web calls made by this page.
        /// </summary>
        readonly CancellationTokenSource source = new CancellationTokenSource();
        int statusBarHeight;

        /// <summary>
        /// The header starts fully visible with the compact title and action bar transparent; they
        /// fade in only as the list scrolls.
        /// </summary>
        public ItemsPage(StoresClass item)
        {
            InitializeComponent();
            listviewItems.GroupHeaderTemplate = CreateTitleTemplate();
            listviewItems.ItemTemplate = CreateItemTemplate();
            colViewCategories.ItemTemplate = new DataTemplate(new CategoryTemplate { page = this }.LoadDataTemplate);
            // Pushes the title and both buttons below the system status bar.
            statusBarHeight = DependencyService.Get<IStatusBar>().GetHeight();
            lblHeaderTitle.Margin = btnSearch.Margin = btnBack.Margin = new Thickness(0, statusBarHeight, 0, 0);

            // For a 900-point page: backdrop 270.27, scrollHeight 200 and scrollCategoriesHeight
            // 6, which the scroll handler uses as divisors.
            var backdropImageHeight = Application.Current.MainPage.Height / 3.33;
            scrollHeight = Application.Current.MainPage.Height / 4.5;
            scrollCategoriesHeight = Application.Current.MainPage.Height / 150;

            mainImage.HeightRequest = backdropImageHeight;
            loadingImage.HeightRequest = backdropImageHeight;
            AbsoluteLayout.SetLayoutBounds(actionBar, new Rectangle(0, 0, 1, backdropImageHeight));
            mainImage.Source = item.ImageUrl;
            lblTitle.Text = item.Title;
            lblHeaderTitle.Text = item.Title;
            lblAddress.Text = item.Address;
            lblPhone.Text = item.Phone;
            storeInfo = item;
            // A 1 ms fade hides these at once.
            lblHeaderTitle.FadeTo(0, 1);
            actionBar.FadeTo(0, 1);
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Total quantity across saved orders is the badge count; read up front so a kept
            // basket is shown right away.
            var orderItems = DatabaseHelper.db().Table<OrderClass>().Sum(x => x.Quantity);
            if (!isAlreadyRun)
            {
                isAlreadyRun = true;
                var response = await WebApiHelper.GetInventoryItems(listviewItems, source.Token, headerLayout, storeInfo.Url, storeInfo.DatabaseName, storeInfo.CatalogID);
                if (response.Success)
                {
                    itemsList = response.itemsGroupDtos;
                    mCategoryItems = response.categories;
                    itemsWithoutGroupList = response.inventoryItems;
                    btnSearch.IsVisible = true;
                    var height = Device.RuntimePlatform == Device.Android ? 5 : 15;
                    colViewCategories.HeightRequest = lblHeaderTitle.Height + height;
                    // Expects the service to return at least one category.
                    mCategoryItems[0].Selected = true;
                    colViewCategories.ItemsSource = mCategoryItems;
                    // Attached only after a successful load, because the handler indexes
                    // itemsWithoutGroupList and mCategoryItems.
                    listviewItems.Scrolled += ListviewItems_Scrolled;
                }
                listviewItems.IsVisible = true;
                // The shimmer placeholder is removed whether or not the load succeeded.
                ParentLayout.Children.Remove(ShimmerControl);
                if (!string.IsNullOrWhiteSpace(storeInfo.GeneralStoreMessage))
                {
                    await DisplayAlert(SelfOrder.Resources.AppResources.Information, storeInfo.GeneralStoreMessage, SelfOrder.Resources.AppResources.OK);
                }
                // Leftover items from an earlier visit may be kept or discarded; stores with
                // MenuNavigation skip this prompt.
                if (orderItems > 0 && !storeInfo.MenuNavigation)
                {
                    var continueOrdering = await DisplayAlert(AppResources.RecentOrderTitle, AppResources.RecentOrderContent, AppResources.ContinueOrdering, AppResources.Cancel);
                    if (!continueOrdering)
                    {
                        // Clearing the table and zeroing the count together keeps the badge hidden
                        // below.
                        DatabaseHelper.db().DeleteAll<OrderClass>();
                        orderItems = 0;
                    }
                }
            }
            // Reset here so taps work again after returning from a pushed page.
            eventIsRaised = false;
            lblBasketItems.Text = orderItems.ToString();
            // basketBadgeShown tracks whether the badge is shown. It hides when the basket empties
            // and pops in the first time items exist. If the badge is already shown, it pulses
            // instead. On stores with MenuNavigation the badge is never popped in.
            if (orderItems == 0 && basketBadgeShown)
            {
                await lblBasketItems.ScaleTo(0, 200);
                await btnBasket.ScaleTo(0, 200);
                basketBadgeShown = false;
                layoutBasket.IsVisible = false;
            }
            else if (orderItems > 0 && !basketBadgeShown && !storeInfo.MenuNavigation)
            {
                basketBadgeShown = true;
                // Both are shrunk to zero before the layout becomes visible, then sprung back to
                // full size.
                await btnBasket.ScaleTo(0);
                await lblBasketItems.ScaleTo(0);
                layoutBasket.IsVisible = true;
                await btnBasket.ScaleTo(1, 200, Easing.SpringOut);
                await lblBasketItems.ScaleTo(1, 500, Easing.SpringOut);
            }
            else if (orderItems > 0 && basketBadgeShown)
            {
                await lblBasketItems.ScaleTo(1.2, 200);
                await lblBasketItems.ScaleTo(1, 200);
            }
        }
        /// <summary>
        /// Scrolls the list to the first item of the group whose title matches; a blank name only
        /// clears popUpCategorySelect.
        /// </summary>
        public void SelectedCategoryEvent(string mainGroupItemName)
        {
            if (!string.IsNullOrWhiteSpace(mainGroupItemName))
            {
                InventoryItemsClass item = itemsList.Where(dg => dg.Title == mainGroupItemName).FirstOrDefault().Items.FirstOrDefault();
                if (item != null)
                {
                    listviewItems.ScrollTo(item, null, ScrollToPosition.Center);
                }
            }
            popUpCategorySelect = false;
        }
        /// <summary>
        /// Selection is exclusive: every category is cleared, the tapped one set, then both the
        /// strip and the list are centered on it.
        /// </summary>
        private void CategoryTapped_Event(VisualElement sender, TouchCompletedEventArgs args)
        {
            scrollAnimationIsRaised = true;
            StackLayout stackLayout = (StackLayout)sender;
            CategoriesClass selectedItem = stackLayout.BindingContext as CategoriesClass;
            mCategoryItems.ToList().ForEach(c => c.Selected = false);
            selectedItem.Selected = true;
            var firstItem = itemsList.Where(dg => dg.Title == selectedItem.MainGroupItemName).FirstOrDefault().Items.FirstOrDefault();
            colViewCategories.ScrollTo(selectedItem, null, ScrollToPosition.Center);
            listviewItems.ScrollTo(firstItem, null, ScrollToPosition.Center);
        }
        void ListviewItems_Scrolled(object sender, ItemsViewScrolledEventArgs e)
        {
            // The header animation runs while the action bar is not yet at its compact height or
            // the title is mid-fade.
            if ((actionBar.Height != stackLayoutActionBar.Height) || (lblHeaderTitle.Opacity != 0 && lblHeaderTitle.Opacity != 1))
            {
                // Buttons lose their white background and shadow once the bar has shrunk below the
                // image height divided by 2.6 and the offset passes 20.
                if (actionBar.Height <= (mainImage.Height / 2.6) && e.VerticalOffset > 20)
                {
                    btnBack.BackgroundColor = Color.Transparent;
                    btnSearch.BackgroundColor = Color.Transparent;
                    btnBack.HasShadow = false;
                    btnSearch.HasShadow = false;
                }
                else
                {
                    btnBack.BackgroundColor = Color.White;
                    btnSearch.BackgroundColor = Color.White;
                    btnBack.HasShadow = true;
                    btnSearch.HasShadow = true;
                }
                // With scrollHeight 200 and offset 100, the image fades to 0.5 while title and bar
                // fade in to 0.5.
                mainImage.FadeTo(1 - e.VerticalOffset / scrollHeight, 100);
                lblHeaderTitle.FadeTo(e.VerticalOffset / scrollHeight, 100);
                actionBar.FadeTo(e.VerticalOffset / scrollHeight, 100);
            }
            // The category strip stays hidden while the bar is still expanded and appears once the
            // bar is fully opaque and scrolled past 20.
            if (actionBar.Height != stackLayoutActionBar.Height)
            {
                colViewFrame.IsVisible = false;
            }
            else if (actionBar.Opacity >= 1 && e.VerticalOffset > 20)
            {
                colViewFrame.IsVisible = true;
            }
            // The bar height tracks image height minus offset, e.g. 270 − 100 = 170, while that
            // stays between the compact height and the image height; outside that range it snaps
            // to the compact height.
            if (((mainImage.Height - e.VerticalOffset) >= stackLayoutActionBar.Height) && (mainImage.Height - e.VerticalOffset) <= mainImage.Height)
            {
                AbsoluteLayout.SetLayoutBounds(actionBar, new Rectangle(0, 0, 1, mainImage.Height - e.VerticalOffset));
            }
            else if (actionBar.Height != stackLayoutActionBar.Height)
            {
                AbsoluteLayout.SetLayoutBounds(actionBar, new Rectangle(0, 0, 1, stackLayoutActionBar.Height));
            }
            // The strip slides down by offset divided by scrollCategoriesHeight, e.g. 120 / 6 =
            // 20; past the compact bar height it is pinned there once, guarded by animationHasEnd.
            double colViewScrollDistance = e.VerticalOffset / scrollCategoriesHeight;
            if (colViewScrollDistance <= stackLayoutActionBar.Height)
            {
                colViewFrame.TranslateTo(0, colViewScrollDistance, 50);
                animationHasEnd = true;
            }
            else if (animationHasEnd)
            {
                colViewFrame.TranslateTo(0, stackLayoutActionBar.Height, 1);
                animationHasEnd = false;
            }
            // Scroll-Indikator
            if (Device.RuntimePlatform == Device.Android)
            {
                // Only reacts when the centered item belongs to a different group than last time.
                if (!scrollAnimationIsRaised && categoryName != itemsWithoutGroupList[e.CenterItemIndex].MainGroupItemName)
                {
                    categoryName = itemsWithoutGroupList[e.CenterItemIndex].MainGroupItemName;
                    var categoryItem = mCategoryItems.Where(x => x.MainGroupItemName == categoryName).FirstOrDefault();
                    mCategoryItems.ToList().ForEach(c => c.Selected = false);
                    categoryItem.Selected = true;
                    colViewCategories.ScrollTo(categoryItem, null, ScrollToPosition.Center);
                }
                else if (scrollAnimationIsRaised)
                {
                    // A nonzero delta under 2 in either direction counts as the tap-triggered
                    // scroll settling; a delta of exactly 0 does not.
                    if ((e.VerticalDelta < 2 && e.VerticalDelta > 0) || (e.VerticalDelta < 0 && e.VerticalDelta > -2))
                    {
                        scrollAnimationIsRaised = false;
                    }
                }
            }
        }
        /// <summary>
        /// The flag is not cleared here because the page is leaving.
        /// </summary>
        async void BackButton_Event(VisualElement sender, TouchCompletedEventArgs args)
        {
            if (eventIsRaised)
                return;
            eventIsRaised = true;
            await Task.Delay(100);
            await Navigation.PopAsync();
        }
        async void SearchButton_Event(VisualElement sender, TouchCompletedEventArgs args)
        {
            if (eventIsRaised || itemsList == null)
                return;
            eventIsRaised = true;
            // The page is disabled while the popup is pushed and re-enabled once PushAsync
            // completes.
            IsEnabled = false;
            popUpCategorySelect = true;
            await PopupNavigation.Instance.PushAsync(new SelectCategoryPage(mCategoryItems, this));
            IsEnabled = true;
            eventIsRaised = false;
        }
        /// <summary>
        /// The order page receives the grouped items and the store record.
        /// </summary>
        async void btnOpenBasket_Event(VisualElement sender, TouchCompletedEventArgs args)
        {
            if(eventIsRaised)
                return;
            eventIsRaised = true;
            await Task.Delay(100);
            await Navigation.PushAsync(new OrderPage(itemsList, storeInfo));
        }
        async void GridTap_Event(VisualElement sender, TouchCompletedEventArgs args)
        {
            if (eventIsRaised)
                return;
            eventIsRaised = true;
            Grid grid = (Grid)sender;
            InventoryItemsClass item = grid.BindingContext as InventoryItemsClass;
            // Unavailable items only show a warning and release the flag.
            if(!item.Status)
            {
                await DisplayAlert(SelfOrder.Resources.AppResources.Warning, AppResources.ItemIsNotAvailable, AppResources.OK);
                eventIsRaised = false;
                return;
            }
            var response = await WebApiHelper.GetExtraItems(source.Token, storeInfo.Url, storeInfo.DatabaseName, item.InventoryItemID, -1, storeInfo.CatalogID);
            if (response.Success)
            {
                await Navigation.PushAsync(new ExtrasPage(item, response.ExtrasItems, storeInfo, false, null, null));
            }
            // Cleared after returning, whether or not the extras fetch succeeded.
            eventIsRaised = false;
        }
        /// <summary>
        /// Returning true suppresses the default back handling; PopUpCategorySelectEvent decides
        /// what closes.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            PopUpCategorySelectEvent();
            return true; 
        }
        async void PopUpCategorySelectEvent()
        {
            // An open category popup is closed first; otherwise the page itself is popped.
            if (popUpCategorySelect)
            {
                await PopupNavigation.Instance.PopAsync();
                popUpCategorySelect = false;
            }
            else
            {
                await Navigation.PopAsync();
            }
        }
    }
}
