/*
 * Lets a user phone or email the company's stores from a contact page. OnAppearing loads the store
 * list once into the stores field, using the token from source. The call and email handlers read
 * that list. With one store they act on it directly, and with several they ask the user to pick
 * one by title. Until the list arrives, or if loading returned null, both handlers return without
 * acting.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TouchEffect;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SelfOrder.Helpers;
using SelfOrder.Models;


namespace SelfOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactPage : ContentPage
    {
        /// <summary>
        /// Null until the store request returns a list; both contact handlers read it.
        /// </summary>
        private List<StoresClass> stores;
        private bool isAlreadyRun;
        /// <summary>
        /// Set on the first back press and not reset here, so later presses are ignored while the
        /// pop is in progress.
        /// </summary>
        private bool eventIsRaised;
        public ContactPage()
        {
            InitializeComponent();

            // Moves the action bar down by the status bar height that the platform reports, so it
            // sits below the status bar.
            stackLayoutActionBar.Margin = new Thickness(0, DependencyService.Get<Objects.IStatusBar>().GetHeight(), 0, 0);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (!isAlreadyRun)
            {
                isAlreadyRun = true;

                // Runs once per page instance, so returning from another screen does not reload
                // stores. A null result leaves stores null and both actions do nothing.
                var storesResult = await WebApiHelper.GetStores(null, source.Token, false, CompanyInfoHelper.StoreID, CompanyInfoHelper.GroupID);

                if (storesResult.Item2 != null)
                {
                    stores = storesResult.Item2;
                }
            }
        }

        #region Events

        private async void Call_Event(VisualElement sender, TouchEffect.EventArgs.TouchCompletedEventArgs args)
        {
            try
            {
                await Task.Delay(100);

                string numberStr = "";

                if (stores == null || stores.Count == 0)
                {
                    return;
                }
                else if (stores.Count == 1)
                {
                    // Keeps the text after the last colon, so "Phone: 2101234567" yields
                    // "2101234567"; a value with no colon is used whole.
                    numberStr = stores[0].Phone.Split(':').Last().Trim();
                }
                else
                {
                    string action = await DisplayActionSheet("Παρακαλώ επιλέξτε κατάστημα", "Άκυρο", null, stores.Select(x => x.Title).ToArray());
                    if (action == "Άκυρο" || string.IsNullOrWhiteSpace(action))
                    {
                        return;
                    }

                    // Titles must match exactly. With duplicate titles the first store wins, and
                    // no match gives null, which the check below rejects.
                    numberStr = stores.Where(x => x.Title == action).Select(x => x.Phone.Split(':').Last().Trim()).FirstOrDefault();
                }

                // Numbers shorter than 10 characters are not dialed.
                if (!string.IsNullOrWhiteSpace(numberStr) && numberStr.Length >= 10)
                {
                    Xamarin.Essentials.PhoneDialer.Open(numberStr);
                }
            }
            catch
            {
            }
        }

        private async void Email_Event(VisualElement sender, TouchEffect.EventArgs.TouchCompletedEventArgs args)
        {
            try
            {
                await Task.Delay(100);

                List<string> receiver = new List<string>();

                if (stores == null || stores.Count == 0)
                {
                    return;
                }
                else if (stores.Count == 1)
                {
                    receiver.Add(stores[0].Email);
                }
                else
                {
                    string action = await DisplayActionSheet("Παρακαλώ επιλέξτε κατάστημα", "Άκυρο", null, stores.Select(x => x.Title).ToArray());
                    if (action == "Άκυρο" || string.IsNullOrWhiteSpace(action))
                    {
                        return;
                    }

                    // If no title matches, null is added, so the list still has one entry and
                    // compose is still attempted.
                    receiver.Add(stores.Where(x => x.Title == action).Select(x => x.Email).FirstOrDefault());
                }

                if (receiver.Count == 1)
                {
                    // Any exception from the picker or the composer is caught and dropped, leaving
                    // the page as it was.
                    await Xamarin.Essentials.Email.ComposeAsync(new Xamarin.Essentials.EmailMessage
                    {
                        Subject = "Ερώτηση:",
                        To = receiver
                    });
                }
            }
            catch
            {
            }
        }

        private async void BackButton_Event(VisualElement sender, TouchEffect.EventArgs.TouchCompletedEventArgs args)
        {
            if (eventIsRaised)
            {
                return;
            }

            eventIsRaised = true;

            await Task.Delay(100);

            await Navigation.PopAsync();
        }

        #endregion

        //cancellation token
        CancellationTokenSource source = new CancellationTokenSource();
    }
}
