/*
 * Handles the order-submit tap: checks that the cart, customer and delivery date are ready, asks
 * the user to confirm, then takes one of two paths by payment method. For Metrita the order is
 * finalized at once. For Karta an access token and an order code are requested, and the checkout
 * page is loaded into the embedded web view in place of the bottom layout. SendOrderFinalEvent
 * stamps the stored order rows with store, customer and delivery data, uploads them, and on
 * success clears them and opens PendingPage.
 */
using Rg.Plugins.Popup.Extensions;
using CardHelper = SelfOrder.Helpers.CardHelper;
using SelfOrder.Helpers;
using SelfOrder.Models;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelfOrder
{
	public partial class OrderPage : ContentPage
	{
		private async void SendOrder_Event(VisualElement sender, TouchEffect.EventArgs.TouchCompletedEventArgs args)
		{
			// The isBusy flag drops repeated taps while a submission is in progress; each early
			// exit clears it so the button works again.
			if (isBusy) return;
			isBusy = true;
			await Task.Delay(100);

			// Only proceeds when the cart has items and the button still shows the send caption.
			if (orderItems.Count == 0 || btnSendOrder.Text != SelfOrder.Resources.AppResources.SendOrder)
			{
				isBusy = false;
				return;
			}

			if (customerID == 0)
			{
				await DisplayAlert(SelfOrder.Resources.AppResources.Warning, SelfOrder.Resources.AppResources.PleaseSelectNewRegister, SelfOrder.Resources.AppResources.OK);
				isBusy = false;
				return;
			}

			// The date label still holding its placeholder text means no delivery date or time was
			// picked.
			if (frameSelectDateTime.IsVisible && lblSelectDateTime.Text == selectDateText)
			{
				await DisplayAlert(SelfOrder.Resources.AppResources.Warning, SelfOrder.Resources.AppResources.PleaseSelecteDateTime, SelfOrder.Resources.AppResources.OK);
				isBusy = false;
				return;
			}

			if (await DisplayAlert(SelfOrder.Resources.AppResources.Warning, SelfOrder.Resources.AppResources.SendOrderQuestion, SelfOrder.Resources.AppResources.OK, SelfOrder.Resources.AppResources.Cancel) == true)
			{
				if (paymentMethod == (int)PaymentMethods.Metrita)
				{
					SendOrderFinalEvent();
				}
				else if (paymentMethod == (int)PaymentMethods.Karta)
				{
					cancelNavigation = false;

					DecryptPassword decryptor = new DecryptPassword();
					string ClientID = storeInfo.ClientID != null && storeInfo.ClientID.Length > 0 ? decryptor.GetPassword(storeInfo.ClientID) : "";
					string ClientSecret = storeInfo.ClientSecret != null && storeInfo.ClientSecret.Length > 0 ? decryptor.GetPassword(storeInfo.ClientSecret) : "";

					await LoadingHelper.DialogShow();
					var access_token = await CardHelper.AccessToken.Request(ClientID, ClientSecret);

					// A non-zero Item1 is an error code, shown to the user after the loading
					// dialog is closed.
					if (access_token.Item1 != 0)
					{
						CancelLoadingEvent();
						await DisplayAlert(SelfOrder.Resources.AppResources.Warning, SelfOrder.Resources.AppResources.CardError + access_token.Item1 + "\r\n" + SelfOrder.Resources.AppResources.CardErrorText, SelfOrder.Resources.AppResources.OK);
						return;
					}

					// The total is formatted with two decimals and its separator is then removed,
					// giving minor units: a sum of 12.5 becomes "12.50", then 1250.
					var amount = string.Format("{0:0.00}", orderItems.Sum(c => c.Quantity * c.DiscountPrice));

					amount = amount.Replace(",", "").Replace(".", "");

					var order_code = await CardHelper.OrderCode.Request(access_token.Item2, Convert.ToInt32(amount), "", "", "", storeInfo.Title, 0);

					if (order_code.Item1 != 0)
					{
						CancelLoadingEvent();
						await DisplayAlert(SelfOrder.Resources.AppResources.Warning, SelfOrder.Resources.AppResources.CardError + order_code.Item1 + "\r\n" + SelfOrder.Resources.AppResources.CardErrorText, SelfOrder.Resources.AppResources.OK);
						return;
					}

					// The checkout base URL can be overridden by an environment variable; the
					// order code is passed as the ref parameter.
					webView.Source = (Environment.GetEnvironmentVariable("VIVA_CHECKOUT_URL") ?? "https://www.vivapayments.com") + "/web/checkout?ref=" + order_code.Item2;

					await LoadingHelper.DialogHide();

					webView.IsVisible = true;
					bottomStackLayout.IsVisible = false;
					lblHeaderTitle.Text = SelfOrder.Resources.AppResources.CardValidationTitle;
				}
			}
			else
			{
				isBusy = false;
			}
		}
		/// <summary>
		/// Called without an argument on the Metrita path, so an empty transaction ID is stored; on
		/// the Karta path the order header and bottom layout come back and the web view is hidden.
		/// </summary>
		private async void SendOrderFinalEvent(string transactionID = "")
		{
			if (paymentMethod == (int)PaymentMethods.Karta)
			{
				lblHeaderTitle.Text = SelfOrder.Resources.AppResources.OrderTitle;

				webView.IsVisible = false;
				bottomStackLayout.IsVisible = true;
			}

			// Assumes a default customer exists; with none, customer is null and the update throws.
			var customer = DatabaseHelper.db().Table<CustomerClass>().Where(x => x.IsDefault == true).FirstOrDefault();
			var guid = Guid.NewGuid().ToString();

			// The update has no WHERE clause, so every stored OrderClass row gets the same store,
			// customer, guid and delivery values.
			DatabaseHelper.db().Query<OrderClass>("Update OrderClass set StoreID=@StoreID,TransactionID=@TransactionID,CustomerName=@CustomerName,CustomerPhone=@CustomerPhone,CustomerAddress=@CustomerAddress,CustomerFloor=@CustomerFloor,CustomerLocation=@CustomerLocation,CustomerComments=@CustomerComments,Guid=@Guid,Printed=@Printed,DeliveryDateTime=@DeliveryDateTime,DocumentType=@DocumentType,PaymentMethod=@PaymentMethod,RetailDelivery=@RetailDelivery", new object[] {
				storeInfo.StoreID,
				transactionID,
				customer.Name,
				customer.Phone,
				customer.Address,
				customer.Floor,
				customer.Location,
				customer.Comments,
				guid,
				0,
				date + time,
				documentType,
				paymentMethod,
				retailDelivery});

			// Send order
			try
			{
				// Page input stays disabled while the upload runs.
				IsEnabled = false;
				await LoadingHelper.DialogShow();

				var result = await WebApiHelper.SendOrderItems(source.Token, storeInfo.StoreID, DatabaseHelper.db().Table<OrderClass>().ToList());
				await LoadingHelper.DialogHide();
				IsEnabled = true;

				if (result.Item1)
				{
					// Local rows are deleted only after the server accepts them, and the guid
					// written above is passed on to PendingPage.
					DatabaseHelper.db().DeleteAll<OrderClass>();
					await Navigation.PushAsync(new PendingPage(storeInfo, guid));
				}
				else
				{
					await DisplayAlert(SelfOrder.Resources.AppResources.Warning, SelfOrder.Resources.AppResources.ErrorOnSendingOrder, SelfOrder.Resources.AppResources.OK);
				}
			}
			catch
			{
				await LoadingHelper.DialogHide();
				await DisplayAlert(SelfOrder.Resources.AppResources.Warning, SelfOrder.Resources.AppResources.ErrorOnSendingOrder, SelfOrder.Resources.AppResources.OK);
			}

			// Runs after both success and failure.
			CancelLoadingEvent();
		}
	}
}
